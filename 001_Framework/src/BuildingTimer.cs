using Framework;

/// <summary>
/// 服务器下发的倒计时数据（与 TransportStructLib.TransBuildingTimer 同一格式）
/// type: 倒计时类型, start: 开始时间, last: 持续时间, now: 服务器当前时间（秒）
/// </summary>
public class BuildingTimer
{
    public bool isEnd = false;
    public string type;
    public long start;
    public long last;
    public long now;
    /// <summary>
    /// 正在为这份数据计时的 GameTimer（没有时为 null）
    /// </summary>
    public GameTimer linkTimer;

    public void ReadFromNet(NetStream reader)
    {
        this.type = reader.ReadString16();
        this.start = reader.ReadInt64();
        this.last = reader.ReadInt64();
        this.now = reader.ReadInt64();
        this.isEnd = (this.now >= this.start + this.last);
    }
}
