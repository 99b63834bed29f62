/*
 * Holds the details of an alliance invitation: the alliance's id, name, member counts, icon and
 * language, plus the id and name of the inviting player.
 */
using Framework;

public class UnionInvitation
{
    /// <summary>
    /// union获取信息
    /// </summary>
    public long unionId;
    public string unionName;
    public int unionMemberMaxNum;
    public int unionCurrentMemberNum;
    public long unionfight;
    public long inviteRoleId;                //邀请人Id
    public string inviteRoleName;			 //邀请人名称
    public string unionIcon;
    public string unionLanguage;
    /// <summary>
    /// Nested icon description; the outer class keeps its own icon as a string.
    /// </summary>
    public class Icon
    {
        public byte iconId;                 //联盟ICON编号
        public string iconName;
        public byte iconType;
    }
}
