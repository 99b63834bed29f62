/// <summary>
/// The two phases of a message.
/// </summary>
public enum EGameMessageDispatchType
{
    DISPATCH_NET_MESSAGE_SYSTERM_LOGIC_THREAD = 0,
    DISPATCH_NET_MESSAGE_DOEVENT_PHASE = 1
}
