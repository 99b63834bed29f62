using Framework;

/// <summary>
/// 从网络读取自身内容的数据对象
/// </summary>
public abstract class NetProtocol
{
    public abstract void ReadFromNet(NetStream reader);
}
