/// <summary>
/// The channel of the replies to the game's requests.
/// </summary>
public enum NetGroupType
{
    Server = 0
}
