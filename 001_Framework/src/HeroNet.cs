/*
 * Sends rename requests, handles their two-phase reply and reads the role-skill push.
 * RenameHandler reads the reply into the static renameResult and renameType, and applies the name
 * and gold only for a successful type-1 rename. RenameHandlerEvent then acts on those stored
 * values, so it must run after the read phase of the same reply. ReadRoleSkills rebuilds the
 * shared RoleSkillInfo from scratch on each push.
 */
using System.Collections.Generic;
using Framework;

/// <summary>
/// 角色（指挥官）的网络消息：改名（57）的发送与回复，以及服务器推送的角色技能（10048）。
/// 改名：ViewHeroRenameLogic 输入名字后发送检查（类型 0），改名按钮发送改名（类型 1）。
/// </summary>
public static class HeroNet
{
    public const int CS_RENAME = 57;
    public const int SC_ROLE_SKILLS = 10048;

    static byte renameResult;
    static int renameType;

    /// <summary>
    /// 发送：Int32 57，Int32 类型（0 只检查名字，1 改名），String16 名字
    /// </summary>
    public static void SendRename(int type, string name)
    {
        ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(CS_RENAME);
            writer.WriteInt32(type);
            writer.WriteString16(name);
        });
    }

    /// <summary>
    /// 回复：Byte 结果（0 成功，1 名字已被使用，2 名字不合法，3 金币不足），Int32 类型；
    /// 改名成功时：String16 新名字，Int32 剩余金币
    /// </summary>
    [Net(0, 0, 57)]
    public static void RenameHandler(NetStream reader)
    {
        renameResult = reader.ReadByte();
        renameType = reader.ReadInt32();
        // The new name and gold are present only on a successful type-1 reply, so they are read
        // only in that case. A result 0 with type 0 just confirms the name and changes no data.
        if (renameResult == 0 && renameType == 1)
        {
            ANetModulesDataAtlas.userInfo.userName = reader.ReadString16();
            ANetModulesDataAtlas.userInfo.money = reader.ReadInt32();
            ANetModulesDataAtlas.freeTime.isFirstRename = 0;
        }
    }

    [Net(0, 1, 57)]
    public static void RenameHandlerEvent()
    {
        if (renameType == 1)
        {
            if (renameResult == 0)
            {
                ANotifications.OnGoldChange();
                AUIManager.CloseDialog("heroInfo_rename");
                ViewUserInfoLogic.RefreashThis();
                if (ViewInvitationUserInfoLogic.Instance != null)
                {
                    ViewInvitationUserInfoLogic.Instance.RefreshDataBind("heroName");
                }
                if (ViewHUDLogic.Instance != null)
                {
                    ViewHUDLogic.Instance.RefreshDataBind("user_name");
                }
            }
            else if (renameResult == 3)
            {
                // Result 3 opens the recharge shop instead of reporting a name error. Results 1
                // and 2 fall through to the rename dialog as failures.
                AUILogic.ShowView("rechargeShopView");
            }
            else if (ViewHeroRenameLogic.instance != null)
            {
                ViewHeroRenameLogic.instance.AfterGetTrueName(false);
            }
        }
        else if (ViewHeroRenameLogic.instance != null)
        {
            // A type-0 check passes true only for result 0, so any nonzero result marks the typed
            // name as unusable.
            ViewHeroRenameLogic.instance.AfterGetTrueName(renameResult == 0);
        }
    }

    /// <summary>
    /// 推送 10048：角色技能（同 TransRoleSkillInfo：Int32 数量，各 RoleSkill；Int32 数量，各技能树已用点数），
    /// 然后 Int32 剩余技能点
    /// </summary>
    [Net(1, 0, 10048)]
    public static void ReadRoleSkills(NetStream reader)
    {
        RoleSkillInfo info = ANetModulesDataAtlas.roleSkillInfo;
        info.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            RoleSkill roleSkill = new RoleSkill();
            roleSkill.ReadFromNet(reader);
            // Entries are keyed by skillID, so if an id appears twice in a push, the later entry
            // wins.
            info.roleSkillDic[roleSkill.skillID] = roleSkill;
        }
        count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            info.ReadSkillPointFromNet(reader);
        }
        ANetModulesDataAtlas.userInfo.leftSkillPoints = reader.ReadInt32();
    }
}
