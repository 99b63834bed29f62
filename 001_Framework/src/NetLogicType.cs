/// <summary>
/// The two phases of a message: ViewLogic reads it, EventLogic updates the screens.
/// </summary>
public enum NetLogicType
{
    ViewLogic = 0,
    EventLogic = 1
}
