/// <summary>
/// The two phases of a message: GameLogic reads it, DisplayHanlder updates the screens.
/// </summary>
public enum OtherMessageID
{
    GameLogic = 0,
    DisplayHanlder = 1
}
