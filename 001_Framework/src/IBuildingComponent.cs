using Framework;

/// <summary>
/// A part of a building that the server sends with it (componentDic, keyed "armytrain", "production", "research" ...).
/// Every component has a state; each reads its own fields (as TransportStructLib's Trans* twins).
/// </summary>
public abstract class IBuildingComponent
{
    public int state;

    public abstract void ReadFromNet(NetStream reader);
}
