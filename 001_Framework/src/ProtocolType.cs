/// <summary>
/// Channels (ACTIVITY, WORLD: the game channel) and phases (CODE reads, DOEVENT updates the screens).
/// </summary>
public enum ProtocolType
{
    ACTIVITY = 0,
    WORLD = 0,
    CODE = 0,
    DOEVENT = 1
}
