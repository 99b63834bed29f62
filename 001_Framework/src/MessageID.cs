/// <summary>
/// Channels and ids of the map and kingdom messages: None is the game channel (0), ChangeMapElement the push channel (1).
/// </summary>
public enum MessageID
{
    None = 0,
    ChangeMapElement = 1,
    ReadKingdomInfo = 303
}
