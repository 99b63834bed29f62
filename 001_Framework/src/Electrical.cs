using Framework;

/// <summary>
/// The power plant ("electrical"): its output, and the number of its generators (escalator).
/// </summary>
public class Electrical : IBuildingComponent
{
    public long resOutput;
    public long capacity;
    public bool isSpeedUp;
    public byte escalator;

    public override void ReadFromNet(NetStream reader)
    {
        state = reader.ReadInt32();
        resOutput = reader.ReadInt64();
        capacity = reader.ReadInt64();
        isSpeedUp = reader.ReadBool();
        escalator = reader.ReadByte();
    }
}
