/*
 * Handles activity traffic with a pair of Net handlers per message. The Self pass decodes the data
 * into ANetModulesDataAtlas.activityInfo or a static, and the Other pass updates the screens from
 * what was stored. A detail reply is decoded into the ActivityDetailInfo subclass for the type it
 * names, stored per type, and remembered in detailType so the second pass can open that type's
 * dialog. A reward reply records whether it succeeded. On success, the second pass shows
 * rewardList and requests the detail again. Callers set activityType before asking for details and
 * rewardList before claiming, because both are read from statics.
 */
using System.Collections.Generic;
using Framework;

/// <summary>
/// 活动中心：请求活动详情与领取活动奖励（任何活动页都经由这里），并在回复到达后刷新活动界面
/// </summary>
public class ViewActivityCenterLogic : UIViewDataBind
{
    // Message ids of the activity requests. The tree names none; the server stand-in answers the same numbers
    // (a reply comes back on the game channel with the id of its request).
    public const int CS_ACTIVITY_DETAIL_INFO = 701;
    public const int CS_ACTIVITY_REWARD = 702;
    // The push of the activity list (ActivitySummaryInfo each), after the login and when an activity changes.
    public const int SC_ACTIVITY_LIST = 10201;

    /// <summary>
    /// Set in Awake and cleared in Destroy; the static handlers refresh the screen only while it is
    /// set.
    /// </summary>
    public static ViewActivityCenterLogic instance;
    //  当前打开的活动类型（ActivityInfo 的活动类型常量，如 "FirstCharge"）
    public static string activityType;
    //  正在领取的奖励："#道具id#数量"（可多组）
    public static string rewardList;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void Destroy()
    {
        instance = null;
    }

    public void RefreshDialog()
    {
        RefreshDataBind();
        // Only the first ListView found under the dialog is refreshed.
        ListView list = GetComponentInChildren<ListView>();
        if (list != null)
        {
            list.RefreshData(null);
        }
    }

    /// <summary>
    /// 活动列表的推送：Int32 数量，然后每个活动（ActivitySummaryInfo.ReadFromNet）
    /// </summary>
    [Net(1, NetRoleType.Self, SC_ACTIVITY_LIST)]
    static void ActivityListHandler(NetStream reader)
    {
        List<ActivitySummaryInfo> list = ANetModulesDataAtlas.activityInfo.activitySummaryInfoList;
        // Cleared before reading, so each push replaces the whole list; a count of 0 leaves it
        // empty.
        list.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            ActivitySummaryInfo info = new ActivitySummaryInfo();
            info.ReadFromNet(reader);
            list.Add(info);
        }
    }

    [Net(1, NetRoleType.Other, SC_ACTIVITY_LIST)]
    static void ActivityListDoEvent(NetStream reader)
    {
        if (instance != null)
        {
            instance.RefreshDialog();
        }
    }

    /// <summary>
    /// 请求一个活动的详情。写：Int32 id, Int32 activityId, String16 activityType
    /// </summary>
    public static void GetActivityDetailInfo(int activityId)
    {
        // A null activityType is sent as an empty string. The value is taken at call time, not
        // when the writer runs.
        string type = activityType ?? "";
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_ACTIVITY_DETAIL_INFO);
            writer.WriteInt32(activityId);
            writer.WriteString16(type);
        });
    }

    /// <summary>
    /// 领取活动的第 index 档奖励。写：Int32 id, Int32 activityId, Int32 index
    /// </summary>
    public static void GetActivityReward(int activityId, int index)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_ACTIVITY_REWARD);
            writer.WriteInt32(activityId);
            writer.WriteInt32(index);
        });
    }

    /// <summary>
    /// 活动详情的回复：String16 activityType, String16 活动名称，然后是该类活动的内容（各 ActivityDetailInfo 子类的 ReadFromNet）
    /// </summary>
    [Net(0, NetRoleType.Self, CS_ACTIVITY_DETAIL_INFO)]
    static void ActivityDetailInfoHandler(NetStream reader)
    {
        string type = reader.ReadString16();
        // The type chooses the subclass; the name comes next in the stream, before the
        // type-specific body.
        ActivityDetailInfo info = CreateDetailInfo(type);
        info.name = reader.ReadString16();
        info.ReadFromNet(reader);
        // One entry is kept per type, so a newer reply for the same type replaces the older one.
        ANetModulesDataAtlas.activityInfo.activityDetailInfoMapper[type] = info;
        // Saved for the second pass, which is a separate handler and cannot see this local.
        detailType = type;
    }

    // the type of the last activity detail that came
    static string detailType;

    /// <summary>
    /// 活动详情到达：打开（或重新打开）该类活动的界面（View 行 "activity" + 类型，如 activityVigorSupply）
    /// </summary>
    [Net(0, NetRoleType.Other, CS_ACTIVITY_DETAIL_INFO)]
    static void ActivityDetailInfoDoEvent(NetStream reader)
    {
        if (instance != null)
        {
            // The center refreshes on every detail reply, before any type-specific dialog
            // handling.
            instance.RefreshDialog();
        }
        //  彩灯界面开着：原地刷新（保留刚点亮得到的宝箱）
        if (detailType == ActivityInfo.lanternGather && ViewActivityLampLogic.instance != null)
        {
            ViewActivityLampLogic.instance.RefreshDialog();
            return;
        }
        // Example: detailType "X" looks up View row "activityX"; if there is no such row, no
        // dialog opens.
        View view = ADataAtlasManager.GetDataWithTypeById<View>("activity" + detailType);
        if (view == null)
        {
            return;
        }
        // An open dialog of this type is closed first, so it reopens showing the new detail.
        if (AUIManager.openedDialogs.ContainsKey(view.viewName))
        {
            AUIManager.CloseDialog(view.viewName, false);
        }
        AUIManager.OpenDialog(view.path + view.uID);
    }

    /// <summary>
    /// 领奖的回复：Byte 结果（0 成功）。成功时飞出 rewardList 的奖励，并重新请求活动详情
    /// </summary>
    [Net(0, NetRoleType.Self, CS_ACTIVITY_REWARD)]
    static void ActivityRewardHandler(NetStream reader)
    {
        // Any nonzero byte counts as failure. The result waits in rewardSucceeded for the second
        // pass.
        rewardSucceeded = reader.ReadByte() == 0;
    }

    static bool rewardSucceeded;

    [Net(0, NetRoleType.Other, CS_ACTIVITY_REWARD)]
    static void ActivityRewardDoEvent(NetStream reader)
    {
        // On failure nothing is shown and rewardList is kept.
        if (!rewardSucceeded)
        {
            return;
        }
        ShowRewards(rewardList);
        // Cleared after showing, so the same rewards are not shown again by a later reply.
        rewardList = null;
        // The detail is fetched again so the claimed tier shows. It uses the adapter's activityId,
        // not a value from the reply.
        GetActivityDetailInfo(ViewActivityCenterAdapter.activityId);
    }

    static void ShowRewards(string rewards)
    {
        if (string.IsNullOrEmpty(rewards))
        {
            return;
        }
        List<Iconlist> icons = new List<Iconlist>();
        List<int> counts = new List<int>();
        //  每组 "#道具id#数量" 或 "item:道具id:数量"，以逗号分隔
        foreach (string reward in rewards.Split(','))
        {
            // Splitting on '#' and ':' and dropping empty pieces turns "#101#5" into [101, 5] and
            // "item:101:5" into [item, 101, 5]. Either way, the last two pieces are the id and the
            // count.
            string[] parts = reward.Split(new char[] { '#', ':' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                continue;
            }
            Item item = ADataAtlasManager.GetDataWithTypeById<Item>(parts[parts.Length - 2]);
            int count;
            // Entries with an unknown item or a count that does not parse are skipped silently.
            if (item != null && int.TryParse(parts[parts.Length - 1], out count))
            {
                icons.Add(ADataAtlasManager.GetDataWithTypeById<Iconlist>(item.iconId));
                counts.Add(count);
            }
        }
        // Nothing is shown when no entry parsed.
        if (icons.Count > 0)
        {
            AUIManager.ShowRewardList(icons, counts);
        }
    }

    static ActivityDetailInfo CreateDetailInfo(string type)
    {
        // Maps the type named in the reply to the class that reads its body; the last two cases
        // use literal names instead of ActivityInfo constants.
        switch (type)
        {
            case ActivityInfo.newServerBuff: return new NewServerBuffInfo();
            case ActivityInfo.vigorSupply: return new VigorSupplyInfo();
            case ActivityInfo.scoreRush: return new ScoreRushInfo();
            case ActivityInfo.rushSevenDay: return new RushSevenDayInfo();
            case ActivityInfo.unionOccupyCity: return new UnionOccupyCityInfo();
            case ActivityInfo.armyRebellion: return new RebelInfo();
            case ActivityInfo.firstCharge: return new FirstCharge();
            case ActivityInfo.groupBuy: return new GroupBuy();
            case ActivityInfo.cumulate: return new TotalCharge();
            case ActivityInfo.scoreRushUnion: return new ScoreRushUnionInfo();
            case ActivityInfo.scoreDestUnion: return new ScoreDestUnionInfo();
            case ActivityInfo.occupyAllCity: return new OccupyAllCity();
            case ActivityInfo.lanternGather: return new LanternGatherInfo();
            case ActivityInfo.coffeeHouseBuff: return new CoffeeHouseBuffInfo();
            case "TotalSpending": return new TotalSpending();
            case "Exchange": return new ExchangeActvtInfo();
        }
        // An unknown type gets the base class, so its name is still read and stored.
        return new ActivityDetailInfo();
    }
}
