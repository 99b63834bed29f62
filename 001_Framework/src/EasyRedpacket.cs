/// <summary>
/// 红包记录里的一个红包（JSON）：红包 id 和红包道具 id
/// </summary>
public class EasyRedpacket
{
    public long redpacketId;
    public string itemId;
}
