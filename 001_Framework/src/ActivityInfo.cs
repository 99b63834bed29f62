/*
 * Turns activity packets from a NetStream into client-side activity models, and keeps the red hint
 * records in the shared ActivityInfo on ANetModulesDataAtlas. Each ReadFromNet reads its fields in
 * a fixed order, so the reads must follow the server's layout exactly: a skipped, added or
 * reordered read shifts every later field. Most detail classes derived from ActivityDetailInfo
 * rebuild activityCellList from scratch on each read. They stack description, score, reward and
 * rank cells in display order, partly read from the stream and partly built locally as localized
 * titles. Several records hand their timers to TimerManager once those timers are read.
 */
using Framework;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

/// <summary>
/// 活动信息
/// </summary>
public class ActivityInfo
{
    /// <summary>
    /// Shared activity store, reached through ANetModulesDataAtlas.activityInfo; these collections
    /// start empty rather than null, so callers can enumerate them before any packet arrives.
    /// </summary>
    public List<ActivityTipInfo> activityTipInfoList = new List<ActivityTipInfo>();

    public List<ActivityRankInfo> activityRankInfoList = new List<ActivityRankInfo>();

    public List<ActivitySummaryInfo> activitySummaryInfoList = new List<ActivitySummaryInfo>();

    /// <summary>
    /// Values are ActivityDetailInfo subclasses such as those below, and each reads its own wire
    /// layout.
    /// </summary>
    public Dictionary<string, ActivityDetailInfo> activityDetailInfoMapper = new Dictionary<string, ActivityDetailInfo>();

    public RebelExtraInfo rebelExtraInfo = new RebelExtraInfo();
    public ChargeRewardActivityInfo chargeRewardActivityInfo = new ChargeRewardActivityInfo();
    /// <summary>
    /// Keyed by activityId; ActivityRedHintInfoHandler writes through the indexer, so a repeated id
    /// replaces the older record and the map holds the latest one per activity.
    /// </summary>
    public Dictionary<string, ActivityRedHintInfo> activityRedHintInfoMapper = new Dictionary<string, ActivityRedHintInfo>();

    /// <summary>
    /// Activity identifier strings; coffeeHouseBuff is also used below as the prefix of coffee buff
    /// timer types.
    /// </summary>
    public const string newServerBuff = "NewServerBuff";
    public const string vigorSupply = "VigorSupply";
    public const string scoreRush = "ScoreRush";
    public const string rushSevenDay = "RushSevenDay";
    public const string unionOccupyCity = "UnionOccupyCity";
    public const string armyRebellion = "ArmyRebellion";
    public const string firstCharge = "FirstCharge";
    public const string groupBuy = "GroupBuy";
    public const string cumulate = "Cumulate";
    public const string scoreRushUnion = "ScoreRushUnion";
    public const string scoreDestUnion = "ScoreDestUnion";
    public const string occupyAllCity = "OccupyAllCity";
    public const string lanternGather = "LanternGather";
    public const string coffeeHouseBuff = "CoffeeHouseBuff";
}


/// <summary>
/// One red hint record: an activity id and its reward count, filled from a ProC_ActivityRedHintInfo
/// packet.
/// </summary>
public class ActivityRedHintInfo
{
    
    public string activityId;
    public int rewardCount;
    public const string activityMain = "activityMain";

    /// <summary>
    /// Reads activityId first and rewardCount second; the server must write them in that order.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader)
    {
        activityId = reader.ReadString16();
        rewardCount = reader.ReadInt32();
    }
    
    /// <summary>
    /// Bound to ProC_ActivityRedHintInfo with NetRoleType.Self; it builds a fresh record for every
    /// packet, so no earlier record is changed in place.
    /// </summary>
    [Net(1, NetRoleType.Self, (int)ProtocoalType.ProC_ActivityRedHintInfo)]
    public static void ActivityRedHintInfoHandler(NetStream reader)
    {
        ADebug.Log("ActivityRedHintInfoHandler");
        var info = new ActivityRedHintInfo();
        info.ReadFromNet(reader);
        // Indexer assignment adds a new key or overwrites an existing one, so a duplicate
        // activityId never throws.
        ANetModulesDataAtlas.activityInfo.activityRedHintInfoMapper[info.activityId] = info;
    }
    
    /// <summary>
    /// Bound to the same protocol id, but with NetRoleType.Other; it reads nothing from the stream
    /// and only asks the HUD to refresh its activity display.
    /// </summary>
    [Net(1, NetRoleType.Other, (int)ProtocoalType.ProC_ActivityRedHintInfo)]
    public static void ActivityRedHintInfoDoevent(NetStream reader)
    {
        // When no HUD instance exists, the refresh is skipped without error.
        if (ViewHUDLogic.Instance != null)
        {
            ViewHUDLogic.Instance.RefreshHudActivity();
        }

    }
}



public class ActivityTipInfo
{
    public int id;
    public string type;
    public string typeId;
    public BuildingTimer timer = new BuildingTimer();

    /// <summary>
    /// The timer has to be fully read before it goes to TimerManager.SetNoBuildingTimer, so that
    /// call stays last.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader)
    {
        id = reader.ReadInt32();
        type = reader.ReadString16();
        typeId = reader.ReadString16();
        this.timer.ReadFromNet(reader);
        TimerManager.SetNoBuildingTimer(this.timer,string.Empty);
    }
}

public class ActivitySummaryInfo
{
    public int id;
    public string type;
    public string name;
    public string iconId;
    public ActivityState activityState;
    public string desc;
    public string process;
    public BuildingTimer timer = new BuildingTimer();
    public int rewardCount;
    /// <summary>
    /// activityState is a plain cast from Int32 with no range check, so an unknown number becomes
    /// an unnamed enum value. rewardCount comes after the timer on the wire, and the timer goes to
    /// TimerManager only after every field is read.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader)
    {
        id = reader.ReadInt32();
        type = reader.ReadString16();
        name = reader.ReadString16();
        iconId = reader.ReadString16();
        activityState = (ActivityState)reader.ReadInt32();
        desc = reader.ReadString16();
        process = reader.ReadString16();
        this.timer.ReadFromNet(reader);
        rewardCount = reader.ReadInt32();
        TimerManager.SetNoBuildingTimer(this.timer, string.Empty);
    }
}

public class CoffeeHouseBuffInfo : ActivityDetailInfo
{
    public List<CoffeeBuffTimerInfo> buffs = new List<CoffeeBuffTimerInfo>();
    public string helpDesc;
    public string explainDesc;
    public int drinkCount;
    public int price;
    /// <summary>
    /// explainDesc comes before helpDesc on the wire, the reverse of the field declarations.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        explainDesc = reader.ReadString16();
        helpDesc = reader.ReadString16();
        drinkCount = reader.ReadInt32();
        price = reader.ReadInt32();
        // Clearing first makes a second read replace the buff list rather than append to it.
        buffs.Clear();
        int buffCount = reader.ReadInt32();
        for (int i = 0; i < buffCount; i++)
        {
            var itemInfo = new CoffeeBuffTimerInfo();
            itemInfo.ReadFromNet(reader);
            // index is the 0-based position of the buff in wire order, set after its own read.
            itemInfo.index = i;
            buffs.Add(itemInfo);
        }
    }

}
public class CoffeeBuffTimerInfo{
    public int index;
    public string itemId;
    public string desc;
    public BuildingTimer timer = new BuildingTimer();
    public byte state;//0未激活1激活中2已用完

    /// <summary>
    /// The timer exists on the wire only while state is 1. For the other states the stream holds no
    /// timer bytes, so reading one would misalign every later field.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader)
    {
        itemId = reader.ReadString16();
        desc = reader.ReadString16();
        state = reader.ReadByte();
        if (this.state == 1)
        {
            this.timer.ReadFromNet(reader);
            // The item id is appended to the prefix, so each active buff gets its own timer type;
            // itemId "7" gives "CoffeeHouseBuff7".
            timer.type = ActivityInfo.coffeeHouseBuff+itemId;
            TimerManager.SetNoBuildingTimer(this.timer, string.Empty);
        }
    }
}

public class LanternGatherInfo : ActivityDetailInfo
{
    public string helpDesc;// 帮助界面
    public string explainDesc;//详情页   活动说明
    public int lanternCount;
    /// <summary>
    /// Reads explainDesc, helpDesc, then lanternCount.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        explainDesc = reader.ReadString16();
        helpDesc = reader.ReadString16();
        lanternCount = reader.ReadInt32();
    }
}

public class NewServerBuffInfo : ActivityDetailInfo
{
    public string desc;
    public int buffCount;
    public List<string> buffList = new List<string>();
    public BuildingTimer timer = new BuildingTimer();

    /// <summary>
    /// buffCount comes from the stream and bounds the loop, so a count of zero leaves buffList
    /// empty. The list is cleared first so that a reread replaces it.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    { 
        desc = reader.ReadString16();
        this.buffCount = reader.ReadInt32();
        this.buffList.Clear();
        for (int i = 0; i < this.buffCount; i++)
        {
            this.buffList.Add(reader.ReadString16());
        }
        // The timer is read last and, unlike the other timers in this file, is not passed to
        // TimerManager.
        this.timer.ReadFromNet(reader);
    }
}

public class VigorSupplyInfo : ActivityDetailInfo
{
    public string desc;

    public string timeDesc1;
    public string rewardItemId1;
    public int count1;
    public RewardState rewardState1;

    public string timeDesc2;
    public string rewardItemId2;
    public int count2;
    public RewardState rewardState2;

    /// <summary>
    /// Two fixed reward slots with no count prefix: description, then time text, item id, count and
    /// state for slot 1, then the same four for slot 2. Each RewardState is cast from Int32.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        this.desc = reader.ReadString16();

        this.timeDesc1 = reader.ReadString16();
        this.rewardItemId1 = reader.ReadString16();
        this.count1 = reader.ReadInt32();
        this.rewardState1 = (RewardState)reader.ReadInt32();

        this.timeDesc2 = reader.ReadString16();
        this.rewardItemId2 = reader.ReadString16();
        this.count2 = reader.ReadInt32();
        this.rewardState2 = (RewardState)reader.ReadInt32();
    }
}

public class ScoreRushInfo : ActivityDetailInfo
{
    /// <summary>
    /// Cell order: description, my score, three reward tiers, an optional title, counted score
    /// types, a local rank title, then counted rank rewards. With a non-empty title, two score
    /// types and five rank rewards this gives 1+1+3+1+2+1+5 = 14 cells.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        this.activityCellList.Clear();

        var acDesc = new ACDesc();
        acDesc.cellType = ActivityCellType.ACDesc;
        acDesc.ReadFromNet(reader);
        this.activityCellList.Add(acDesc);

        var acMyScore = new ACMyScore();
        acMyScore.cellType = ActivityCellType.ACMyScore;
        acMyScore.ReadFromNet(reader);
        this.activityCellList.Add(acMyScore);

        // Exactly three reward tiers, with no count prefix; index runs 0, 1, 2.
        for (int i = 0; i < 3; i++)
        {
            var acMyRewardRace = new ACMyRewardRace();
            acMyRewardRace.cellType = ActivityCellType.ACMyRewardRace;
            acMyRewardRace.ReadFromNet(reader);
            acMyRewardRace.index = i;
            this.activityCellList.Add(acMyRewardRace);
        }

        var acTitle = new ACTitle();
        acTitle.cellType = ActivityCellType.ACTitle;
        acTitle.ReadFromNet(reader);
        // The title is always read from the stream, which keeps the layout aligned, but it is
        // shown only when its title or its desc has text.
        if (acTitle.title != string.Empty || acTitle.desc != string.Empty)
        {
            this.activityCellList.Add(acTitle);
        }

        var scoreTypeCount = reader.ReadInt32();
        for (int i = 0; i < scoreTypeCount; i++)
        {
            var acScoreType = new ACScoreType();
            acScoreType.cellType = ActivityCellType.ACScoreType;
            acScoreType.ReadFromNet(reader);
            this.activityCellList.Add(acScoreType);
        }

        // This header is built locally and reads no bytes from the stream.
        var acRankTitle = new ACTitle();
        acRankTitle.cellType = ActivityCellType.ACTitle;
        acRankTitle.title = ZaldeVexTools.GetStringContentFormat("rankReward");
        this.activityCellList.Add(acRankTitle);

        var rankListCount = reader.ReadInt32();
        for (int i = 0; i < rankListCount; i++)
        {
            var acRankReward = new ACRankReward();
            acRankReward.cellType = ActivityCellType.ACRankReward;
            acRankReward.ReadFromNet(reader);
            this.activityCellList.Add(acRankReward);
        }
    }
}

public class ScoreRushUnionInfo : ActivityDetailInfo
{
    /// <summary>
    /// Same wire layout and cell order as ScoreRushInfo.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        this.activityCellList.Clear();

        var acDesc = new ACDesc();
        acDesc.cellType = ActivityCellType.ACDesc;
        acDesc.ReadFromNet(reader);
        this.activityCellList.Add(acDesc);

        var acMyScore = new ACMyScore();
        acMyScore.cellType = ActivityCellType.ACMyScore;
        acMyScore.ReadFromNet(reader);
        this.activityCellList.Add(acMyScore);

        for (int i = 0; i < 3; i++)
        {
            var acMyRewardRace = new ACMyRewardRace();
            acMyRewardRace.cellType = ActivityCellType.ACMyRewardRace;
            acMyRewardRace.ReadFromNet(reader);
            acMyRewardRace.index = i;
            this.activityCellList.Add(acMyRewardRace);
        }

        var acTitle = new ACTitle();
        acTitle.cellType = ActivityCellType.ACTitle;
        acTitle.ReadFromNet(reader);
        if (acTitle.title != string.Empty || acTitle.desc != string.Empty)
        {
            this.activityCellList.Add(acTitle);
        }

        var scoreTypeCount = reader.ReadInt32();
        for (int i = 0; i < scoreTypeCount; i++)
        {
            var acScoreType = new ACScoreType();
            acScoreType.cellType = ActivityCellType.ACScoreType;
            acScoreType.ReadFromNet(reader);
            this.activityCellList.Add(acScoreType);
        }

        // The rank count is read before the local title is added; since the title reads nothing,
        // the byte order still matches ScoreRushInfo.
        var rankListCount = reader.ReadInt32();
        var acRankTitle = new ACTitle();
        acRankTitle.cellType = ActivityCellType.ACTitle;
        acRankTitle.title = ZaldeVexTools.GetStringContentFormat("rankReward");
        this.activityCellList.Add(acRankTitle);

        for (int i = 0; i < rankListCount; i++)
        {
            var acRankReward = new ACRankReward();
            acRankReward.cellType = ActivityCellType.ACRankReward;
            acRankReward.ReadFromNet(reader);
            this.activityCellList.Add(acRankReward);
        }
    }
}

public class ScoreDestUnionInfo : ActivityDetailInfo
{
    /// <summary>
    /// Shorter layout: description, score, then exactly three reward tiers; no title, score type or
    /// ranking section follows.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        this.activityCellList.Clear();

        var acDesc = new ACDesc();
        acDesc.cellType = ActivityCellType.ACDesc;
        acDesc.ReadFromNet(reader);
        this.activityCellList.Add(acDesc);

        var acMyScore = new ACMyScore();
        // The cell is read with the ACMyScore layout, so it takes the same bytes, but it is tagged
        // ACScoreNoRank.
        acMyScore.cellType = ActivityCellType.ACScoreNoRank;
        acMyScore.ReadFromNet(reader);
        this.activityCellList.Add(acMyScore);

        for (int i = 0; i < 3; i++)
        {
            var acMyRewardRace = new ACMyRewardRace();
            acMyRewardRace.cellType = ActivityCellType.ACMyRewardRace;
            acMyRewardRace.ReadFromNet(reader);
            acMyRewardRace.index = i;
            this.activityCellList.Add(acMyRewardRace);
        }
    }
}

public class RushSevenDayInfo : ActivityDetailInfo
{
    public int dayIndex;
    public List<RushSevenDayReward> rushSevenDayRewardList = new List<RushSevenDayReward>();
    public BuildingTimer timer = new BuildingTimer();

    /// <summary>
    /// Wire order: dayIndex, a counted list of RushSevenDayReward records, a counted list of
    /// ACMyRewardRush cells, and finally the timer. The two lists have separate counts, and only
    /// the second one becomes cells.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        this.dayIndex = reader.ReadInt32();

        this.activityCellList.Clear();

        var acMyRewardRushCount = reader.ReadInt32();

        this.rushSevenDayRewardList.Clear();
        for (var i = 0; i < acMyRewardRushCount; i++)
        {
            var rushSevenDayReward = new RushSevenDayReward();
            rushSevenDayReward.ReadFromNet(reader);
            this.rushSevenDayRewardList.Add(rushSevenDayReward);
        }

        // The count variable is reused for the second list; its first value has already been used
        // up by the loop above.
        acMyRewardRushCount = reader.ReadInt32();
        for (var i = 0; i < acMyRewardRushCount; i++)
        {
            var acMyRewardRush = new ACMyRewardRush();
            acMyRewardRush.ReadFromNet(reader);
            // cellType is set after ReadFromNet here, so the caller's value wins over anything the
            // read may assign.
            acMyRewardRush.cellType = ActivityCellType.ACMyRewardRush;
            acMyRewardRush.index = i;
            this.activityCellList.Add(acMyRewardRush);
        }

        this.timer.ReadFromNet(reader);
        TimerManager.SetNoBuildingTimer(this.timer, string.Empty);
    }
}

public class RushSevenDayReward
{
    public RewardState rewardState;
    public string reward;

    /// <summary>
    /// Reads the state as Int32, cast to RewardState, and then the reward string.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader)
    {
        this.rewardState = (RewardState)reader.ReadInt32();
        this.reward = reader.ReadString16();
    }
}

public class UnionOccupyCityInfo : ActivityDetailInfo
{
    /// <summary>
    /// Unlike ScoreRushInfo, this has a union score cell after the description, a count-prefixed
    /// number of reward tiers rather than a fixed three, and no optional title.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        this.activityCellList.Clear();

        //acDesc
        var acDesc = new ACDesc();
        acDesc.cellType = ActivityCellType.ACDesc;
        acDesc.ReadFromNet(reader);
        this.activityCellList.Add(acDesc);

        var acUnionScore = new ACUnionScore();
        acUnionScore.cellType = ActivityCellType.ACUnionScore;
        acUnionScore.ReadFromNet(reader);
        this.activityCellList.Add(acUnionScore);

        var acMyRewardRaceCount = reader.ReadInt32();
        for (int i = 0; i < acMyRewardRaceCount; i++)
        {
            var acMyRewardRace = new ACMyRewardRace();
            acMyRewardRace.cellType = ActivityCellType.ACMyRewardRace;
            acMyRewardRace.ReadFromNet(reader);
            // goal becomes the localized "allianceUpgrade_text" format with the received goal as
            // its argument. Each read makes fresh cells, so a reread never wraps a goal twice.
            acMyRewardRace.goal = ZaldeVexTools.GetStringContentFormat("allianceUpgrade_text", acMyRewardRace.goal);
            acMyRewardRace.index = i;
            this.activityCellList.Add(acMyRewardRace);
        }
        var scoreTypeCount = reader.ReadInt32();
        for (int i = 0; i < scoreTypeCount; i++)
        {
            var acScoreType = new ACScoreType();
            acScoreType.cellType = ActivityCellType.ACScoreType;
            acScoreType.ReadFromNet(reader);
            this.activityCellList.Add(acScoreType);
        }

        var rankListCount = reader.ReadInt32();
        var acRankTitle = new ACTitle();
        acRankTitle.cellType = ActivityCellType.ACTitle;
        acRankTitle.title = ZaldeVexTools.GetStringContentFormat("rankReward");
        this.activityCellList.Add(acRankTitle);

        for (int i = 0; i < rankListCount; i++)
        {
            var acRankReward = new ACRankReward();
            acRankReward.cellType = ActivityCellType.ACRankReward;
            acRankReward.ReadFromNet(reader);
            this.activityCellList.Add(acRankReward);
        }
    }
}

public class RebelInfo : ActivityDetailInfo
{
    /// <summary>
    /// Description, score, three reward tiers and counted score types, followed by two ranking
    /// sections, personal then union, each with a local header and a counted list of ACRankReward
    /// cells.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        this.activityCellList.Clear();

        var acDesc = new ACDesc();
        acDesc.cellType = ActivityCellType.ACDesc;
        acDesc.ReadFromNet(reader);
        this.activityCellList.Add(acDesc);

        var acMyScore = new ACMyScore();
        acMyScore.cellType = ActivityCellType.ACMyScore;
        acMyScore.ReadFromNet(reader);
        this.activityCellList.Add(acMyScore);

        for (int i = 0; i < 3; i++)
        {
            var acMyRewardRace = new ACMyRewardRace();
            acMyRewardRace.cellType = ActivityCellType.ACMyRewardRace;
            acMyRewardRace.ReadFromNet(reader);
            acMyRewardRace.index = i;
            this.activityCellList.Add(acMyRewardRace);
        }

        var scoreTypeCount = reader.ReadInt32();
        for (int i = 0; i < scoreTypeCount; i++)
        {
            var acScoreType = new ACScoreType();
            acScoreType.cellType = ActivityCellType.ACScoreType;
            acScoreType.ReadFromNet(reader);
            this.activityCellList.Add(acScoreType);
        }

        // Local header; it consumes no stream bytes.
        var acPersonRankTitle = new ACTitle();
        acPersonRankTitle.cellType = ActivityCellType.ACTitle;
        acPersonRankTitle.title = ZaldeVexTools.GetStringContentFormat("personrewardranking");
        this.activityCellList.Add(acPersonRankTitle);

        //personRankList
        var rankListCount = reader.ReadInt32();
        for (int i = 0; i < rankListCount; i++)
        {
            var acRankReward = new ACRankReward();
            acRankReward.cellType = ActivityCellType.ACRankReward;
            acRankReward.ReadFromNet(reader);
            this.activityCellList.Add(acRankReward);
        }

        var acGroupRankTitle = new ACTitle();
        acGroupRankTitle.cellType = ActivityCellType.ACTitle;
        acGroupRankTitle.title = ZaldeVexTools.GetStringContentFormat("unionrewardranking");
        this.activityCellList.Add(acGroupRankTitle);

        //groupRankList
        rankListCount = reader.ReadInt32();
        for (int i = 0; i < rankListCount; i++)
        {
            var acRankReward = new ACRankReward();
            acRankReward.cellType = ActivityCellType.ACRankReward;
            acRankReward.ReadFromNet(reader);
            this.activityCellList.Add(acRankReward);
        }
    }
}

public class FirstCharge : ActivityDetailInfo
{
    public string desc;
    public int rewardIndex;
    public List<string> chargeAmounts = new List<string>();
    public List<string> rewards = new List<string>();

    /// <summary>
    /// Reads desc, rewardIndex, then exactly four tiers, each a counted list of Int32 amounts
    /// followed by one reward string. chargeAmounts and rewards end with four entries each, matched
    /// by index.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        this.chargeAmounts.Clear();
        this.rewards.Clear();

        this.desc = reader.ReadString16();
        this.rewardIndex = reader.ReadInt32();

        for (int i = 0; i < 4; i++)
        {
            int chargeAmountCount = reader.ReadInt32();
            int chargeAmount = 0;
            string chargeAmountStr = string.Empty;
            for (int j = 0; j < chargeAmountCount; j++)
            {
                chargeAmount = reader.ReadInt32();
                // Each amount gets a trailing slash: a count of 2 with amounts 6 and 30 builds
                // "6/30/", and the trim below makes it "6/30".
                chargeAmountStr += (chargeAmount + "/");
            }
            // With a count of zero the string stays empty and is still added, so both lists keep
            // four aligned entries.
            if (chargeAmountStr.Length > 0)
            {
                chargeAmountStr = chargeAmountStr.Substring(0, chargeAmountStr.Length - 1);
            }
            this.chargeAmounts.Add(chargeAmountStr);

            string reward = reader.ReadString16();
            this.rewards.Add(reward);
        }
    }
}

public class GroupBuy : ActivityDetailInfo
{
    public string desc;

    /// <summary>
    /// Reads desc, then a counted list of ACGroupBuy cells, each given its 0-based position as
    /// index.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        this.activityCellList.Clear();

        this.desc = reader.ReadString16();
        var acCount = reader.ReadInt32();
        for (int i = 0; i < acCount; i++)
        {
            var acGroupBuy = new ACGroupBuy();
            acGroupBuy.cellType = ActivityCellType.ACGroupBuy;
            acGroupBuy.ReadFromNet(reader);
            acGroupBuy.index = i;
            this.activityCellList.Add(acGroupBuy);
        }
    }
}
public class TotalCharge : ActivityDetailInfo
{
    /// <summary>
    /// Description, a cumulative charge cell, then a counted number of reward tiers with 0-based
    /// indexes.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        this.activityCellList.Clear();

        var acDesc = new ACDesc();
        acDesc.cellType = ActivityCellType.ACDesc;
        acDesc.ReadFromNet(reader);
        this.activityCellList.Add(acDesc);

        var acCharge = new ACCumulate();
        // The cell is read with the ACCumulate layout but tagged ACCharge.
        acCharge.cellType = ActivityCellType.ACCharge;
        acCharge.ReadFromNet(reader);
        this.activityCellList.Add(acCharge);

        var acMyRewardRaceCount = reader.ReadInt32();
        for (int i = 0; i < acMyRewardRaceCount; i++)
        {
            var acMyRewardRace = new ACMyRewardRace();
            acMyRewardRace.cellType = ActivityCellType.ACMyRewardRace;
            acMyRewardRace.ReadFromNet(reader);
            acMyRewardRace.index = i;
            this.activityCellList.Add(acMyRewardRace);
        }
    }
}

public class TotalSpending : ActivityDetailInfo
{
    public string desc;
    public override void ReadFromNet(NetStream reader)
    {

    }
}

public class OccupyAllCity : ActivityDetailInfo
{
    /// <summary>
    /// Description, then a counted list of world occupation cells with 0-based indexes.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        this.activityCellList.Clear();

        var acDesc = new ACDesc();
        acDesc.cellType = ActivityCellType.ACDesc;
        acDesc.ReadFromNet(reader);
        this.activityCellList.Add(acDesc);

        var acOccupyWorldCellCount = reader.ReadInt32();
        for (var i = 0; i < acOccupyWorldCellCount; i++)
        {
            var acOccupyWorldCell = new ACOccupyWorldCell();
            acOccupyWorldCell.cellType = ActivityCellType.ACOccupyWorld;
            acOccupyWorldCell.ReadFromNet(reader);
            acOccupyWorldCell.index = i;
            this.activityCellList.Add(acOccupyWorldCell);
        }
    }
}

public class ActivityCell
{
    public ActivityCellType cellType;

    /// <summary>
    /// The base read takes cellType from the stream as Int32. ACMyScore's override does not call
    /// base, so for it no type is read and the caller assigns cellType.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader)
    {
        this.cellType = (ActivityCellType)reader.ReadInt32();
    }
}

public class ACMyScore : ActivityCell
{
    public string scoreDesc;
    public string rankDesc;
    public long scoreValue;
    public int rankValue;
    public int score1;
    public int score2;
    public int score3;

    /// <summary>
    /// Order: two strings, then scoreValue as Int64, then rankValue and the three scores as Int32.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        this.scoreDesc = reader.ReadString16();
        this.rankDesc = reader.ReadString16();
        this.scoreValue = reader.ReadInt64();
        this.rankValue = reader.ReadInt32();

        this.score1 = reader.ReadInt32();
        this.score2 = reader.ReadInt32();
        this.score3 = reader.ReadInt32();
    }
}
