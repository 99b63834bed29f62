/// <summary>
/// The two phases of a message: GAME_MSG reads it, NOTIFY updates the screens.
/// </summary>
public enum EPacketType
{
    GAME_MSG = 0,
    NOTIFY = 1
}
