using Framework;

/// <summary>
/// The output of a resource building ("production").
/// </summary>
public class Production : IBuildingComponent
{
    public long resOutput;
    public long capacity;
    public bool isSpeedUp;

    public override void ReadFromNet(NetStream reader)
    {
        state = reader.ReadByte();
        resOutput = reader.ReadInt64();
        capacity = reader.ReadInt64();
        isSpeedUp = reader.ReadBool();
    }
}
