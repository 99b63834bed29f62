/// <summary>
/// The channel of the replies to the game's requests.
/// </summary>
public enum NetNodeType
{
    /// <summary>
    /// The only member, and zero, the default of an unset field.
    /// </summary>
    Game = 0
}
