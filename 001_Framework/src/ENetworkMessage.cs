/// <summary>
/// Message ids of the friend system (channel 0): the request, and the two replies.
/// </summary>
public enum ENetworkMessage
{
    FRIEND_OPERATION = 300,
    FRIEND = 301,
    FRIEND_OPERATION_RESULT = 302
}
