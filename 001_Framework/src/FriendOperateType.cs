/// <summary>
/// Operations of the friend system, written after ENetworkMessage.FRIEND_OPERATION and read back in its result.
/// INFO/INFO_CHANGE and REQ_RESULT/REQ_RESULT_EVENT also name the two phases (0 reads, 1 updates the screens)
/// of the FRIEND and FRIEND_OPERATION_RESULT replies in the handlers' [Net(group, message, operate)].
/// </summary>
public enum FriendOperateType
{
    INFO = 0,
    INFO_CHANGE = 1,
    REQ_RESULT = 0,
    REQ_RESULT_EVENT = 1,
    BIND = 2,
    REMOVE = 3,
    TO_LOGIN = 4,
    FIND = 5,
    ADD = 6,
    AGREE = 7,
    REFUSE = 8,
    DEL = 9,
    REWARD = 10,
    RETREIVE = 11,
    CHANGE = 12
}
