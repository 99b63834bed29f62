/*
 * Keeps every live GameTimer in a two-level dictionary keyed by timer type and then by id, with
 * per-type callback tables for begin, frame, second and end events. Add and Remove only append to
 * addList and removeList. The next Update merges the new timers, firing OnBegin for new ids and
 * refreshing existing ones, then advances every timer, then ends and drops those that reported
 * finished. Deferring both lists means callbacks that add or remove timers never change the
 * dictionaries while they are being enumerated. Awake records the instance and registers the
 * callbacks for each known type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameTimerManager : MonoBehaviour
{
    /// <summary>
    /// The outer key is timer type and the inner key is databaseId, so an id holds at most one
    /// timer per type; the setter swaps the whole table.
    /// </summary>
    static public Dictionary<string, Dictionary<string, GameTimer>> TimerDicByType
    {
        get { return timerDicByType; }
        set { timerDicByType = value; }
    }
    static private Dictionary<string, Dictionary<string, GameTimer>> timerDicByType = new Dictionary<string, Dictionary<string, GameTimer>>();

    /// <summary>
    /// Timers created by Add wait here until the next Update. A callback that calls Add during the
    /// timer loop only touches this list, not the dictionaries being enumerated.
    /// </summary>
    static private List<GameTimer> addList = new List<GameTimer>();
    static public List<GameTimer> AddList
    {
        get { return addList; }
    }
    /// <summary>
    /// Filled by Remove and by the update pass. GameTimer.Update checks this list, so a timer
    /// pending removal stops running callbacks, and duplicate entries are harmless because the
    /// removal pass skips ids already gone.
    /// </summary>
    static private List<GameTimer> removeList = new List<GameTimer>();
    static public List<GameTimer> RemoveList
    {
        get { return removeList; }
    }

    /// <summary>
    /// Frame and second callbacks return true to finish the timer; begin and end callbacks return
    /// nothing.
    /// </summary>
    public delegate bool OnFrameDelegate(GameTimer timer);
    public delegate bool OnSecondDelegate(GameTimer timer);
    public delegate void OnBeginDelegate(GameTimer timer);
    public delegate void OnEndDelegate(GameTimer timer);

    /// <summary>
    /// One callback per type per event; registering again for a type replaces the earlier callback.
    /// </summary>
    static public Dictionary<string, OnBeginDelegate> OnBeginDelegateDic = new Dictionary<string, OnBeginDelegate>();
    static public Dictionary<string, OnEndDelegate> OnEndDelegateDic = new Dictionary<string, OnEndDelegate>();
    static public Dictionary<string, OnSecondDelegate> OnSecondDelegateDic = new Dictionary<string, OnSecondDelegate>();
    static public Dictionary<string, OnFrameDelegate> OnFrameDelegateDic = new Dictionary<string, OnFrameDelegate>();

    static private GameTimerManager instance;
    static public GameTimerManager Instance
    {
        get { return instance; }
    }
    /// <summary>
    /// Passed to each GameTimer.Update and used as the wait time in UpdateTimer.
    /// </summary>
    private float updateInterval = 0.1f;

    private GameTimerManager()
    {
    }

    void Awake()
    {
        // instance points at the most recently woken manager. The callback tables are static, so
        // another manager waking would register everything again, replacing each entry.
        instance = this;
        // These registrations run first, so any entry they make for a type also registered below
        // is replaced by the later line.
        WorldFortress.RegisterDelegate();
        WorldCamp.RegisterDelegate();
        WorldUnionCity.RegisterDelegate();
        WorldUnionBaseBuilding.RegisterDelegate();
        
        AddFrameDelegateFunc(GameTimerType.HUDExpedition, ViewHUDLogic.UpdateExpeditionEveryFrame);
        AddFrameDelegateFunc(GameTimerType.ModuleExpedition, ViewWorldObjectLogic.UpdateExpeditionEveryFrame);
        AddFrameDelegateFunc(GameTimerType.AccelerateExpedition, ViewAccelerateExpeditionLogic.UpdateExpeditionEveryFrame);
        AddEndDelegateFunc(GameTimerType.AccelerateExpedition, ViewAccelerateExpeditionLogic.OnExpeditonEnd);
		AddFrameDelegateFunc (GameTimerType.GatheringCollection, ViewWorldDescriptionLogic.UpdateGatheringInfoEveryFrame);
		AddFrameDelegateFunc (GameTimerType.GatheringUnionCollection, ViewUnionSuperMineLogic.UpdateUnionResourceFieldEveryFrame);
		AddFrameDelegateFunc (GameTimerType.GatheringBUFF, ViewWorldDescriptionLogic.UpdateBuffEveryFrame);
		AddFrameDelegateFunc (GameTimerType.GatheringSKILL, ViewWorldDescriptionLogic.UpdateSkillEveryFrame);
		AddFrameDelegateFunc(GameTimerType.ModuleCollection, ViewWorldObjectLogic.UpdateResourceFieldEveryFrame);
		AddFrameDelegateFunc(GameTimerType.ModuleUnionCollection, ViewWorldObjectLogic.UpdateUnionResourceFieldEveryFrame);
        AddFrameDelegateFunc(GameTimerType.HUDCollection, ViewHUDLogic.UpdateCollectionTroopEveryFrame);
        AddFrameDelegateFunc(GameTimerType.HUDCreation, ViewHUDLogic.UpdateCreationTroopEveryFrame);
        AddFrameDelegateFunc(GameTimerType.ConfirmExpedition, ViewConfirmExpeditionLogic.UpdateArrivedTimeEveryFrame);
        AddFrameDelegateFunc(GameTimerType.VipActivation, ViewVipLogic.UpdateVipTime);
        AddFrameDelegateFunc(GameTimerType.AllianceJiJie, ViewAllianceWarLogic.UpdateJiJieEveryFrame);
		AddFrameDelegateFunc(GameTimerType.AllianceJiJie2, ViewAllianceWarDetailLogic.UpdateJiJieEveryFrame);
        AddFrameDelegateFunc(GameTimerType.AllianceJiJie3, ViewAllianceWarLogic.UpdateJiJieEveryFrameDefense);
        AddFrameDelegateFunc(GameTimerType.ModuleMianZhan, ViewWorldObjectLogic.UpdateUnionCity1EveryFrame);
        // ModuleMianZhan and ModuleNPCGiveUp share the same frame callback.
        AddFrameDelegateFunc(GameTimerType.ModuleNPCGiveUp, ViewWorldObjectLogic.UpdateUnionCity1EveryFrame);
        AddFrameDelegateFunc(GameTimerType.ModuleNPCHuiFu, ViewWorldObjectLogic.UpdateUnionCity2EveryFrame);
		AddFrameDelegateFunc(GameTimerType.ModuleNPCTimer, ViewWorldObjectLogic.UpdateUnionCityTimerEveryFrame);
		AddFrameDelegateFunc(GameTimerType.KingdomViewNPCTimer, ViewKingdomLogic.UpdateUnionTimerEveryFrame);
        AddFrameDelegateFunc(GameTimerType.ModuleUnionBuildingHuiFu, ViewWorldObjectLogic.UpdateUnionBuildingEveryFrame);
        AddFrameDelegateFunc(GameTimerType.ModuleCampHuiFu, ViewWorldObjectLogic.UpdateCampEveryFrame);
        AddFrameDelegateFunc(GameTimerType.LevelUpNeedQueue, ViewLevelUpLogic.refreshTime);
        AddEndDelegateFunc(GameTimerType.LevelUpNeedQueue,ViewLevelUpLogic.refreshList);
        AddFrameDelegateFunc(GameTimerType.BuildQueueLeft, ViewHUDHireTipLogic.CountdownFunc);
        AddEndDelegateFunc(GameTimerType.BuildQueueLeft, ViewHUDHireTipLogic.OnEndFunc);
        AddFrameDelegateFunc(GameTimerType.UnionDonation, ViewUnionDonationRankLogic.Countdown);
        AddEndDelegateFunc(GameTimerType.UnionDonation, ViewUnionDonationRankLogic.OnCountdownEnd);
        AddFrameDelegateFunc(GameTimerType.UnionBuildUI, ViewAllianceBuildingLogic.UpdateBuildUI);
        AddEndDelegateFunc(GameTimerType.UnionBuildUI, ViewAllianceBuildingLogic.OnTimerEnd);
        AddFrameDelegateFunc(GameTimerType.AttackMeRadar, ViewRadarLogic.UpdateEveryFrame);
        AddFrameDelegateFunc(GameTimerType.UnionDonationCD, ViewUnionScienceDonationLogic.UpdateEveryFrame);
        AddFrameDelegateFunc(GameTimerType.UnionCD, ViewSearchJoinUnionLogic.UpdateCDEveryFrame);
        AddFrameDelegateFunc(GameTimerType.UnionGiftTimer, ViewUnionGiftLogic.UpdateEveryFrame);
        AddFrameDelegateFunc(GameTimerType.UnionTaskTimer, ViewAllianceTaskLogic.UpdateEveryFrame);
        AddEndDelegateFunc(GameTimerType.UnionTaskTimer, ViewAllianceTaskLogic.OnEnd);
        AddFrameDelegateFunc(GameTimerType.VerificationTimer, ViewCertificationLogic.RefreshTime);
        // This type registers only an end callback, so its timer just counts down, then sets the
        // bubble flag on CityMapManager and refreshes its pick target.
        AddEndDelegateFunc(GameTimerType.FacebookBubble, Time2ShowFacebookBubble);
        AddFrameDelegateFunc(GameTimerType.MonsterCountdown, ViewMonsterLogic.UpdateMonsterCountdown);
        AddEndDelegateFunc(GameTimerType.MonsterCountdown, ViewMonsterLogic.EndMonsterCountdown);
    }

    void Time2ShowFacebookBubble(GameTimer timer)
    {
        CityMapManager.canShowFacebookBubble = true;
        CityMapManager.RefreshSocialCenterPickTarget();       
    }

    public void Start()
    {
    }

    /// <summary>
    /// Waits one frame, then logs and waits updateInterval seconds in an endless loop that stops
    /// only when the coroutine is stopped or its object goes inactive or is destroyed.
    /// </summary>
    IEnumerator UpdateTimer()
    {
        yield return null;
        while (true)
        {
            Framework.ADebug.Log("updateInterval");
            yield return new WaitForSeconds(updateInterval);
        }
    }

    public void Update()
    {
        if (addList.Count > 0)
        {
            for (int i = 0; i < addList.Count;i++)
            {
                GameTimer newTimer = addList[i];
                string timerType = newTimer.timerType;
                Dictionary<string, GameTimer> dicByType = null;
                if (timerDicByType.ContainsKey(timerType))
                {
                    dicByType = timerDicByType[timerType];
                }
                else
                {
                    dicByType = new Dictionary<string, GameTimer>();
                    timerDicByType.Add(timerType, dicByType);
                }
                string databaseId = newTimer.databaseId;
                if (!dicByType.ContainsKey(databaseId))
                {
                    // A new id fires OnBegin before insertion. A repeated id keeps the existing
                    // timer and refreshes it from the queued timer's BuildingTimer, so the queued
                    // object is dropped and its OnBegin never fires.
                    newTimer.OnBegin();
                    dicByType.Add(databaseId, newTimer);
                }
                else
                {
                    dicByType[databaseId].RefreshTimer(newTimer.innerTimer);
                }
            }
            if (addList.Count > 1000)
            {
                Framework.ADebug.Log("addList.Count > 1000!");
            }
            // The loop rereads Count, so timers added by OnBegin callbacks are merged in this same
            // pass before the list is cleared.
            addList.Clear();
        }
        foreach(var dic in timerDicByType)
        {
            Dictionary<string, GameTimer> dicByType = dic.Value;
            foreach (var objDic in dicByType)
            {
                string dicByDatabaseId = objDic.Key;
                GameTimer timer = objDic.Value;
                // Finished timers are only collected here, because removing from dicByType inside
                // this foreach would break the enumeration. Timers merged above are already
                // advanced in this frame.
                if (timer.Update(updateInterval))
                {
                    removeList.Add(timer);
                }
            }
        }
        if (removeList.Count > 0)
        {
            // Count is reread, so removals queued by end callbacks during this loop are handled in
            // the same pass.
            for (int i = 0; i < removeList.Count;i++)
            {
                GameTimer oldTimer = removeList[i];
                string timerType = oldTimer.timerType;
                Dictionary<string, GameTimer> dicByType = null;
                if (!timerDicByType.ContainsKey(timerType))
                {
                    continue;
                }
                dicByType = timerDicByType[timerType];
                string databaseId = oldTimer.databaseId;
                // Skips ids that were already removed, such as a timer listed twice.
                if (!dicByType.ContainsKey(databaseId))
                {
                    continue;
                }
                // For a timer that already ended inside its own Update, OnEnd returns at once. For
                // one queued by Remove, the end callback fires here.
                oldTimer.OnEnd();
                dicByType.Remove(databaseId);
            }
            removeList.Clear();
        }
    }

    /// <summary>
    /// A userType other than None wins. With None, the type comes from buildingTimer.type, where
    /// "QUEUE" maps to BuildQueue and anything else stays None. The returned timer is not live
    /// until the next Update and is dropped there if its id already exists for that type.
    /// </summary>
    static public GameTimer Add(string dataId, BuildingTimer buildingTimer, string userType, object param = null)
    {
        string finalType = GameTimerType.None;
        if (userType != GameTimerType.None)
        {
            finalType = userType;
        }
        else
        {
            finalType = GetTimeType(buildingTimer.type);
        }
        GameTimer timer = new GameTimer(finalType, dataId, buildingTimer, param);
        addList.Add(timer);
        return timer;
    }

    /// <summary>
    /// Does nothing when the type or id is unknown, and that includes a timer still waiting in
    /// addList.
    /// </summary>
    static public void Remove(string tType, string dataId)
    {
        if (timerDicByType.ContainsKey(tType))
        {
            var dic = timerDicByType[tType];
            if (dic.ContainsKey(dataId))
            {
                removeList.Add(dic[dataId]);
            }
        }
    }

    protected static string GetTimeType(string tstr)
    {
        switch (tstr)
        {
            case "QUEUE":
                return GameTimerType.BuildQueue;
        }
        return GameTimerType.None;
    }

    /// <summary>
    /// A null callback is ignored and leaves any existing registration in place; otherwise the
    /// callback is added or replaces the current one.
    /// </summary>
    public static void AddFrameDelegateFunc(string tType, OnFrameDelegate onFrameFunc)
    {
        if (onFrameFunc != null)
        {
            if (OnFrameDelegateDic.ContainsKey(tType))
            {
                OnFrameDelegateDic[tType] = onFrameFunc;
            }
            else
            {
                OnFrameDelegateDic.Add(tType, onFrameFunc);
            }
        }
    }

    /// <summary>
    /// Follows the same null-ignoring, replace-or-add rule as AddFrameDelegateFunc.
    /// </summary>
    public static void AddSecondDelegateFunc(string tType, OnSecondDelegate onSecondFunc)
    {
        if (onSecondFunc != null)
        {
            if (OnSecondDelegateDic.ContainsKey(tType))
            {
                OnSecondDelegateDic[tType] = onSecondFunc;
            }
            else
            {
                OnSecondDelegateDic.Add(tType, onSecondFunc);
            }
        }
    }

    public static void AddBeginDelegateFunc(string tType, OnBeginDelegate onBeginFunc)
    {
        if (onBeginFunc != null)
        {
            if (OnBeginDelegateDic.ContainsKey(tType))
            {
                OnBeginDelegateDic[tType] = onBeginFunc;
            }
            else
            {
                OnBeginDelegateDic.Add(tType, onBeginFunc);
            }
        }
    }

    public static void AddEndDelegateFunc(string tType, OnEndDelegate onEndFunc)
    {
        if (onEndFunc != null)
        {
            if (OnEndDelegateDic.ContainsKey(tType))
            {
                OnEndDelegateDic[tType] = onEndFunc;
            }
            else
            {
                OnEndDelegateDic.Add(tType, onEndFunc);
            }
        }
    }

}
