/// <summary>
/// Message ids of the activity and honor-wall requests.
/// </summary>
public enum MsgType
{
    ACTIVITY_LANTERNREWARD = 304,
    REQ_WORLDMSG_HONORWALLINFO = 305,
    REQ_WORLDMSG_GETHONORREWARD = 306
}
