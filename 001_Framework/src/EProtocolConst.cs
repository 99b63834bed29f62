/// <summary>
/// The black market request id and the success result code.
/// </summary>
public enum EProtocolConst
{
    PROTOCOL_CONST_NET_SUCCESS = 0,
    PROTOCOL_CONST_NET_GAME_BLACK_MARKET = 309
}
