/// <summary>
/// The friend library's message groups; GameC2S is the game channel (0).
/// </summary>
public enum NetProtoGroup
{
    GameC2S = 0
}
