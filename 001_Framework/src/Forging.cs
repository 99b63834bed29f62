using Framework;

/// <summary>
/// The forge ("forging"): the equipment being made or refitted.
/// </summary>
public class Forging : IBuildingComponent
{
    public enum ForginState
    {
        free,
        making,
        makeDone,
        refitting,
        refitDone
    }

    public new ForginState state;
    public string equipmentId;

    public override void ReadFromNet(NetStream reader)
    {
        state = (ForginState)reader.ReadByte();
        base.state = (int)state;
        equipmentId = reader.ReadString16();
    }
}
