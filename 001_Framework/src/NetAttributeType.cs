/// <summary>
/// The two phases of a message: Message reads it, Event updates the screens.
/// </summary>
public enum NetAttributeType
{
    Message = 0,
    Event = 1
}
