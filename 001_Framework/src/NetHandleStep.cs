/// <summary>
/// The two phases of a message: Read, then Done.
/// </summary>
public enum NetHandleStep
{
    Read = 0,
    Done = 1
}
