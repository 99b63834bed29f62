/// <summary>
/// Names of the inbound message channels.
/// </summary>
public class NetInData
{
    public enum Cmd
    {
        king = 0
    }
}
