using Framework;

/// <summary>
/// 签到：领取签到奖励（signType 为签到种类，即 ANetModulesDataAtlas.signInRewardMapper 的键，如 1 = 每月签到）
/// </summary>
public class ViewSignInLogic : UIViewDataBind
{
    // Message id of the sign-in request. The tree names none; the server stand-in answers the same number.
    public const int CS_SIGN_IN_REWARD = 703;
    // The push of the sign-in state, after the login.
    public const int SC_SIGN_IN_INFO = 10203;

    /// <summary>
    /// 签到信息的推送：Int32 种类数，每种：Int32 signType, Int32 checkCount, Int32 isChecked, Int32 天数，
    /// 然后每天一项（SignInRewardInfo.ReadFromNet：Int32 第几天（从 0 起）, String16 Checkreward 行 id）
    /// </summary>
    [Net(1, NetRoleType.Self, SC_SIGN_IN_INFO)]
    static void SignInInfoHandler(NetStream reader)
    {
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            int signType = reader.ReadInt32();
            SignInRewardInfo info = new SignInRewardInfo();
            info.checkCount = reader.ReadInt32();
            info.isChecked = reader.ReadInt32();
            int days = reader.ReadInt32();
            for (int j = 0; j < days; j++)
            {
                info.ReadFromNet(reader);
            }
            ANetModulesDataAtlas.signInRewardMapper[signType] = info;
        }
    }

    [Net(1, NetRoleType.Other, SC_SIGN_IN_INFO)]
    static void SignInInfoDoEvent(NetStream reader)
    {
        if (ViewMonthSignLogic.instance != null)
        {
            ViewMonthSignLogic.instance.RefreashDialog();
        }
    }

    /// <summary>
    /// 写：Int32 id, Int32 signType
    /// </summary>
    public static void GetSignInReward(int signType)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_SIGN_IN_REWARD);
            writer.WriteInt32(signType);
        });
    }

    /// <summary>
    /// 回复：Int32 signType, Int32 checkCount（签到后的累计次数）, Int32 isChecked（今天已签）
    /// </summary>
    [Net(0, NetRoleType.Self, CS_SIGN_IN_REWARD)]
    static void SignInRewardHandler(NetStream reader)
    {
        int signType = reader.ReadInt32();
        SignInRewardInfo info;
        if (!ANetModulesDataAtlas.signInRewardMapper.TryGetValue(signType, out info))
        {
            info = new SignInRewardInfo();
            ANetModulesDataAtlas.signInRewardMapper[signType] = info;
        }
        info.checkCount = reader.ReadInt32();
        info.isChecked = reader.ReadInt32();
    }

    [Net(0, NetRoleType.Other, CS_SIGN_IN_REWARD)]
    static void SignInRewardDoEvent(NetStream reader)
    {
        ViewSignInItemDetailLogic.canReceive = false;
        if (ViewSignInItemDetailLogic.instance != null)
        {
            ViewSignInItemDetailLogic.instance.RefreshDataBind();
        }
        if (ViewMonthSignLogic.instance != null)
        {
            ViewMonthSignLogic.instance.RefreashDialog();
        }
    }
}
