/*
 * Names the timer types and implements the per-timer countdown that GameTimerManager drives every
 * frame. A GameTimer copies start, last and now from a BuildingTimer, derives the remaining and
 * elapsed seconds, and links that BuildingTimer back to itself. Each Update runs the type's frame
 * callback and takes one second off whenever a second of frame time has built up, running the
 * second callback at that point. It returns true once a callback asks to stop or the countdown
 * reaches zero. OnEnd fires the end callback once and marks the BuildingTimer finished and
 * unlinked.
 */
using System;
using System.Linq;
using Framework;
using UnityEngine;

/// <summary>
/// Keys into GameTimerManager's callback tables; a timer's type must equal one of these strings
/// exactly to get its callbacks.
/// </summary>
public class GameTimerType
{
    public static string None = "None";
    public static string ModuleCollection = "ModuleCollection" ;//野地 点里面的科技采集
    public static string ModuleUnionCollection = "ModuleUnionCollection" ;//野地 点里面的超级矿采集倒计时
    public static string GatheringCollection = "GatheringCollection";    //野地 资源倒计时
    public static string GatheringUnionCollection = "GatheringUnionCollection"; //野地   超级矿采集倒计时
    public static string GatheringBUFF = "GatheringBUFF"; //野地 buff倒计时
    public static string GatheringSKILL = "GatheringSKILL"; //野地 刷新技倒计时
    public static string BuildQueue = "BuildQueue";//队列
    public static string LevelUpNeedQueue = "LevelUpNeedQueue";//fubenlevelup
    public static string BuildQueueBuy = "BuildQueueBuy";
    public static string BuildQueueLeft = "BuildQueueLeft";
    public static string HUDExpedition = "HUDExpedition";
    public static string AccelerateExpedition = "AccelerateExpedition";
    public static string HUDCollection = "HUDCollection";
    public static string HUDCreation = "HUDCreation";
    public static string FortressOperation = "FortressOperation";
    public static string CampOperation = "CampOperation";
    public static string UnionScience = "UnionScience";
    public static string UnionCity = "UnionCity";
    public static string UnionBattle = "UnionBattle";
    public static string UnionBuild = "UnionBuild";
    public static string UnionBuildUI = "UnionBuildUI";
    public static string UnionDonation = "UnionDonation";
    public static string ConfirmExpedition = "ConfirmExpedition";
    public static string VipActivation = "VipActivation";
    public static string AllianceJiJie = "AllianceJiJie";
    public static string AllianceJiJie2 = "AllianceJiJie2";
    public static string AllianceJiJie3 = "AllianceJiJie3";
    public static string ModuleExpedition = "ModuleExpedition";
    public static string ModuleMianZhan = "ModuleMianZhan";
    public static string ModuleNPCHuiFu = "ModuleNPCHuiFu";
    public static string ModuleNPCGiveUp = "ModuleNPCGiveUp";
    public static string ModuleNPCTimer = "ModuleNPCTimer";
	public static string KingdomViewNPCTimer = "KingdomViewNPCTimer";
    public static string ModuleUnionBuildingHuiFu = "ModuleUnionBuildingHuiFu";
    public static string ModuleCampHuiFu = "ModuleCampHuiFu";
    public static string AttackMeRadar = "AttackMeRadar"; //打我雷达
    public static string UnionDonationCD = "UnionDonationCD"; //联盟科技捐献CD
    public static string UnionCD = "UnionCD"; //联盟加入CD
    public static string UnionGiftTimer = "UnionGiftTimer"; //联盟礼包领取CD
    public static string UnionTaskTimer = "UnionTaskTimer"; //联盟排队CD
    public static string VerificationTimer = "VerificationTimer"; //验证CD
    public static string FacebookBubble = "FacebookBubble";  //社交气泡倒计时
    public static string MonsterCountdown = "MonsterCountdown";//战局结束镇主-守城NPC 倒计时
}

public class GameTimer
{
    public string timerName;
    public long start;
    public long last;
    public long now;
    public float leftSeconds;
    public float elapsedSeconds;
    /// <summary>
    /// Holds frame time built up since the last tick and is reset to 0 on each tick, so any excess
    /// is dropped: with 0.3 s frames it reaches 1.2, ticks once, and the 0.2 is lost.
    /// </summary>
    public float intervalTime = 0f;
    public string databaseId;
    public string timerType;
    public BuildingTimer innerTimer;
    public object userData;
    protected bool needDestory = false;
    private bool isEnded = false;

    public GameTimer(string type, string dataBaseId, BuildingTimer buildingTimer, object param)
    {
        timerType = type;
        // The id is also the timer's key within its type in GameTimerManager, so timers of one
        // type with equal ids share one slot.
        timerName = dataBaseId.ToString();
        databaseId = dataBaseId.ToString();
        RefreshTimer(buildingTimer);
        userData = param;
    }

    public bool Update(float updateInterval)
    {
		// A timer queued by GameTimerManager.Remove stops running callbacks and reports done. It
		// then sits twice in the removal list, and the second entry is skipped because its id is
		// already gone.
		if(GameTimerManager.RemoveList.Contains(this))
		{
			return true;
		}

        //frame
        UpdateFrame();
        if (needDestory)
        {
            OnEnd();
            return true;
        }
        
        //second
        if (intervalTime >= 1f)
        {
            leftSeconds--;
            UpdateSecond();
            intervalTime = 0;
            if (needDestory)
            {
                OnEnd();
                return true;
            }
        }
		
		intervalTime += UnityEngine.Time.deltaTime;

        elapsedSeconds += UnityEngine.Time.deltaTime;

        // This check comes after the callbacks, so a timer created with no time left still gets
        // one frame callback before it ends.
        if (leftSeconds <= 0f)
        {
            OnEnd();
            return true;
        }
        return needDestory;
    }

    public void OnBegin()
    {
        if (GameTimerManager.OnBeginDelegateDic.ContainsKey(timerType))
        {
            GameTimerManager.OnBeginDelegateDic[timerType](this);
        }
    }

    public void OnEnd()
    {
        // 到时的计时器在 Update 里已结束一次，GameTimerManager 移除它时不再重复结束
        if (isEnded)
        {
            return;
        }
        isEnded = true;
        if (GameTimerManager.OnEndDelegateDic.ContainsKey(timerType))
        {
            GameTimerManager.OnEndDelegateDic[timerType](this);
        }
        // innerTimer is non-null here, since RefreshTimer in the constructor reads from it and
        // construction would have failed otherwise. Setting needDestory makes any later Update
        // report done.
        innerTimer.isEnd = true;
        innerTimer.linkTimer = null;
        needDestory = true;
    }

    protected void UpdateFrame()
    {
        GameTimerManager.OnFrameDelegate onFrameFunc = null;
        GameTimerManager.OnFrameDelegateDic.TryGetValue(timerType, out onFrameFunc);
        if (onFrameFunc != null)
        {
            // The frame callback's return value replaces needDestory each frame, and true ends the
            // timer within this Update.
            needDestory = onFrameFunc(this);
        }
    }

    protected void UpdateSecond()
    {
        GameTimerManager.OnSecondDelegate onSecondFunc = null;
        GameTimerManager.OnSecondDelegateDic.TryGetValue(timerType, out onSecondFunc);
        if (onSecondFunc != null)
        {
            needDestory = onSecondFunc(this);
        }
    }

    public string GetTimeFormatString()
    {
        if (!innerTimer.isEnd)
        {
            // leftSeconds holds whole numbers, because it starts from long arithmetic and only
            // drops by 1, so the cast loses nothing.
            return Framework.RATime.SecondsAsFormattedString((int) leftSeconds);
        }
        else
        {
            return Framework.RATime.SecondsAsFormattedString(0);
        }
    }

    public void RefreshTimer(BuildingTimer buildingTimer)
    {
        innerTimer = buildingTimer;
        last = buildingTimer.last;
        start = buildingTimer.start;
        now = buildingTimer.now;
        // Remaining time counts last from start: start 1000, last 300 and now 1200 give
        // leftSeconds 100 and elapsedSeconds 200.
        leftSeconds = last - now + start;
        elapsedSeconds = now - start;       
        // OnEnd clears this back link, and the manager's refresh of an existing id points it at
        // the timer that is kept.
        buildingTimer.linkTimer = this;
    }
}
