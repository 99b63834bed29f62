/// <summary>
/// The two phases of a message: resp reads it, finish updates the screens.
/// </summary>
public enum NetType
{
    resp = 0,
    finish = 1
}
