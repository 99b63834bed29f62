/// <summary>
/// Result codes of the server's replies.
/// </summary>
public enum ERROR
{
    OK = 0
}
