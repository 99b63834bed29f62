/// <summary>
/// 一个角色（账号在某服上的角色），由 HttpPlayerAccounts 的 JSON 读出
/// </summary>
public class AcconutInfo
{
    /// <summary>
    /// Strings start empty rather than null until a value is set.
    /// </summary>
    public string account = string.Empty;
    public string password = string.Empty;
    public long uid;
    public long shortID;
    public int serverId;
    public int serverIndex;
    public string serverName = string.Empty;
    public string playerName = string.Empty;
    /// <summary>
    /// This is a byte, so only icon values 0 to 255 fit.
    /// </summary>
    public byte icon;
    public int cityLevel;
    public int playerLevel;
    public long fightInfo;
}
