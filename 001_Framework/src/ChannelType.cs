/// <summary>
/// The channel of the replies to the game's requests.
/// </summary>
public enum ChannelType
{
    CHANNEL_GAME = 0
}
