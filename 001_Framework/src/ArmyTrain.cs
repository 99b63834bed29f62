using Framework;

/// <summary>
/// The training of troops in a barracks building ("armytrain").
/// </summary>
public class ArmyTrain : IBuildingComponent
{
    public string armyID;
    public int trainCount;

    public override void ReadFromNet(NetStream reader)
    {
        state = reader.ReadByte();
        armyID = reader.ReadString16();
        trainCount = reader.ReadInt32();
    }
}
