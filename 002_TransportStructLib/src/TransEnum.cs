/*
 * Declares the numeric codes shared by the transport types: union UI commands, army states, union
 * icon kinds, chat message channels, and skill states and types. TransRoleSkill reads
 * TransSkillState from one byte and skips its timer when the state is normal. TransRoleSkillInfo
 * writes each TransSkillType key as a single byte.
 */
namespace TransportStructLib
{
    public enum TRANS_UI_COMMAND : int
    {
        /// <summary>
        /// Each later member takes the next integer in declaration order, so inserting or removing
        /// one shifts the code of every command below it.
        /// </summary>
        UNION_UI_SHOW_LIST = 0,
        UNION_UI_UNION_SEARH,
        UNION_UI_UNION_JION,
        UNION_UI_UNION_VERTIFICATION,
        UNION_UI_UNION_EXIT,
        UNION_UI_MEMBER_APPOINT,
        UNION_UI_NAME_CHANGE,
        UNION_UI_RECRUIT_CHANGE,
        UNION_UI_FLAG_CHANGE,
        UNION_UI_LEVEL_UP,
        UNION_UI_KICK_MEMBER,
        UNION_UI_INVITE_MEMBER_LIST,
        UNION_UI_INVITE_MEMBER_SEARCH,
        UNION_UI_INVITE_MEMBER_IN,
        UNION_UI_ASSISTANCE_ADD,
        UNION_UI_ASSISTANCE_HELP,
        UNION_UI_TECHDONATE,
        UNION_UI_TECH_UPGRADE,
        UNION_UI_CONVERT_GOODS,
        UNION_UI_BUY_GOODS,
        UNION_UI_CHANGE_TITLE,	
        UNION_UI_GET_UNIONMEMBER_BY_UNIONID,
        UNION_UI_INVITE_MEMBER_IN_ACCEPT,
        UNION_UI_HELP_ALL,
        UNION_UI_AGGREGATION,
        UNION_UI_SALE_ITEM,//物资分享
        UNION_UI_UNIONLAND, //联盟占地
        UNION_UI_GOT_UNION_GIFT,    //领取联盟礼物
        UNION_UI_GOT_UNION_UPGRADE_GIFT,    //领取升级奖励
        UNION_UI_GOT_UNION_MARK_POINT_ADD, //联盟捐赠获取礼物标记点
        UNION_UI_DELETE_UNION_GIFT,
        UNION_UI_UNION_SEARH_BY_ID,
        UNION_UI_UNION_CLEAR_DONATE_CD
    }

    public enum TransArmyState : int
    {
        defend, // 防御 0
        march, // 行军1
        injured, // 受创 2
        mass,  // 集结 3
        massed,  // 集结2 4
        /// <summary>
        /// Set explicitly to 88, which leaves the values 5 to 87 without a name.
        /// </summary>
        upgrading = 88 // 军队升级中
    }
    /// <summary>
    /// 联盟头像类型
    /// </summary>
    public enum TransIconType : int
    {
        System = 0,
        UserDefine = 1
    }
    public enum ChatModuleType : int
    {
        /// <summary>
        /// Numbering starts at 5, so the values 0 to 4 have no member here.
        /// </summary>
        UI_TYPE_WORLD_NOTICE_MSG_SEND = 5,  // 系统大喇叭(投递给全世界玩家)
        UI_TYPE_ALL_REPORT_SEND = 6,    // 发送自己战报缓存(投递给用户)
        UI_TYPE_ALL_REPORT_UPDATE = 7,  // 更新服务器战报缓存(投递给用户)
        UI_TYPE_WORLD_CHAT_MSGS_SEND = 8,   // 发送世界聊天消息(投递给全世界玩家)
        UI_TYPE_WORLD_CHAT_MSGS_UPDATE = 9, // 更新服务器世界聊天消息3条以内(投递给用户)
        UI_TYPE_UNION_CHAT_MSGS_SEND = 10,  // 发送联盟聊天消息(投递给指定联盟全体成员)
        UI_TYPE_UNION_CHAT_MSGS_UPDATE = 11,    // 更新服务器联盟聊天消息3条以内(投递给用户)
        UI_TYPE_GROUP_CHAT_MSGS_SEND = 12,  // 发送队伍聊天消息(投递给指定队伍全体成员)
        UI_TYPE_GROUP_CHAT_MSGS_UPDATE = 13,    // 更新队伍聊天消息3条以内(投递给用户)
        UI_TYPE_ROLE_GROUP_SEND = 14,        // 创建小队
        UI_TYPE_ROLE_GROUP_UPDATE = 15        // 刷新队伍信息
    }
    public enum TransSkillState
    {
        /// <summary>
        /// Zero, the default; a skill in this state carries no timer on the wire.
        /// </summary>
        normal,
        CDing,
        effecting
    }
    public enum TransSkillType
    {
        /// <summary>
        /// Both values fit in the single byte used to write them as dictionary keys.
        /// </summary>
        army=5,
        city=6,
    }
}
