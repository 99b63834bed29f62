using Framework;

/// <summary>
/// A defence building ("defense"): its durability now and at most.
/// </summary>
public class Defense : IBuildingComponent
{
    public int value;
    public int totalValue;

    public override void ReadFromNet(NetStream reader)
    {
        state = reader.ReadByte();
        value = reader.ReadInt32();
        totalValue = reader.ReadInt32();
    }
}
