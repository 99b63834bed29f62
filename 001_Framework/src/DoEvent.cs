/// <summary>
/// The phase of a [Net] handler: no = reads the reply from the NetStream (phase 0), yes = updates the screens (phase 1).
/// </summary>
public static class DoEvent
{
    public const int no = 0;
    public const int yes = 1;
}
