using Framework;

/// <summary>
/// One build (or research) queue of a city: its timer and the building it works on (0 when the queue is free).
/// </summary>
public class BuildQueueData
{
    public string timerType;
    public long start;
    public long last;
    public long now;
    public long buildingDataBaseID;

    public void ReadFromNet(NetStream reader)
    {
        timerType = reader.ReadString16();
        start = reader.ReadInt64();
        last = reader.ReadInt64();
        now = reader.ReadInt64();
        buildingDataBaseID = reader.ReadInt64();
    }
}
