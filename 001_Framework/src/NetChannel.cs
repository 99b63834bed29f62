/// <summary>
/// Channels (Game: replies, World: pushes) and the stamina purchase request.
/// </summary>
public enum NetChannel
{
    Game = 0,
    World = 1,
    C2G_BuyStamina = 307
}
