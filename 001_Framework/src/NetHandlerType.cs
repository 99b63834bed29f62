/// <summary>
/// The two phases of a message: Read, then DoEvent.
/// </summary>
public enum NetHandlerType
{
    Read = 0,
    DoEvent = 1
}
