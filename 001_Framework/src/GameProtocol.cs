/// <summary>
/// Ids of the alliance messages. A reply on the game channel (0) has the id of its request (SC_UNION_UI = CS_UNION_UI ...);
/// SC_UNION_GOODS ... are the server's pushes (channel 1). UNION_UI_* are the sub-commands of CS_UNION_UI, written as a byte
/// (the numbers of TransportStructLib's TRANS_UI_COMMAND).
/// </summary>
public static class GameProtocol
{
    /// <summary>
    /// Zero, the same value as the game channel that the SC_ replies below arrive on.
    /// </summary>
    public const int GATEWAY = 0;

    public const int CS_UNION_UI = 0x33;
    public const int CS_CREATE_UNION = 318;
    public const int CS_UNION_BATTLE_INFOS = 319;
    public const int CS_UNION_BUILDING_Operate = 320;
    public const int CS_OTHER_PLAYER_DETAIL = 321;

    /// <summary>
    /// Each reply id is defined from its request constant rather than a literal, so changing a
    /// request id also moves the id its reply is matched on.
    /// </summary>
    public const int SC_UNION_UI = CS_UNION_UI;
    public const int SC_CREATE_RESULT = CS_CREATE_UNION;
    public const int SC_UNION_BATTLE_INFOS = CS_UNION_BATTLE_INFOS;
    public const int SC_UNION_BUILDING_Operate = CS_UNION_BUILDING_Operate;
    public const int SC_OTHER_PLAYER_DETAIL = CS_OTHER_PLAYER_DETAIL;

    /// <summary>
    /// Push ids are not contiguous: 10075–10076 and 10079–10080 are skipped, so the next push id is
    /// not simply the last one plus one.
    /// </summary>
    public const int SC_UNION_INFO = 10070;
    public const int SC_UNION_MEMBER_DYNAMIC = 10071;
    public const int SC_UNION_HELPER = 10072;
    public const int SC_UNION_GOODS = 10073;
    public const int SC_EXIT_UNION = 10074;
    public const int SC_UNION_RECORDS = 10077;
    public const int SC_UNION_HELP_INFO = 10078;
    public const int SC_UNION_HELP_DONATION = 10081;

    /// <summary>
    /// These bytes are written after CS_UNION_UI and must keep the server's numbering. Because 22,
    /// 24, 25 and 29 have no name here, the values cannot be used as list indexes.
    /// </summary>
    public const byte UNION_UI_GET_LIST = 0;
    public const byte UNION_UI_SEARCH_BY_SHORT_NAME = 1;
    public const byte UNION_UI_ENTER_UNION = 2;
    public const byte UNION_UI_Apply_VERIFY = 3;
    public const byte UNION_UI_EXIT = 4;
    public const byte UNION_UI_APPOINTMENT = 5;
    public const byte UNION_UI_CHANGE_NAME = 6;
    public const byte UNION_UI_JOIN_PREFENCE = 7;
    public const byte UNION_UI_CHANGE_ICON = 8;
    public const byte UNION_UI_LEVEL_UP = 9;
    public const byte UNION_UI_KICK = 10;
    public const byte UNION_UI_SEND_INVITE_DATA = 11;
    public const byte UNION_UI_SEARCH_INVITE_DATA = 12;
    public const byte UNION_UI_INVITE_USER_ID = 13;
    public const byte UNION_UI_NEED_HELP = 14;
    public const byte UNION_UI_HELP_OTHER = 15;
    public const byte UNION_UI_TECH_DONATE = 16;
    public const byte UNION_UI_SCIENCE_LEVEL_UP = 17;
    public const byte UNION_UI_UNION_BUY_GOODS = 18;
    public const byte UNION_UI_MEMBER_BUY_GOODS = 19;
    public const byte UNION_UI_MODIFY_MEMBER_TITLE = 20;
    public const byte UNION_UI_GET_UNION_MEMBER_LIST = 21;
    /// <summary>
    /// 23 follows 21 directly; there is no sub-command 22 in this class.
    /// </summary>
    public const byte UNION_UI_HELP_ALL_MSG = 23;
    public const byte UNION_UI_UNION_LAND_INFO = 26;
    public const byte UNION_UI_GET_UNION_GIFT = 27;
    public const byte UNION_UI_GET_UNION_GIFT_UPGRADE = 28;
    public const byte UNION_UI_DELETE_UNION_GIFT = 30;
    public const byte UNION_UI_SEARCH_BY_ID = 31;
    public const byte UNION_UI_CLEAR_TECH_CD = 32;
}
