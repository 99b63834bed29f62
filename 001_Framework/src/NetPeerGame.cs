/// <summary>
/// The two phases of a message: PEER_COMMON reads it, PEER_EVENT updates the screens.
/// </summary>
public enum NetPeerGame
{
    PEER_COMMON = 0,
    PEER_EVENT = 1
}
