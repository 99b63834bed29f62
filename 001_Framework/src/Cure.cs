using System.Collections.Generic;
using Framework;

/// <summary>
/// The hospital or repair shop ("cure"): the troops being healed.
/// </summary>
public class Cure : IBuildingComponent
{
    public List<string> armyIds = new List<string>();

    public override void ReadFromNet(NetStream reader)
    {
        state = reader.ReadByte();
        armyIds.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            armyIds.Add(reader.ReadString16());
        }
    }
}
