/*
 * Runs the scripted tutorial (guide) layer through a lazily created singleton component. It loads
 * a Guide record, and Update steps that record through a task state machine by executing its
 * expression strings. Individual flows then run as coroutines. Each flow alternates between
 * opening narrator dialogs, highlighting a target button or toggle with a mask, arrow and circling
 * spark, and waiting with WaitUntil on a guide-step value that the target's one-shot click
 * callback sets. guideStep and beforeHangupStep are the shared state: SetGuideStep,
 * HangupGuideStep and WaitPlayerInput write them, and IsGuideStepWaitPlayerInput reads both, so a
 * wait still passes after its step has been parked. BreakTaskGuide and ClearTaskStep tear a flow
 * down by stopping every coroutine on the component, destroying indicators and restoring input.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Framework;
using UnityEngine.UI;
using System;
using DG.Tweening;

public partial class TaskGuide : MonoBehaviour
{
   private const int landLevelMinus1 = -1;
   private const int landLevel999999999 = 999999999;
    /// <summary>
    /// Backing field for the lazy singleton. EncircleSpark reads this field directly rather than
    /// the property, so Instance must already have been created before a spark is drawn.
    /// </summary>
    private static TaskGuide instance;
    public static TaskGuide Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed component as null, so a new
            // GameObject named TaskGuide is created on first access and again after the old one
            // has been destroyed.
            if (instance == null)
            {
                instance = new GameObject("TaskGuide").AddComponent<TaskGuide>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Handle of the most recently started flow coroutine. GuideBuilding, GuideDialog and
    /// GuideAccBuilding each overwrite it; teardown uses StopAllCoroutines, which stops flows
    /// whatever this holds.
    /// </summary>
    private Coroutine stepStateMachine;
    /// <summary>
    /// Current highlight spark, created by SetHighLightSpark in ClickButton or ClickToggle and
    /// destroyed by ClearSpark.
    /// </summary>
    private GameObject sparkGo;

    /// <summary>
    /// Step saved when the flow is parked or waits for player input; none means nothing is saved.
    /// IsGuideStepWaitPlayerInput also accepts this value, and SetGuideStep resets it.
    /// </summary>
    private GuideStep beforeHangupStep = GuideStep.none;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {

    }

    /// <summary>
    /// 清理Task
    /// </summary>
    public void ClearTaskStep()
    {
        // Stops every coroutine started on this component, so any flow still sitting in a
        // WaitUntil is abandoned. It then removes the mask, arrow and spark, marks the guide step
        // stop (which also clears beforeHangupStep), shows the HUD task arrow and re-enables UI
        // and gesture input. SetTaskStep runs this whenever it enters going or rewarded.
        StopAllCoroutines();
        ClearGuideIndicator();
        SetGuideStep(GuideStep.stop);
        ViewHUDLogic.SetTaskArrowActive(true);
        SetPlayerInput(true);
    }

    /// <summary>
    /// 奖励未领取状态
    /// </summary>
    public void SetTaskStepRewarded()
    {
        // Advances only from rewarWaiting, the state BreakTaskGuide leaves behind. In any other
        // task step the call does nothing, so a reward that arrives while a guide is still
        // preparing or going is ignored.
        if (taskStep == TaskStep.rewarWaiting)
        {
            SetTaskStep(TaskStep.rewarded);
        }
    }

    void SetTaskStep(TaskStep step)
    {
        // Entering going or rewarded first tears down the previous flow through ClearTaskStep, so
        // the expressions Update runs next start with no leftover coroutine or highlight. prepare,
        // hangup, rewarWaiting and allDone are stored without any teardown.
        if (step == TaskStep.going || step == TaskStep.rewarded)
        {
            ClearTaskStep();
        }
        this.taskStep = step;
    }

    protected void Update()
    {
        // Nothing happens until TaskGuideStart has assigned a Guide record.
        if (activeGuide == null)
        {
            return;
        }

        // The task advances at most one state per frame. Example: a guide with an empty trigger
        // goes prepare to going on frame 1, then executes its module expressions and parks in
        // hangup on frame 2.
        switch (taskStep)
        {
            case TaskStep.prepare:
                // A trigger expression is executed once and the task parks in hangup until code
                // outside Update changes taskStep. An empty or null trigger moves straight to
                // going.
                if (!string.IsNullOrEmpty(activeGuide.guideTrigger))
                {
                    ProtoExpression.ExecuteExpression(activeGuide.guideTrigger);
                    SetTaskStep(TaskStep.hangup);
                }
                else
                {
                    SetTaskStep(TaskStep.going);
                }
                break;
            case TaskStep.going:
                // All module expressions run in order within the same frame. Setting hangup inside
                // the loop does not interrupt the foreach; it only stops this case from running
                // again on the next frame.
                foreach (string item in activeGuide.moduleID)
                {
                    ProtoExpression.ExecuteExpression(item);
                    SetTaskStep(TaskStep.hangup);
                }
                break;
            case TaskStep.rewarded:
                // After a reward, a skip condition is executed and the task parks again. Without
                // one the task becomes allDone, which no case handles, so Update then idles.
                if (!string.IsNullOrEmpty(activeGuide.skipCondition))
                {
                    ProtoExpression.ExecuteExpression(activeGuide.skipCondition);
                    SetTaskStep(TaskStep.hangup);
                }
                else
                {
                    SetTaskStep(TaskStep.allDone);
                }
                break;
            // hangup is a parking state that Update leaves alone. Only calls such as
            // ActiveGuideStart (prepare), BreakTaskGuide (rewarWaiting) or SetTaskStepRewarded
            // move the task on.
            case TaskStep.hangup:
                break;
        }
    }
	
	/// <summary>
	/// 根据任务编号开始相关引导
	/// </summary>
	/// <param name="guideId">任务编号</param>
    public void TaskGuideStart(string guideId)
    {
        // A null lookup result leaves the current guide and all step state untouched.
        var assetData = ADataAtlasManager.GetDataWithTypeById<Guide>(guideId);
        if (assetData != null)
        {
            activeGuide = assetData;
            ActiveGuideStart();
        }
    }

    /// <summary>
    /// 开始执行引导
    /// </summary>
    public void ActiveGuideStart()
    {
		// One specific guide id also sends a tracking event through AdjustManager before the
		// normal record is sent.
		if (activeGuide.id == "FTUE_PHASE_0111")
		{

			AdjustManager.TrackEvent("ADJUST_EVENT_TOKEN");
		}

        // Every start reports a reach_guide_point record carrying the guide id.
        ZaldeVexTools.SendEventRecord(ZaldeVexTools.EventRecordType.reach_guide_point, activeGuide.id);

        try
        {
            // Stopping running coroutines first keeps a flow from the previous guide from racing
            // the new one. guideStep is assigned directly, not through SetGuideStep, so
            // beforeHangupStep keeps its old value. Indicators are not cleared here because
            // prepare does no teardown.
            StopAllCoroutines();
            guideStep = GuideStep.prepare;
            SetTaskStep(TaskStep.prepare);
        }
        catch (Exception e)
        {
            // On failure the logged module index is always 0, and all guide dialogs are closed.
            // Task and guide steps may already have been changed when the exception is caught.
            ADebug.LogError("Guide error guidId = {0}, moduleIndex = {1}, reason = {2}",
                activeGuide.id, 0, e.Message);
            GuideCloseAllDialogs();
        }
    }

    /// <summary>
    /// 强行结束Task
    /// </summary>
    public void StopTaskGuide()
    {
        // Breaks the guide and then also closes every dialog outside the HUD and overlay set.
        BreakTaskGuide();
        GuideCloseAllDialogs();
    }

    public void ClearPreTaskGuide()
    {
        // Same teardown as BreakTaskGuide but leaves dialogs open. GuideAccBuilding closes dialogs
        // itself before calling this.
        BreakTaskGuide();
    }

    /// <summary>
    /// 中断Task
    /// </summary>
    public void BreakTaskGuide()
    {
        // Same teardown as ClearTaskStep, except the task step is set to rewarWaiting without a
        // second teardown, so a later SetTaskStepRewarded can continue. ClickButton and
        // ClickToggle also call this when their target prefab is not found. Because
        // StopAllCoroutines includes any flow coroutine that reached this call, that flow is not
        // resumed after its next yield.
        StopAllCoroutines();
        ClearGuideIndicator();
        SetGuideStep(GuideStep.stop);
        SetTaskStep(TaskStep.rewarWaiting);
        ViewHUDLogic.SetTaskArrowActive(true);
        SetPlayerInput(true);
    }

    /// <summary>
    /// 执行当前引导完成， 有可能执行还没完成
    /// </summary>
    public void ActiveGuideComplete()
    {
        // Flows call this partway through and then keep pointing at buttons, so the completion it
        // reports does not end the running coroutine.
        CompleteActiveGuide();
    }

    void SetGuideStep(GuideStep step)
    {
        // Clearing beforeHangupStep below keeps a stale parked step from satisfying a later wait.
        // Example: after parking at acc03, SetGuideStep(acc04) makes
        // IsGuideStepWaitPlayerInput(acc03) false again.
        guideStep = step;

        beforeHangupStep = GuideStep.none;
    }

    void HangupGuideStep()
    {
        // Parks the flow while remembering the current step, so waits on that step and waits on
        // hangup both pass. Example: acc03 is parked, so guideStep is hangup and beforeHangupStep
        // is acc03, and both checks are true until the next SetGuideStep.
        beforeHangupStep = guideStep;
        guideStep = GuideStep.hangup;
    }

    void HangupGuideStepUnexpect()
    {
        // Unlike HangupGuideStep, this leaves beforeHangupStep unchanged and turns input back on.
        // GuideBuildingCoroutine uses it when a build-queue slot is free.
        SetPlayerInput(true);
        guideStep = GuideStep.hangupUnexpect;
    }

    void WaitPlayerInput()
    {
        // Saves the step, enables both input sources and switches to playerInput.
        // GuideDialogCoroutine turns gestures off again right after, so only UI clicks reach the
        // narrator dialog.
        beforeHangupStep = guideStep;
        SetPlayerInput(true);
        guideStep = GuideStep.playerInput;
    }

    public bool IsGuideStepWaitPlayerInput(GuideStep step)
    {
        // Used as the condition of nearly every WaitUntil in the flows: the step counts as reached
        // whether it is current or was saved by HangupGuideStep or WaitPlayerInput.
        return guideStep == step || beforeHangupStep == step;
    }

    public bool IsCurrentDialogOpend()
    {
        // True once the current dialog is no longer in its opening phase. Flows wait on this after
        // a dialog opens and before pointing at its buttons.
        var current = AUIManager.GetCurrentDialog();
        return !current.isOpenning;
    }
	
    public bool IsCurrentDialogValid(string dialogName)
    {
        var current = AUIManager.GetCurrentDialog();
        // Three overlay dialogs (spinner, no-network tip, yes/no tip) count as valid for any
        // requested name. Example: IsCurrentDialogValid("buyQueue") is true while the spinner is
        // on top, and a request for generalTips_yesORno passes whenever any of the three is
        // current.
        if (current.dialogName == "SpinnerSun" || current.dialogName == "generalTips_NoNetwork" || current.dialogName == "generalTips_yesORno")
        {
            return true;
        }
        else
        {
            return current.dialogName == dialogName;
        }
    }

    public bool IsDialogsValid(params string[] dialogNames)
    {
        // The caller's names are joined with HUD and three overlays. Called with no arguments, it
        // checks that nothing beyond this base set is open. generalTips_yesORno is not part of
        // this base set.
        var dialogNameList = new List<string>();
        for (int i = 0; i < dialogNames.Length; i++)
        {
            dialogNameList.Add(dialogNames[i]);
        }
        dialogNameList.Add("HUD");
        dialogNameList.Add("SpinnerSun");
        dialogNameList.Add("noticeScrollBar");
        dialogNameList.Add("generalTips_NoNetwork");
        return IsDialogsValid(dialogNameList);
    }

    public bool IsDialogsValid(List<string> dialogNames)
    {
        // Every open dialog key must appear in the list; listed names that are not open do not
        // matter. When no dialogs are open at all, the result is true.
        foreach (var item in AUIManager.openedDialogs)
        {
            if (!dialogNames.Contains(item.Key))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 关闭Task引导用的弹出框
    /// </summary>
    public void GuideCloseAllDialogs()
    {
        // The five names passed are the HUD and the overlay dialogs that IsCurrentDialogValid and
        // IsDialogsValid also tolerate. GuideDialog calls this before every narrator dialog it
        // shows.
        AUIManager.CloseAllDialogs("HUD",
                                    "SpinnerSun",
                                    "noticeScrollBar",
                                    "generalTips_NoNetwork",
                                    "generalTips_yesORno"
                                    );
    }

	/// <summary>
	/// 取消操作提示的箭头
	/// </summary>
	public void ClearArrow()
	{
        // Does nothing when no arrow exists. Nulling the field afterwards keeps a repeated call
        // from destroying the object twice.
        if (arrowGo != null)
        {
            Destroy(arrowGo);
            arrowGo = null;
        }
    }

    public void ClearGuideMask()
    {
        if (guideMask != null)
        {
            // Destroys the mask's whole GameObject, not only the GuideMask component.
            GameObject.Destroy(guideMask.gameObject);
            guideMask = null;
        }
    }

    public void ClearSpark()
    {
        if (sparkGo != null)
        {
            Destroy(sparkGo);
            sparkGo = null;
        }
    }

    public void ClearGuideIndicator()
    {
        // Removes all three highlight pieces. ClickButton and ClickToggle recreate each of them
        // around the next target.
        ClearArrow();
        ClearGuideMask();
        ClearSpark();
    }

	/// <summary>
	/// 设置用户可接受消息
	/// </summary>
    /// <param name="flag">set it false will stop FingerGestures handle input use it stop all input</param>
	public void SetPlayerInput(bool flag)
	{
		// Deactivating the EventSystem's GameObject stops all uGUI clicks, and deactivating the
		// FingerGestures object stops gesture input, so false freezes every form of player
		// interaction and true restores both. Both AUIManager.instance and FingerGestures.Instance
		// must exist.
		AUIManager.instance.eventSystem.gameObject.SetActive(flag);
		FingerGestures.Instance.gameObject.SetActive(flag);
	}

    /// <summary>
    /// 引导玩家建造指定的建筑
    /// </summary>
    public void GuideBuilding(string buildingId)
    {
        // Can be re-entered: the destroy-building confirm below appends GuideBuilding for the same
        // building, which closes dialogs and starts a fresh coroutine.
        GuideCloseAllDialogs();
        SetGuideStep(GuideStep.branch01);
        stepStateMachine = StartCoroutine(GuideBuildingCoroutine(buildingId));
    }

    IEnumerator GuideBuildingCoroutine(string buildingID)
    {
        // Top-level outcomes: a building not yet in the build queue gets the queue walkthrough; a
        // research center that is already queued while guide 1102 is not in state 1 goes to the
        // speed-up guide; anything else simply completes.
        if (!IsBuildingBuilding(buildingID))
        {
            if (IsBuildingQueueFree())//队列有空
            {
                // With a free queue slot the step is parked as hangupUnexpect with input restored,
                // and control falls through to the destroy-building and follow-up checks below.
                HangupGuideStepUnexpect();
            }
            else
            {
                // The queue is full. With owned land below the maximum (for example 1 of 2), the
                // player is walked through buying a queue; at the maximum (2 of 2) the queue-full
                // dialog is shown and the speed-up guide takes over.
                if (ANetModulesDataAtlas.ownedLandCount < ANetModulesDataAtlas.maxOwnedLandCount)
                {
                    SetGuideStep(GuideStep.buyBuildingQueue01);
                    ActiveGuideComplete();//引导完成，对话框描述队列已满
                    // Each step follows the same pattern: ClickButton installs a one-shot listener
                    // whose callback sets the next step, and the following WaitUntil polls every
                    // frame until that step is current or parked.
                    ClickButton("HUD(Clone)", "building_queue", (int)ZaldeVexConst.ArrowDirection.Down, 60, () => { SetGuideStep(GuideStep.buyBuildingQueue02); });
                    yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.buyBuildingQueue02));
                    // Because overlays are tolerated, this wait also passes while the spinner or a
                    // tip dialog covers buyQueue.
                    yield return new WaitUntil(() => IsCurrentDialogValid("buyQueue"));
                    GuideDialog("guide_dialog", "1505", "1511");//Dialog:对话框，描述购买队列
                    yield return new WaitUntil(() => IsCurrentDialogOpend());
                    // A toggle listener fires on any value change, so switching the toggle off
                    // also advances to buyBuildingQueue04.
                    ClickToggle("buyQueue(Clone)", "yellow_toggle2", (int)ZaldeVexConst.ArrowDirection.Right, 120, () => { SetGuideStep(GuideStep.buyBuildingQueue04); });

                    yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.buyBuildingQueue04));
                    ClickButton("buyQueue(Clone)", "Bg_blue_btn", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => SetGuideStep(GuideStep.buyBuildingQueue05));

                    yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.buyBuildingQueue05));
                    yield return new WaitUntil(() => IsCurrentDialogValid("generalTips_yesORno"));
                    GuideDialog("guide_dialog", "1515", "1518", "IE_PigAvatar_32");//Dialog:对话框，询问是否購買（是/否）

                    yield return new WaitUntil(() => IsCurrentDialogOpend());
                    ClickButton("generalTips_yesORno(Clone)", "confirm_ok", (int)ZaldeVexConst.ArrowDirection.Up, 60, () =>
                    {
                        SetGuideStep(GuideStep.freeNewbieProtection);
                    });

                    yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.freeNewbieProtection));
                    // This target is yesORno(Clone), a different prefab from
                    // generalTips_yesORno(Clone) used in the step before.
                    ClickButton("yesORno(Clone)", "Btn_use", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => SetGuideStep(GuideStep.freeNewbieProtectionConfirm));

                    yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.freeNewbieProtectionConfirm));
                    yield return new WaitUntil(() => IsCurrentDialogValid("generalTips_yesORno"));
                    GuideDialog("guide_dialog", "1523", "1521");
                    yield return new WaitUntil(() => IsCurrentDialogOpend());
                    ClickButton("generalTips_yesORno(Clone)", "confirm_ok", (int)ZaldeVexConst.ArrowDirection.Up, 90, () => SetGuideStep(GuideStep.buyBuildingQueue06));

                    yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.buyBuildingQueue06));
                    yield return new WaitUntil(() => IsCurrentDialogValid("buyQueue"));
                    ClickButton("buyQueue(Clone)", "btn_close", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => SetGuideStep(GuideStep.step01));
                    yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.step01));
                    // Waits until only the HUD and the base overlays remain open before the flow
                    // parks.
                    yield return new WaitUntil(() => IsDialogsValid());

                    HangupGuideStep();
                }
                else
                {
                    // Land is at its maximum, so the queue-full dialog is shown and the flow hands
                    // over to GuideAccBuilding with button index 1.
                    GuideDialog("guide_dialog", "1505", "1506", "IE_PigAvatar_32");//Dialog:对话框，描述队列已满
                    SetGuideStep(GuideStep.queueInsufficient01);
                    ActiveGuideComplete();//引导完成，对话框描述队列已满
                    GuideAccBuilding(buildingID, 1);
                }

            }

            // Both queue outcomes reach this point. For the destroy building or the labor union,
            // an extra narrator dialog shows the Stringcontent entry keyed by the destroy
            // building's id.
            var destroyBuildingID = ZaldeVexTools.GetDestroyBuilding();
            if (buildingID == destroyBuildingID || buildingID == Building.laborUnion)
            {
                var data = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(destroyBuildingID);
                GuideDialog("guide_dialog", "1613", data.content, "IE_PigAvatar_32");//派猪去拆建筑
            }

            // fun2 is declared before it is assigned so the lambda can clear its own variable.
            // Clearing it only affects later reads of fun2, not a delegate already handed to
            // ClickButton. When invoked, it parks the step and points at the yes/no confirm
            // button, whose click sets step01.
            var fun2 = default(Action);
            fun2 = () =>
            {
                HangupGuideStep();
                ClickButton("generalTips_yesORno(Clone)", "confirm_ok", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => SetGuideStep(GuideStep.step01));
                fun2 = null;
            };
            //询问是否购买新队列
            if (ADataAtlasManager.GetDataWithTypeById<Guide>("1101").state == 1)
            {
                //补偿引导机制新增方法

                GuideDialog("guide_dialog", "1513", "1508");
                // Runs when guide record 1101 has state 1. After the narrator dialog opens, its
                // close button parks the step and starts the speed-up guide, and the wait on
                // hangup passes on the parked state.
                yield return new WaitUntil(() => IsCurrentDialogOpend());
                ClickButton("guide_dialog(Clone)", "btn_close", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => { HangupGuideStep(); GuideAccBuilding(buildingID); });
                yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.hangup));
            }
            else if (buildingID == ZaldeVexTools.GetDestroyBuilding())
            {
                // Only for the destroy building. A research center that is currently researching
                // selects different dialog text. Both paths append GuideBuilding(buildingID) to
                // fun2, so confirming restarts this guide for the same building.
                if (IsResearchingTech(Framework.Singleton<AHostDataBuffer>.Instance.GetResearchCenterBuildingInfo()))
                {
                    GuideDialog("generalTips_yesORno", "20000123", "20000127");
                    fun2 += () => GuideBuilding(buildingID);

                }
                else
                {
                    fun2 += () => GuideBuilding(buildingID);
                    GuideDialog("generalTips_yesORno", "", "20000059");
                }
                yield return new WaitUntil(() => IsCurrentDialogValid("generalTips_yesORno"));
                yield return new WaitUntil(() => IsCurrentDialogOpend());

                // ClickButton receives the combined delegate. On click it parks the step, points
                // at confirm_ok again (that second click sets step01) and then calls
                // GuideBuilding.
                ClickButton("generalTips_yesORno(Clone)", "confirm_ok", (int)ZaldeVexConst.ArrowDirection.Up, 60, fun2);
                yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.step01));
            }
            else if (buildingID == Building.workShop)
            {
                // The workshop gets no further pointing: the step returns to branch01 and the
                // guide is reported complete.
                SetGuideStep(GuideStep.branch01);
                ActiveGuideComplete();
            }
            else//引导完成，还不是任务进度条的建筑
            {
                // Completion is reported before the step is set to step01.
                ActiveGuideComplete();
                SetGuideStep(GuideStep.step01);
            }
        }
        else if (ADataAtlasManager.GetDataWithTypeById<Guide>("1102").state != 1 && buildingID == Building.researchCenter)
        {
            // The building is already queued. A research center goes to the speed-up guide when
            // guide 1102 is not in state 1.
            GuideAccBuilding(buildingID, 1);
        }
        else
        {
            ActiveGuideComplete();
        }
    }

    bool IsThisBuildingBuilding(long dataBaseId)
    {
        // Scans the current city's build queue, resolving each entry's database id through
        // BuildingDataDic. Entries with no BuildingInfo are skipped, and the match is on the
        // unique database id.
        var cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        foreach (var item in cityInfo.buildQueueList)
        {
            BuildingInfo bi = null;
            if (Framework.Singleton<AHostDataBuffer>.Instance.BuildingDataDic.TryGetValue(item.buildingDataBaseID, out bi))
            {
                if (bi.dataBaseId == dataBaseId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    bool IsBuildingBuilding(string buildingId)
    {
        // Same scan as IsThisBuildingBuilding but matches the building type id, so any queued
        // building of that type counts.
        var cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        foreach (var item in cityInfo.buildQueueList)
        {
            BuildingInfo bi = null;
            if (Framework.Singleton<AHostDataBuffer>.Instance.BuildingDataDic.TryGetValue(item.buildingDataBaseID, out bi))
            {
                if (bi.buildingID == buildingId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    bool IsResearchingTech(BuildingInfo buildingInfo)
    {
        // Reads the building's research component and returns true only while its state equals
        // TechStateType.researching.
        var research = (Research)buildingInfo.componentDic["research"];
        return research.state == (int)TechStateType.researching;
    }

    bool IsBuildingQueueFree()
    {
        bool flag = false;
        CityInfo cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        // A slot is occupied when its buildingDataBaseID is non-zero. The queue is reported full
        // only when every one of one or two slots is occupied. Example: count 2 with slot ids 57
        // and 0 gives true (free); count 1 with slot id 57 gives false. Any other count gives
        // true.
        if ((cityInfo.currentBuildQueueCount == 1 && cityInfo.buildQueueList[0].buildingDataBaseID != 0) ||
            (cityInfo.currentBuildQueueCount == 2 && cityInfo.buildQueueList[0].buildingDataBaseID != 0 && cityInfo.buildQueueList[1].buildingDataBaseID != 0))
        {
            flag = false;
        }
        else
        {
            flag = true;
        }
        return flag;
    }

    bool HasPreBuilding(string buildingID, int level)
    {
        // The level row id is the building id with the level appended, e.g. "farm" and 3 give
        // "farm3".
        var id = buildingID + level;
        var Data = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(id);
        return HasPreBuilding(Data);
    }

    bool HasPreBuilding(BuildingInfo buildingInfo, int level)
    {
        return HasPreBuilding(buildingInfo.buildingID, level);
    }

    bool HasPreBuilding(Buildinglevel buildingLevel)
    {
        // Only the first entry of needBuildingIDList is checked. Its level comes from running
        // ZaldeVexTools.Convert on that row's id and parsing the result as an int, and the search
        // itself is done by ViewBuildingLogic.
        var Data = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(buildingLevel.needBuildingIDList[0]);
        if (ViewBuildingLogic.TrySearchForPreBuilding(Data.buildingID, int.Parse(ZaldeVexTools.Convert(Data.id))))
		{
            return true;
        }
        return false;
    }

    bool CanFreeAcc(string buildingID)
    {
        var buildingInfo = ZaldeVexTools.GetBuildingInfo(buildingID);
        // Free speed-up is offered only while the server reports the building as under
        // construction (ServerState.Building).
        return buildingInfo.serverState == (int)BuildingInfo.ServerState.Building;
    }

    bool CanFreeAcc(BuildingInfo buildingInfo)
    {
        return buildingInfo.serverState == (int)BuildingInfo.ServerState.Building;
    }

    bool CanAllianceHelp(BuildingInfo buildingInfo)
    {
        return false;
    }

    void GuideFindSlotAndBuild(string buildingID, System.Action onStepComplete)
    {
        // With no buildable slot for this building, the guide is reported complete and nothing
        // scrolls or is highlighted.
        var basebuildingslot = ZaldeVexTools.GetBuildableSlotWithBuildingID(buildingID);
        if (basebuildingslot == null)
        {
            ActiveGuideComplete();
            return;
        }
        GameObject slotGameObject = Framework.Singleton<AHostDataBuffer>.Instance.GetSlot(basebuildingslot.id).Btn.gameObject;
        Transform mainRect = null;
        mainRect = slotGameObject.transform;
        int buildingIndex = 0;

        if (mainRect == null)
        {
            ActiveGuideComplete();
            return;
        }

        // The content is moved by minus the slot's world position, which brings the slot to world
        // x=0, y=0. Example: content at (0,0) and slot at (300,-120) give target (-300,120).
        var scrollRect = CityMapManager.myScrollRect.content;
        var target = scrollRect.position;
        target.x -= mainRect.position.x;
        target.y -= mainRect.position.y;
        // Inertia is cancelled so residual scroll velocity does not fight the tween.
        CityMapManager.myScrollRect.StopMovement();
        scrollRect.DOMove(target, 0.618f).SetEase(Ease.OutSine);

        // The callback waits the same 0.618 s as the scroll tween, so the highlight is placed only
        // after the slot has stopped moving. The slot is then highlighted as a hexagon.
        DOTween.Sequence().AppendInterval(0.618f).AppendCallback(() =>
        {
            SetPlayerInput(true);
            ClickButton("cityBuildSlot(Clone)", "btn", (int)ZaldeVexConst.ArrowDirection.Up, 60, onStepComplete, BtnShapeType.hexagon);
        }).Play();
    }

    /// <summary>
    /// 根据预制件和按键指定按钮
    /// </summary>
    /// <param name="prefabName">预制件名称</param>
    /// <param name="buttonKey">按钮Key</param>
	/// <param name="arrowDirection">箭头指向</param>
	/// <param name="offset">箭头到按钮的距离</param>
    public void ClickButton(string prefabName, string buttonKey, int arrowDirection, int offset, Action onStepComplete, BtnShapeType type = BtnShapeType.rect)
    {
        // GameObject.Find matches active objects by exact name only. A missing prefab breaks the
        // whole guide instead of highlighting.
        var go = GameObject.Find(prefabName);
        if (go == null)
        {
            BreakTaskGuide();
            return;
        }
        // Inactive children are searched too. The first DataBind whose key matches wins; if none
        // matches, a deep child search by the same name is used.
        var dataBinds = go.GetComponentsInChildren<DataBind>(true);
        RectTransform rt = null;
        for (int i = 0; i < dataBinds.Length; i++)
        {
            if (dataBinds[i].key == buttonKey)
            {
                rt = dataBinds[i].GetComponent<RectTransform>();
                break;
            }
        }
        if (rt == null)
        {
            Transform child = Framework.ZaldeVexTools.FindDeepChild(go.transform, buttonKey);
            rt = child.GetComponent<RectTransform>();
        }
        var targetType = type;
        // Targets inside modulesDialog are always drawn as hexagons, whatever shape was requested.
        if (prefabName == "modulesDialog(Clone)")
        {
            targetType = BtnShapeType.hexagon;
        }
        ClickButton(rt, arrowDirection, offset, onStepComplete, targetType);
    }

	/// <summary>
	/// 引导玩家指定的按钮
	/// </summary>
	/// <param name="rt">按钮</param>
	/// <param name="arrowDirection">箭头指向</param>
	/// <param name="offset">箭头到按钮的距离</param>
    public void ClickButton(RectTransform rt, int arrowDirection, int offset, System.Action onStepComplete, BtnShapeType btnShapeType = BtnShapeType.rect)
    {
        // Only one mask exists at a time; the previous one is destroyed before the new one is
        // built.
        ClearGuideMask();

        // The mask is centred on the target's world position and sized by its sizeDelta, with an
        // empty callback.
        guideMask = GuideMask.SetRectCenter(new Vector2(rt.position.x, rt.position.y),
				new Vector2(rt.sizeDelta.x, rt.sizeDelta.y), () => { }, false);

        var button = rt.GetComponent<Button>();
        UnityEngine.Events.UnityAction listener = null;
        // listener is declared before it is assigned so it can remove itself. The callback
        // therefore runs on the first click only, and a null onStepComplete is allowed (okfun
        // passes null).
        listener = () =>
	        {
		        button.onClick.RemoveListener(listener);
		        if (onStepComplete != null)
		        {
			        onStepComplete();
		        }
            };
        button.onClick.AddListener(listener);

        //指示箭头
        ClearArrow();
        // The arrow and spark are parented to the mask's event area, so they follow the
        // highlighted region.
        arrowGo = SetArrow(guideMask.eventArea.gameObject, offset, (ZaldeVexConst.ArrowDirection)arrowDirection);
        ClearSpark();
        sparkGo = SetHighLightSpark(guideMask.eventArea.gameObject, "guideSpark", btnShapeType);
    }

	/// <summary>
	/// 根据预制件和按键指定Toggle按钮
	/// </summary>
	/// <param name="prefabName">预制件名称</param>
	/// <param name="buttonKey">按钮Key</param>
	/// <param name="arrowDirection">箭头指向</param>
	/// <param name="offset">箭头到按钮的距离</param>
    public void ClickToggle(string prefabName, string buttonKey, int arrowDirection, int offset, Action onStepComplete, BtnShapeType type = BtnShapeType.rect)
    {
        var go = GameObject.Find(prefabName);
        if (go == null)
        {
            BreakTaskGuide();
            return;
        }
        var dataBinds = go.GetComponentsInChildren<DataBind>(true);
        RectTransform rt = null;
        for (int i = 0; i < dataBinds.Length; i++)
        {
            if (dataBinds[i].key == buttonKey)
            {
                rt = dataBinds[i].GetComponent<RectTransform>();
                break;
            }
        }
        if (rt == null)
        {
            Transform child = Framework.ZaldeVexTools.FindDeepChild(go.transform, buttonKey);
            rt = child.GetComponent<RectTransform>();
        }
        var targetType = type;
        if (prefabName == "modulesDialog(Clone)")
        {
            targetType = BtnShapeType.hexagon;
        }
        ClickToggle(rt, arrowDirection, offset, onStepComplete, targetType);
    }

	/// <summary>
	/// 引导玩家指定的Toggle按钮
	/// </summary>
	/// <param name="rt">按钮</param>
	/// <param name="arrowDirection">箭头指向</param>
	/// <param name="offset">箭头到按钮的距离</param>
    public void ClickToggle(RectTransform rt, int arrowDirection, int offset, System.Action onStepComplete, BtnShapeType btnShapeType = BtnShapeType.rect)
    {
        // Mirrors the Button version: one mask, a one-shot listener, then the arrow and spark on
        // the event area.
        ClearGuideMask();

        guideMask = GuideMask.SetRectCenter(new Vector2(rt.position.x, rt.position.y),
                new Vector2(rt.sizeDelta.x, rt.sizeDelta.y), () => { }, false);

        var toggle = rt.GetComponent<Toggle>();
        UnityEngine.Events.UnityAction<bool> listener = null;
        // The listener receives the new toggle value but ignores it: any change, on or off,
        // completes the step once.
        listener = (bool isOnValueChanged) =>
			{
				toggle.onValueChanged.RemoveListener(listener);
				if (onStepComplete != null)
				{
					onStepComplete();
				}
			};
		toggle.onValueChanged.AddListener(listener);

		//指示箭头
		ClearArrow();
		arrowGo = SetArrow(guideMask.eventArea.gameObject, offset, (ZaldeVexConst.ArrowDirection)arrowDirection);
        ClearSpark();
        sparkGo = SetHighLightSpark(guideMask.eventArea.gameObject, "guideSpark", btnShapeType);
    }

    /// <summary>
    /// 设置箭头
    /// </summary>
    public static GameObject SetArrow(GameObject destination, int offset, ZaldeVexConst.ArrowDirection arrowDirection, string arrowPrefab = "arrow")
    {
        // Arrow prefabs are loaded from the UIView prefab folder by name; the default name is
        // arrow.
        var arrow_pb = AResource.Load<GameObject>("default/Game/Prefabs/UIView/" + arrowPrefab);
        var arrow_go = GameObject.Instantiate(arrow_pb) as GameObject;

        // The CanvasGroup keeps the arrow from catching raycasts, so clicks pass through to the
        // highlighted target.
        var canvasGroup = arrow_go.AddComponent<CanvasGroup>();
        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;

        arrow_go.transform.SetParent(destination.transform);
        // Each direction rotates the arrow and moves it offset units along one axis. Example: Down
        // with offset 60 gives 180 degrees at local (0,-60,0); Right gives 270 degrees at
        // (60,0,0). Any other value keeps the transform it had after parenting.
        switch (arrowDirection)
        {
            case ZaldeVexConst.ArrowDirection.Up:
                arrow_go.transform.localEulerAngles = new Vector3(0, 0, 0);
                arrow_go.transform.localPosition = new Vector3(0, offset, 0);
                break;
            case ZaldeVexConst.ArrowDirection.Right:
                arrow_go.transform.localEulerAngles = new Vector3(0, 0, 270);
                arrow_go.transform.localPosition = new Vector3(offset, 0, 0);
                break;
            case ZaldeVexConst.ArrowDirection.Down:
                arrow_go.transform.localEulerAngles = new Vector3(0, 0, 180);
                arrow_go.transform.localPosition = new Vector3(0, -offset, 0);
                break;
            case ZaldeVexConst.ArrowDirection.Left:
                arrow_go.transform.localEulerAngles = new Vector3(0, 0, 90);
                arrow_go.transform.localPosition = new Vector3(-offset, 0, 0);
                break;
        }

        return arrow_go;
    }

    public static GameObject SetHighLightSpark(GameObject destination, string sparkPrefab = "guideSpark", BtnShapeType btnShapeType = BtnShapeType.rect)
    {
        var destRect = destination.GetComponent<RectTransform>();
        var destSize = destRect.sizeDelta;
        // Spark prefabs come from the Prefabs folder itself, not the UIView subfolder used for
        // arrows.
        var sparkPb = AResource.Load<GameObject>("default/Game/Prefabs/" + sparkPrefab);
        var spark = GameObject.Instantiate(sparkPb) as GameObject;
        // The spark stays hidden until EncircleSpark has placed its children. The zero local
        // transform makes the spark's local space coincide with the target's, so the rect
        // coordinates can be used as-is.
        spark.gameObject.SetActive(false);
        spark.transform.SetParent(destination.transform);
        spark.transform.localPosition = Vector3.zero;
        spark.transform.localEulerAngles = Vector3.zero;
        spark.transform.localScale = Vector3.one;

        EncircleSpark(spark, destRect, btnShapeType);

        return spark;
    }

    /// <summary>
    /// 火花围绕目标rect环绕
    /// </summary>
    /// <param name="spark"></param>
    /// <param name="rect"></param>
    static void EncircleSpark(GameObject spark, RectTransform rect, BtnShapeType btnShapeType = BtnShapeType.rect)
    {
        // The prefab must contain children named "1" and "2"; these are the two moving sparks.
        var sparkOne = spark.transform.FindChild("1");
        var sparkTwo = spark.transform.FindChild("2");
        if (btnShapeType == BtnShapeType.rect)
        {
            // GetLocalCorners returns bottom-left, top-left, top-right, bottom-right. Here corner1
            // is top-left, corner2 top-right, corner3 bottom-left and corner4 bottom-right.
            var corners = new Vector3[4];
            rect.GetLocalCorners(corners);
            var corner1 = corners[1];
            var corner2 = corners[2];
            var corner3 = corners[0];
            var corner4 = corners[3];
            sparkOne.localPosition = corner1;
            sparkTwo.localPosition = corner4;
            spark.SetActive(true);
            // Both paths run clockwise from opposite corners: one starts top-left, the other
            // bottom-right, so they stay half a lap apart.
            var sparkOnePath = new Vector3[] { corner2, corner4, corner3, corner1 };
            var sparkTwoPath = new Vector3[] { corner3, corner1, corner2, corner4 };
            // Linear easing with infinite loops; one lap takes sparkLoopTime, read from the static
            // instance.
            sparkOne.DOLocalPath(sparkOnePath, instance.sparkLoopTime, PathType.Linear, PathMode.Sideways2D).SetEase(Ease.Linear).SetLoops(-1);
            sparkTwo.DOLocalPath(sparkTwoPath, instance.sparkLoopTime, PathType.Linear, PathMode.Sideways2D).SetEase(Ease.Linear).SetLoops(-1);
        }
        else if (btnShapeType == BtnShapeType.hexagon)
        {
            // The hexagon is built from sizeDelta around the centre: with width 200 and height
            // 120, the vertices are (-100,0), (-50,60), (50,60), (100,0), (50,-60) and (-50,-60).
            var size = rect.sizeDelta;
            var x = size.x / 2;
            var x2_4 = size.x / 4;
            var y = size.y / 2;

            var point1 = new Vector3(-x, 0, 0);
            var point2 = new Vector3(-x2_4, y, 0);
            var point3 = new Vector3(x2_4, y, 0);
            var point4 = new Vector3(x, 0, 0);
            var point5 = new Vector3(-x2_4, -y, 0);
            var point6 = new Vector3(x2_4, -y, 0);

            sparkOne.localPosition = point1;
            sparkTwo.localPosition = point4;
            spark.SetActive(true);
            // Both paths go clockwise, one starting at the left vertex and one at the right
            // vertex, half a lap apart.
            var sparkOnePath = new Vector3[] { point2, point3, point4, point6, point5, point1 };
            var sparkTwoPath = new Vector3[] { point6, point5, point1, point2, point3, point4 };
            sparkOne.DOLocalPath(sparkOnePath, instance.sparkLoopTime, PathType.Linear, PathMode.Sideways2D).SetEase(Ease.Linear).SetLoops(-1);
            sparkTwo.DOLocalPath(sparkTwoPath, instance.sparkLoopTime, PathType.Linear, PathMode.Sideways2D).SetEase(Ease.Linear).SetLoops(-1);
        }
    }

    public void GuideDialog(string prefabName, string name, string content, string headIcon = null)
    {
        // Closing dialogs and setting step01 (which also clears beforeHangupStep) prepares the
        // wait at the start of the coroutine.
        GuideCloseAllDialogs();
        SetGuideStep(GuideStep.step01);
        stepStateMachine = StartCoroutine(GuideDialogCoroutine(prefabName, name, content, headIcon));
    }
    IEnumerator GuideDialogCoroutine(string prefabName, string name, string content, string headIcon = null)
    {
        // The one-frame delay lets the calling flow finish its current frame before the dialog
        // logic starts.
        yield return null;
        yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.step01));
        // 关闭新兵保护期倒计时
        if (ADataAtlasManager.GetDataWithTypeById<Guide>("1102").state == 1)
        {

            // time and endTime are compared against the server second count times 1000, i.e. in
            // milliseconds. Example: serverSecond 5000 gives a threshold of 5,000,000, and either
            // value above it shows the protection tip.
            var times = ANetModulesDataAtlas.newbieProtection.time;
            var endTime = ANetModulesDataAtlas.newbieProtection.endTime;
            if ((times > GlobalVariable.serverSecond * 1000 || endTime > GlobalVariable.serverSecond * 1000))
            {
                SetGuideStep(GuideStep.newbieProtectionTips01);

                // Dialogue opens directly, without closing other dialogs or changing the guide
                // step; the step was set just above.
                Dialogue("guide_dialog", "1512", "1525");//Dialog
                yield return new WaitUntil(() => IsCurrentDialogOpend());
                ClickButton("guide_dialog(Clone)", "btn_close", (int)ZaldeVexConst.ArrowDirection.Down, 100, () => SetGuideStep(GuideStep.newbieProtectionTips02));

                yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.newbieProtectionTips02));
                // Restoring step01 lets the following wait pass so the requested dialog still
                // opens.
                SetGuideStep(GuideStep.step01);
            }
        }


        yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.step01));

        try
        {
            // Both inputs are switched on and gestures are then switched off again, leaving only
            // UI clicks active while the narrator dialog is shown.
            WaitPlayerInput();
            FingerGestures.Instance.gameObject.SetActive(false);
            var dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/" + prefabName, null, (dlg) => { });
            // name and content are looked up as Stringcontent ids; when no entry exists, the
            // argument is shown as literal text.
            var nameData = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(name);
            if (nameData != null)
            {
                name = nameData.content;
            }
            var contentData = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(content);
            if (contentData != null)
            {
                content = contentData.content;
            }

            Button btn = null;
            GameObject arrow = null;
            var dataBinds = dialog.GetComponentsInChildren<DataBind>(true);
            for (int i = 0; i < dataBinds.Length; i++)
            {
                var item = dataBinds[i];
                switch (item.key)
                {
                    case "text_name":
                        item.GetComponent<Text>().text = name;
                        break;
                    case "text_talk":
                        item.GetComponent<Text>().text = content;
                        break;
                    case "confirm_close":

                        // The confirm button parks the step when clicked, but its Button component
                        // is left disabled here.
                        btn = item.GetComponent<Button>();
                        if (btn != null)
                        {
                            btn.onClick.AddListener(() => HangupGuideStep());
                            btn.enabled = false;
                        }
                        break;
                    case "image_arrow":


                        arrow = item.gameObject;
                        break;
                }
            }

            // Closing the dialog restores gesture input if FingerGestures still exists, and hides
            // its arrow image.
            dialog.AddClosed((dlg) =>
            {
                if (FingerGestures.Instance != null)
                {
                    FingerGestures.Instance.gameObject.SetActive(true);
                }

                if (arrow != null)
                {
                    arrow.SetActive(false);
                }
            });

            var aSound = dialog.GetComponent<AudioSource>();
            if (aSound != null)
            {
                // Sound is on unless SOUND_OFFON is stored as 0; a missing key counts as on.
                if (PlayerPrefs.GetInt("SOUND_OFFON", 1) == 0)
                {
                    aSound.enabled = false;
                }
                else
                {
                    aSound.enabled = true;
                }
            }
		}
		catch (Exception e)
        {
            // C# does not allow yield return inside a try that has a catch, so the waits sit
            // outside it. On an exception the coroutine ends without completing or stopping the
            // guide.
            ADebug.LogError(e.Message);
            yield break;
        }

        // Passes after HangupGuideStep runs: WaitPlayerInput left guideStep at playerInput, and
        // parking sets it to hangup with playerInput saved.
        yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.hangup));

        // Completion is reported first, then StopTaskGuide stops every coroutine, clears
        // indicators, sets the task to rewarWaiting and closes guide dialogs.
        ActiveGuideComplete();
        StopTaskGuide();
        yield break;
    }

    public void Dialogue(string prefabName, string name, string content, string headIcon = null, Action onStepComplete = null, bool needChoice = false, string choice1BtnText = "", string choice2BtnText = "")
    {
		// Unlike GuideDialog, this opens the dialog immediately, with no coroutine, no step change
		// and no closing of other dialogs.
		var dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/" + prefabName, null, (dlg) => {
		});
		var nameData = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(name);
		if (nameData != null)
		{
			name = nameData.content;
		}
		var contentData = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(content);
		if (contentData != null)
		{
			content = contentData.content;
		}

		Button btn = null;
		GameObject arrow = null;
		var dataBinds = dialog.GetComponentsInChildren<DataBind>(true);
		for (int i = 0; i < dataBinds.Length; i++)
		{
			var item = dataBinds[i];
			switch (item.key)
			{
				case "text_name":
					item.GetComponent<Text>().text = name;
					break;
				case "text_talk":
					item.GetComponent<Text>().text = content;
					break;
				case "confirm_close":
					btn = item.GetComponent<Button>();
					if (btn != null)
					{
						// Closing gestures is tied to onStepComplete being supplied. The Button
						// component is disabled in the same way as in GuideDialogCoroutine.
						btn.onClick.AddListener(() => { if (onStepComplete != null) CloseFingerGestures(); });
						btn.enabled = false;
					}
					break;
				case "image_arrow":
					arrow = item.gameObject;
					break;
			}

            // 有对话选项，根据按钮指定文本
			if (needChoice)
			{
			    // Choice labels are filled in the same pass over DataBinds, for every item whose
			    // key is btn_text_1 or btn_text_2.
			    switch (item.key)
			    {
					case "btn_text_1":
						item.GetComponent<Text>().text = ZaldeVexTools.GetStringContentFormat(choice1BtnText);
						break;
					case "btn_text_2":
						item.GetComponent<Text>().text = ZaldeVexTools.GetStringContentFormat(choice2BtnText);
					break;
					default:
						break;
			    }
			}
		}

		// onStepComplete runs only when FingerGestures.Instance is not null, because it sits
		// inside that check.
		dialog.AddClosed((dlg) => {
			if (FingerGestures.Instance != null)
			{
				FingerGestures.Instance.gameObject.SetActive(true);

				if (onStepComplete != null)
				{
					onStepComplete();
				}
			}

			if (arrow != null)
			{
				arrow.SetActive(false);
			}
		});

		var aSound = dialog.GetComponent<AudioSource>();
		if (aSound != null)
		{
			if (PlayerPrefs.GetInt("SOUND_OFFON", 1) == 0)
			{
				aSound.enabled = false;
			}
			else
			{
				aSound.enabled = true;
			}
		}
	}

	/// <summary>
	/// 引导玩家建造指定的建筑
	/// </summary>
	public void GuideAccBuilding(string buildingId, int accBtnIndex = 1)
    {
        // An unknown building id does nothing at all; no dialogs are closed and no guide is
        // broken.
        var bi = ZaldeVexTools.GetBuildingInfo(buildingId);
        if (bi != null)
        {
            GuideAccBuilding(bi, accBtnIndex);
        }
    }
    /// <summary>
    /// 引导玩家加速
    /// </summary>
    public void GuideAccBuilding(BuildingInfo buildingInfo, int accBtnIndex = 1)
    {
        // Order matters: dialogs are closed, the previous guide is broken (every coroutine
        // stopped, task set to rewarWaiting), and only then is the new coroutine started. A null
        // BuildingInfo still gets the teardown but no coroutine.
        GuideCloseAllDialogs();
        ClearPreTaskGuide();
        SetGuideStep(GuideStep.acc01);
        if (buildingInfo != null)
        {
            stepStateMachine = StartCoroutine(GuideAccBuildingCoroutine(buildingInfo, accBtnIndex));
        }
    }

    IEnumerator GuideAccBuildingCoroutine(BuildingInfo buildingInfo, int accBtnIndex)
    {
        // Branches are checked in priority order: free speed-up, alliance help, then props. If
        // none applies, the coroutine ends at once with the step left at acc01.
        if (CanFreeAcc(buildingInfo))//是否能免费加速
        {
            // The MoveToBuilding callback sets acc02 and points at the city map's scroll view;
            // clicking it sets acc03.
            MoveToBuilding(buildingInfo, () =>//引导移动到指定城市附近
            {
                SetGuideStep(GuideStep.acc02);
                ClickButton("cityMap(Clone)", "Scroll View", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => SetGuideStep(GuideStep.acc03));//引导指向正在建造的建筑
            });

            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.acc03));
            yield return new WaitUntil(() => IsCurrentDialogValid("BuildInfor"));//Dialog

            TaskGuide.Instance.GuideDialog("guide_dialog", "1502", "1505");
            yield return new WaitUntil(() => IsCurrentDialogOpend());
            ClickButton("guide_dialog(Clone)", "btn_close", (int)ZaldeVexConst.ArrowDirection.Left, 60, () => SetGuideStep(GuideStep.acc04));

            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.acc04));
            yield return new WaitUntil(() => IsCurrentDialogValid("buildQueue"));//Dialog
            // Selects the building's row in the HUD visible list by queueIndex and broadcasts
            // OnButtonClick with the building's id string to the selected child.
            var visibleList = AUIManager.GetRootObject<BasePanel>("HUD(Clone)").GetVisibleList();
            visibleList.SelectChild(buildingInfo.queueIndex);
            visibleList.m_VisualChild.BroadcastMessage("OnButtonClick", buildingInfo.id.ToString());
            ActiveGuideComplete();

            // okfun replaces itself on its first call. The first close click runs acc06 and swaps
            // it, then sets acc07. The confirm click later sets acc08 and runs the new version,
            // which sets allDone, reports completion and points at Btn_use with no callback,
            // satisfying the final wait.
            var okfun = default(Action);
            okfun = () =>
            {
                SetGuideStep(GuideStep.acc06);
                okfun = () => { SetGuideStep(GuideStep.allDone); ActiveGuideComplete(); ClickButton("yesORno(Clone)", "Btn_use", (int)ZaldeVexConst.ArrowDirection.Up, 60, null); };
            };
            GuideDialog("guide_dialog", "1521", "1526");
            yield return new WaitUntil(() => IsCurrentDialogOpend());
            ClickButton("guide_dialog(Clone)", "btn_close", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => { SetGuideStep(GuideStep.acc05); });

            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.acc05));
            yield return new WaitUntil(() => IsCurrentDialogValid("yesORno"));//Dialog
            ClickButton("yesORno(Clone)", "Btn_use", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => { SetGuideStep(GuideStep.acc06); }, BtnShapeType.hexagon);

            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.acc06));
            yield return new WaitUntil(() => IsCurrentDialogValid("generalTips_yesORno"));//Dialog
            GuideDialog("guide_dialog", "1528", "1522");
            yield return new WaitUntil(() => IsCurrentDialogOpend());
            ClickButton("guide_dialog(Clone)", "btn_close", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => { okfun(); SetGuideStep(GuideStep.acc07); });

            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.acc07));
            yield return new WaitUntil(() => IsCurrentDialogValid("generalTips_yesORno"));//Dialog
            ClickButton("generalTips_yesORno(Clone)", "confirm_ok", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => { SetGuideStep(GuideStep.acc08); okfun(); });

            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.allDone));

        }
        else if (CanAllianceHelp(buildingInfo))//是否能联盟求助
        {
            MoveToBuilding(buildingInfo, () =>
            {
                SetGuideStep(GuideStep.aid02);
                ClickButton("cityMap(Clone)", "Scroll View", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => SetGuideStep(GuideStep.aid03));//引导指向正在建造的建筑
            });

            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.aid03));
            yield return new WaitUntil(() => IsCurrentDialogValid("BuildInfor"));//Dialog

            GuideDialog("guide_dialog", "1508", "1527", "IE_PigAvatar_1");
            yield return new WaitUntil(() => IsCurrentDialogOpend());
            ClickButton("guide_dialog(Clone)", "btn_close", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => SetGuideStep(GuideStep.aid04));

            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.aid04));
            yield return new WaitUntil(() => IsCurrentDialogValid("buildQueue"));//Dialog

            var visibleList = AUIManager.GetRootObject<BasePanel>("HUD(Clone)").GetVisibleList();
            visibleList.SelectChild(buildingInfo.queueIndex);
            visibleList.m_VisualChild.BroadcastMessage("OnButtonClick", buildingInfo.id.ToString());
            ActiveGuideComplete();

            // The server state is reinterpreted as a log type to build the remaining-time text
            // shown as the dialog content.
            BuildingInfo.ServerState serverState = (BuildingInfo.ServerState)buildingInfo.serverState;
            int remainSeconds = buildingInfo.normalRemainSeconds;
            //预计完成
            GuideDialog("guide_dialog", "1529", ViewBuildingLogic.GetMsgUpgradeNeedTime((BuildingUpdateInfo.LogType)serverState, remainSeconds), headIcon: null);
            yield return new WaitUntil(() => IsCurrentDialogOpend());
            ClickButton("guide_dialog(Clone)", "btn_close", (int)ZaldeVexConst.ArrowDirection.Left, 90, () => { SetGuideStep(GuideStep.aid05); ActiveGuideComplete(); });
        }
        else if (HaveAccProp(buildingInfo) && (buildingInfo.normalRemainSeconds > 60))
        {
            // This branch needs a valid speed-up prop and more than 60 seconds left; 61 qualifies,
            // 60 does not.
            MoveToBuilding(buildingInfo, () =>
            {
                SetGuideStep(GuideStep.speedUpByProp02);
                // 因ClickButton添加了输入判断需要在此处先开启
                SetPlayerInput(true);
                ClickButton("cityMap(Clone)", "Scroll View", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => SetGuideStep(GuideStep.speedUpByProp03));//引导指向正在建造的建筑
            });

            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.speedUpByProp03));
            yield return new WaitUntil(() => IsCurrentDialogValid("BuildInfor"));//Dialog

            GuideDialog("guide_dialog", "1619", "1621");//目前这个建筑进度较慢，我们加速它来节约时间吧。
            yield return new WaitUntil(() => IsCurrentDialogOpend());
            ClickButton("guide_dialog(Clone)", "btn_close", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => SetGuideStep(GuideStep.speedUpByProp04));

            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.speedUpByProp04));
            yield return new WaitUntil(() => IsCurrentDialogValid("buildQueue"));//Dialog
            var visibleList = AUIManager.GetRootObject<BasePanel>("HUD(Clone)").GetVisibleList();
            visibleList.SelectChild(buildingInfo.queueIndex);
            visibleList.m_VisualChild.BroadcastMessage("OnButtonClick", buildingInfo.id.ToString());
            ActiveGuideComplete();

            GuideDialog("guide_dialog", "1620", "1538");
            yield return new WaitUntil(() => IsCurrentDialogValid("guide_dialog"));
            yield return new WaitUntil(() => IsCurrentDialogOpend());
            ClickButton("guide_dialog(Clone)", "btn_close", (int)ZaldeVexConst.ArrowDirection.Down, 60, () => SetGuideStep(GuideStep.speedUpByProp05));
            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.speedUpByProp05));
            yield return new WaitUntil(() => IsCurrentDialogValid("buildQueue"));//Dialog

            yield return new WaitUntil(() => IsCurrentDialogOpend());

            ClickButton("buildQueue(Clone)", "Btn_speedUp", (int)ZaldeVexConst.ArrowDirection.Up, 120, () =>
            {
                SetGuideStep(GuideStep.speedUpByProp06);
            });
            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.speedUpByProp06));
            yield return new WaitUntil(() => IsCurrentDialogValid("buildingSpeedUp"));
            yield return new WaitUntil(() => IsCurrentDialogOpend());

            // The prop item is found by its full hierarchy path inside the speed-up dialog, and
            // its key selects the jump button below.
            var btn = GameObject.Find("buildingSpeedUp(Clone)/SViewPropType03/viewport/content/propMerlin(Clone)").GetComponent<UseItemComponent>();
            // The target prefab name comes from the adapter's list prop id, and the button key is
            // the item's key followed by /Btn_Jump.
            ClickButton(ViewAccelerateWithPropsAdapter.listPropId + "(Clone)", btn.m_key + "/Btn_Jump", (int)ZaldeVexConst.ArrowDirection.Right, 90, () =>
            {
                SetGuideStep(GuideStep.speedUpByProp07);
                // Both prop ids are logged at error level when the jump button is clicked.
                ADebug.LogError(btn.m_SkillPropId);
                ADebug.LogError(btn.m_merlinPropId);
            });
            yield return new WaitUntil(() => IsGuideStepWaitPlayerInput(GuideStep.speedUpByProp07));

            yield return new WaitUntil(() => IsCurrentDialogValid("useItem"));
            yield return new WaitUntil(() => IsCurrentDialogOpend());
            // The use dialog's accelerate button sets allDone, and the coroutine ends right after
            // installing it.
            ClickButton("yes_or_no(Clone)", "accelBtn", (int)ZaldeVexConst.ArrowDirection.Up, 60, () => SetGuideStep(GuideStep.allDone));

        }

    }

    bool HaveAccProp(BuildingInfo buildingInfo)
    {
        // The building argument is ignored; the result only says whether the adapter holds any
        // valid speed-up props.
        return ViewAccelerateWithPropsAdapter.IsContainValidAccProps();
    }

    public void MoveToBuilding(string buildingID, System.Action onStepComplete)
    {
        BuildingInfo buildingInfo = null;
        // Linear scan of all building data. The first BuildingInfo with the type id wins, and with
        // no match null is passed on.
        foreach (var item in Framework.Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Values)
        {
            if (item.buildingID == buildingID)
            {
                buildingInfo = item;
                break;
            }
        }

        MoveToBuilding(buildingInfo, onStepComplete);
    }
}
