/*
 * Runs the task-guide steps for many game features. Each Guide* entry method follows the same
 * order: close all dialogs, set a starting GuideStep, then start a coroutine and store it in
 * stepStateMachine. That coroutine checks guideStep once per frame and calls ResetPanel after
 * something else sets the step back to none. Smaller step helpers do the visible work and report
 * through an onStepComplete callback: they pan the city camera, or put a mask, arrow and highlight
 * over a building or its bubble with a click listener that runs only once. When a target cannot be
 * found, the guide ends through BreakTaskGuide, and a world-map helper picks the nearest matching
 * tile by Manhattan distance and moves the camera to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Framework;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public partial class TaskGuide : MonoBehaviour
{
    /// <summary>
    /// 镜头移动到建筑的位置
    /// </summary>
    public void MoveToBuilding(BuildingInfo buildingInfo, Action onStepComplete)
    {
        // Stores the building and its slot button object in shared static fields before the camera
        // starts moving, so both are set even if the move callback never fires.
        ANetModulesDataAtlas.currentBuilding = buildingInfo;
        CityMapManager.currentSlotGameObject = Singleton<AHostDataBuffer>.Instance.GetSlot(buildingInfo.slotId).Btn.gameObject;
        // Stopping any scroll that is still moving first means the inertial velocity cannot fight
        // or overshoot the guided move to the centre.
        CityMapManager.myScrollRect.StopMovement();
        // The next step waits for GuideMoveToCenter's completion callback; a null onStepComplete
        // is allowed and simply skipped.
        CityMapManager.myScrollRect.GuideMoveToCenter(Singleton<AHostDataBuffer>.Instance.GetBuilding(buildingInfo.dataBaseId).gameObject, ViewHUDLogic.Instance.uiNode.center, () =>
        {
            if (onStepComplete != null)
            {
                onStepComplete();
            }
        });
    }

    /// <summary>
    /// Finds the bubble from a building type id. It takes the first entry in BuildingDataDic whose
    /// buildingID matches, in dictionary enumeration order, then looks for the picker whose
    /// FollowTarget follows that building's object. If no bubble is found, the guide ends through
    /// BreakTaskGuide and onStepComplete is never called.
    /// </summary>
    public void ClickBuildingBubble(string buildingID, int arrowDirection, int offset, Action onStepComplete)
    {
        RectTransform bubbleRt = null;
        GameObject targetGo = null;
        foreach(var bi in Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Values)
        {
            if(bi.buildingID == buildingID)
            {
                targetGo = Singleton<AHostDataBuffer>.Instance.GetBuilding(bi.dataBaseId).gameObject;
                break;
            }
        }
        // Every picker is expected to carry a FollowTarget component. The loop does not break, so
        // if several pickers follow the same building, the last one in the list is used.
        var tps = ATargetPickManager.instance.picks;
        for(int i= 0; i < tps.Count;i++)
        {
            FollowTarget ft = tps[i].GetComponent<FollowTarget>();
            if(ft.target.gameObject == targetGo)
            {
                bubbleRt = tps[i].GetComponent<RectTransform>();
            }
        }
        if(bubbleRt == null)
        {
            BreakTaskGuide();
            return;
        }
        ClickBuildingBubble(bubbleRt, arrowDirection, offset, onStepComplete);
    }

    /// <summary>
    /// Same bubble search as the string overload, but the building object comes directly from the
    /// given BuildingInfo's dataBaseId, so there is no scan over all buildings.
    /// </summary>
    public void ClickBuildingBubble(BuildingInfo bi, int arrowDirection, int offset, Action onStepComplete)
    {
        RectTransform bubbleRt = null;
        GameObject targetGo = Singleton<AHostDataBuffer>.Instance.GetBuilding(bi.dataBaseId).gameObject;
        var tps = ATargetPickManager.instance.picks;
        for(int i= 0; i < tps.Count;i++)
        {
            FollowTarget ft = tps[i].GetComponent<FollowTarget>();
            if(ft.target.gameObject == targetGo)
            {
                bubbleRt = tps[i].GetComponent<RectTransform>();
            }
        }
        if(bubbleRt == null)
        {
            BreakTaskGuide();
            return;
        }
        ClickBuildingBubble(bubbleRt, arrowDirection, offset, onStepComplete);
    }

    /// <summary>
    /// Does the actual guiding for both bubble overloads: it masks the bubble, points an arrow at
    /// it and waits for the player to press the bubble's button.
    /// </summary>
    public void ClickBuildingBubble(RectTransform bubbleRt, int arrowDirection, int offset, Action onStepComplete)
    {
        // Removes any earlier mask before making a new one, so two masks are never stacked.
        ClearGuideMask();
        // The mask hole is centred 120 units above the bubble's world position and is 1.5 times
        // the bubble's sizeDelta. For example, an 80x60 bubble gets a 120x90 hole. The mask's own
        // callback does nothing, because completion comes from the button listener.
        guideMask = GuideMask.SetRectCenter(new Vector2(bubbleRt.position.x, bubbleRt.position.y + 120), new Vector2(bubbleRt.sizeDelta.x * 1.5f, bubbleRt.sizeDelta.y * 1.5f), () => { }, false);
        // Uses the first Button found under the bubble; that button's click is what advances the
        // guide.
        Button bubbleBtn = bubbleRt.GetComponentInChildren<Button>();
        // The variable is declared as null first so the lambda can refer to itself and remove
        // itself. This makes the listener run only once, so a second tap does not call
        // onStepComplete again.
        UnityAction onBubbleClick = null;
        onBubbleClick = () => 
        { 
            bubbleBtn.onClick.RemoveListener(onBubbleClick);
            if (onStepComplete != null)
                onStepComplete();
            // The mask is only deactivated here, while ClickBuilding calls
            // guideMask.ClearGuideMask instead.
            guideMask.gameObject.SetActive(false);
            ClearArrow();
        };
        bubbleBtn.onClick.AddListener(onBubbleClick);
        // The old arrow is cleared before the new one is set, so only one arrow is shown. The int
        // direction is cast straight to ZaldeVexConst.ArrowDirection, and the arrow is attached to
        // the mask's event area rather than to the bubble.
        ClearArrow();
        arrowGo = SetArrow(guideMask.eventArea.gameObject, offset, (ZaldeVexConst.ArrowDirection)arrowDirection, "arrow");
    }

    /// <summary>
    /// 指导建筑训练功能部分
    /// </summary>
    public void GuideTraining(string armyId)
    {
        // Same start order as every Guide* entry: close the dialogs, set the first step, then keep
        // the coroutine handle in stepStateMachine.
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.branch01);

        BuildingInfo buildingInfo = GetTrainBuildingWithArmyId(armyId);

        stepStateMachine = StartCoroutine(GuideTrainingCoroutine(buildingInfo,armyId));
    }

    private IEnumerator GuideTrainingCoroutine(BuildingInfo buildingInfo, string armyId)
    {
        // Checks once per frame until another part of the guide sets guideStep to none, then
        // restores the panel. The building and army arguments are not read in this loop.
        while(guideStep != GuideStep.none)
        {

            yield return null;
        }

        ResetPanel();
    }

    /// <summary>
    /// 选中正确的士兵
    /// </summary>
    private bool IsChoiceCorrectSoldier(string soldierId)
    {
        return true;
    }

    /// <summary>
    /// 检测是否可以领取士兵
    /// </summary>
    private bool HasSoldiersCollect(BuildingInfo buildingInfo)
    {
        // Returns true only when the "armytrain" component's state equals 2. A building without
        // that component gives false instead of throwing an exception.
        IBuildingComponent component;
        if (buildingInfo.componentDic.TryGetValue("armytrain", out component))
        {
            ArmyTrain train = (ArmyTrain)component;
            return train.state == 2;
        }
        return false;
    }

    /// <summary>
    /// 建筑是否正在训练状态
    /// </summary>
    private bool IsBuildingTraining(BuildingInfo buildingInfo)
    {
        // Uses the same lookup as HasSoldiersCollect, but checks for state 1; a building without
        // the component also gives false.
        IBuildingComponent component;
        if(buildingInfo.componentDic.TryGetValue("armytrain", out component))
        {
            ArmyTrain train = (ArmyTrain)component;
            return train.state == 1;
        }
        return false;
    }

    /// <summary>
    /// 根据军队Id获得士兵出生的建筑
    /// </summary>
    public BuildingInfo GetTrainBuildingWithArmyId(string armyId)
    {
        BuildingInfo buildingInfo = null;
        return buildingInfo;
    }

    /// <summary>
    /// 输入快捷菜单的入口
    /// </summary>
    public void ShowModuleList(string buildingId, Action onStepComplete, float delay = 0)
    {
        // Finds the building by its type id with ZaldeVexTools.GetBuildingInfo and passes it on to
        // the BuildingInfo overload.
        BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo(buildingId);
        ShowModuleList(buildingInfo, onStepComplete, delay);
    }

    /// <summary>
    /// 模拟点击快捷菜单
    /// </summary>
    public void ShowModuleList(BuildingInfo buildingInfo, Action onStepComplete, float delay = 0f)
    {
        // The handler is subscribed before the click is invoked, so it is already in place when
        // ButtonBuilding raises onButtonBuildingInvoke. It is added with += and not removed in
        // this method, so each call adds another subscriber to the static event.
        ButtonBuilding.onButtonBuildingInvoke += delegate
        {
            RefreshGuideCondition();
            if (onStepComplete != null)
                onStepComplete();
        };
        // Invokes the building's onClick in code, as if the player had tapped the building, which
        // opens its quick menu.
        Singleton<AHostDataBuffer>.Instance.GetBuilding(buildingInfo.dataBaseId).GetComponent<ButtonBuilding>().onClick.Invoke();
    }

    /// <summary>
    /// 输入招兵训练加速
    /// </summary>
    public void GuideTrainingAcc(string armyId)
    {
        GuideCloseAllDialogs();

        // Unlike GuideTraining, this guide and most of the ones below start at step01 instead of
        // branch01.
        SetGuideStep(GuideStep.step01);

        BuildingInfo buildingInfo = GetTrainBuildingWithArmyId(armyId);

        stepStateMachine = StartCoroutine(GuideTrainingAccCoroutine(buildingInfo));
    }

    private IEnumerator GuideTrainingAccCoroutine(BuildingInfo buildingInfo)
    {
        yield break;
    }

    #region 引导领取已完成的部队训练

    public void GuideArmyCollect(string armyId)
    {
        // Uses the same lookup by army id as GuideTraining to choose the building whose finished
        // troops are collected.
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        var buildingInfo = GetTrainBuildingWithArmyId(armyId);
        stepStateMachine = StartCoroutine(GuideArmyCollectCoroutine(buildingInfo));
    }

    private IEnumerator GuideArmyCollectCoroutine(BuildingInfo buildingInfo)
    {
        // Finishes only when the step becomes none; ResetPanel then restores the panel.
        while(guideStep != GuideStep.none)
        {
            yield return null;
        }

        ResetPanel();
    }

    #endregion


    #region  引导建筑升级

    /// <summary>
    /// 输入建筑升级
    /// </summary>
    public void GuideBuildingLevelup(string buildingId)
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.branch01);

        // Unlike the army guides, the building is found directly from its type id.
        BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo(buildingId);

        stepStateMachine = StartCoroutine(GuideBuildingLevelupCoroutine(buildingInfo));
    }

    private IEnumerator GuideBuildingLevelupCoroutine(BuildingInfo buildingInfo)
    {
        // Checks once per frame until the level-up guide steps set guideStep to none.
        while (guideStep != GuideStep.none)
        {
            yield return null;
        }

        ResetPanel();
    }
    #endregion

    /// <summary>
    /// 输入世界地图
    /// </summary>
    public void GuideGotoWorld()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.gotoWorld01);

        stepStateMachine = StartCoroutine(GuideGotoWorldCoroutine());
    }

    private IEnumerator GuideGotoWorldCoroutine()
    {
        // Ends when the step becomes none or when ASceneManager reports the player is no longer in
        // the city, whichever happens first. It reads the step through TaskGuide.Instance rather
        // than this object.
        while(TaskGuide.Instance.guideStep != GuideStep.none && ASceneManager.Instance.isInCity)
        {
            yield return null;
        }
        ResetPanel();
    }


    /// <summary>
    /// 输入另一边城市
    /// </summary>
    public void GuideGotoCity()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        stepStateMachine = StartCoroutine(GuideGotoCityCoroutine());
    }

    private IEnumerator GuideGotoCityCoroutine()
    {
        // Waits only for the step to become none; unlike the world guide, it does not check which
        // scene is active.
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 修改名字
    /// </summary>
    public void GuideChangeName()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        stepStateMachine = StartCoroutine(GuideChangeNameCoroutine());
    }

    private IEnumerator GuideChangeNameCoroutine()
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// Opens the named dialog with the "default" argument and attaches callbacks for opening and
    /// closing, each checked for null. The dialog returned by ShowDialog is used without a null
    /// check.
    /// </summary>
    public void ShowView(string dialogName, Action onOpend, Action OnClosed)
    {
        Dialog dialog = null;
        dialog = ZaldeVexTools.ShowDialog(dialogName, null, null, "default");
        dialog.AddOpened(delegate
        {
            if(onOpend != null)
            {
                onOpend();
            }
        });
        dialog.AddClosed(delegate
        {
            if (OnClosed != null)
            {
                OnClosed();
            }
        });
    }

    /// <summary>
    /// 修复围墙
    /// </summary>
    public void GuideRepairFence()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // The fence guide always targets the building type id "Fence"; the id is passed to the
        // coroutine.
        string buildingId = "Fence";

        stepStateMachine = StartCoroutine(GuideRepairFenceCoroutine(buildingId));
    }

    private IEnumerator GuideRepairFenceCoroutine(string buildingId)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 解锁
    /// </summary>
    public void GuideUnlockArmy(string armyId)
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        BuildingInfo buildingInfo = GetTrainBuildingWithArmyId(armyId);

        // The coroutine starts only when a training building is found. Otherwise the step stays at
        // step01 with no coroutine running, so ResetPanel is not called from here.
        if(buildingInfo != null)
            stepStateMachine = StartCoroutine(GuideUnlockArmyCoroutine(buildingInfo.buildingID));
    }

    private IEnumerator GuideUnlockArmyCoroutine(string buildingId)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 等待Dialog关闭
    /// </summary>
    public void WaitDialogClose(string dialogId, Action onStepComplete)
    {
        // Works only if the dialog is already open. If dialogId is not in openedDialogs, no
        // listener is attached and onStepComplete is never called.
        Dialog dialog;
        if(AUIManager.openedDialogs.TryGetValue(dialogId, out dialog))
        {
            dialog.AddClosed((d) => 
            {
                if(onStepComplete != null)
                {
                    onStepComplete();
                }
            });
        }
    }

    /// <summary>
    /// 更改头像
    /// </summary>
    public void GuideChangeAvatar()
    {
        // Same pattern as the other guides: close dialogs, set step01, then wait in the coroutine
        // for the step to return to none.
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        stepStateMachine = StartCoroutine(GuideChangeAvatarCoroutine());
    }

    private IEnumerator GuideChangeAvatarCoroutine()
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 输入建造装备
    /// </summary>
    public void GuideEquipment()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.branch01);

        // The equipment guide is tied to the building type id "EquipLab".
        BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo("EquipLab");

        stepStateMachine = StartCoroutine(GuideEquipmentCoroutine(buildingInfo));
    }

    private IEnumerator GuideEquipmentCoroutine(BuildingInfo buildingInfo)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 装备是否正在建造或改造中
    /// </summary>
    private bool IsForgingEqupment(BuildingInfo buildingInfo)
    {
        // Reads componentDic with the indexer, so the building must have a "forging" component, or
        // a KeyNotFoundException is thrown. It returns true in either the making state or the
        // refitting state.
        Forging forging = (Forging)buildingInfo.componentDic["forging"];
        return forging.state == Forging.ForginState.making || forging.state == Forging.ForginState.refitting;
    }

    /// <summary>
    /// 装备是否可以领取
    /// </summary>
    private bool HasEqupmentCollect(BuildingInfo buildingInfo)
    {
        // Same requirement as IsForgingEqupment; it returns true when making or refitting is done.
        Forging forging = (Forging)buildingInfo.componentDic["forging"];
        return forging.state == Forging.ForginState.makeDone || forging.state == Forging.ForginState.refitDone;
    }

    /// <summary>
    /// 获得装备建造按钮
    /// </summary>
    private RectTransform GetEqupmentMakeBtn()
    {
        // Takes the first EquMakeCellMapper under the equipment view and returns its "btn_make"
        // binding's RectTransform, or null when the view has no such cell.
        EquMakeCellMapper equMakeCell = ViewEquUnloadLogic.instance.GetComponentInChildren<EquMakeCellMapper>();
        if(equMakeCell != null)
        {
            return equMakeCell.GetDataBind("btn_make").GetComponent<RectTransform>();
        }
        return null;
    }

    #region 指导研究

    /// <summary>
    /// 输入军械科技
    /// </summary>
    public void GuideTechResearch(string techType, string techId)
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.branch01);

        // Research guides always go through the "TechCenter" building. If it is not found, no
        // coroutine starts and the step stays at branch01.
        BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo("TechCenter");

        if(buildingInfo != null)
            stepStateMachine = StartCoroutine(GuideTechResearchCoroutine(buildingInfo, techType, techId));
    }

    private IEnumerator GuideTechResearchCoroutine(BuildingInfo buildingInfo, string techType, string techId)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 获取指定技能树节点的研究按钮
    /// </summary>
    private RectTransform GetTechBtn(string techId)
    {
        // Returns the RectTransform of the first Button inside the first tech vertex whose techID
        // matches, or null when none matches. A matching vertex must contain a Button, because btn
        // is used without a check.
        TechTreeVertex[] tvs = ViewResearchTechLogic.instance.GetComponentsInChildren<TechTreeVertex>();
        for (int i = 0; i < tvs.Length; i++)
        {
            TechTreeVertex tv = tvs[i];
            if (tv.techID == techId)
            {
                Button btn = tv.GetComponentInChildren<Button>();
                return btn.GetComponent<RectTransform>();
            }
        }
        return null;
    }
    #endregion

    /// <summary>
    /// 引导查看机甲战报
    /// </summary>
    public void GuideReadFightReport()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        stepStateMachine = StartCoroutine(GuideReadFightReportCoroutine());
    }

    private IEnumerator GuideReadFightReportCoroutine()
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 引导激活VIP功能
    /// </summary>
    public void GuideActiveVip()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // Same pattern; the coroutine's only exit is the step returning to none.
        stepStateMachine = StartCoroutine(GuideActiveVipCoroutine());
    }

    private IEnumerator GuideActiveVipCoroutine()
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 建筑队列
    /// </summary>
    public void GuideBuildingQueue()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // Same pattern; nothing is resolved before the coroutine starts.
        stepStateMachine = StartCoroutine(GuideBuildingQueueCoroutine());
    }

    private IEnumerator GuideBuildingQueueCoroutine()
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    #region 引导加工厂加工原石

    /// <summary>
    /// 引导加工厂加工原石
    /// </summary>
    public void GuideProductMaterial()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // Resolves the "OrePurifier" building up front; the coroutine gets it even if the lookup
        // returned null.
        var buildingInfo = ZaldeVexTools.GetBuildingInfo("OrePurifier");

        stepStateMachine = StartCoroutine(GuideProductMaterialCoroutine(buildingInfo));
    }

    private IEnumerator GuideProductMaterialCoroutine(BuildingInfo buildingInfo)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 加工厂是否正在工作
    /// </summary>
    private bool IsOrePurifierWorking(BuildingInfo buildingInfo)
    {
        IBuildingComponent component;
        // Returns true when the "gem" component's state equals 1; a building without that
        // component gives false.
        if(buildingInfo.componentDic.TryGetValue("gem", out component))
        {
            Gem factory = (Gem)component;
            return factory.state == 1;
        }
        return false;
    }

    #endregion

    /// <summary>
    /// 引导解锁技能
    /// </summary>
    public void GuideLearnSkill(string techId)
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // The techId is passed to the coroutine; GetSkillBtn is the helper that finds the matching
        // node in the hero skill view.
        stepStateMachine = StartCoroutine(GuideLearnSkillCoroutine(techId));
    }

    private IEnumerator GuideLearnSkillCoroutine(string techId)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 获得指定技能的Btn
    /// </summary>
    private RectTransform GetSkillBtn(string techId)
    {
        // Same search as GetTechBtn, but over the hero skill view: it returns the first matching
        // vertex's button, or null.
        TechTreeVertex[] tvs = ViewHeroSkillLogic.instance.GetComponentsInChildren<TechTreeVertex>();
        for (int i = 0; i < tvs.Length; i++)
        {
            TechTreeVertex tv = tvs[i];
            if (tv.techID == techId)
            {
                Button btn = tv.GetComponentInChildren<Button>();
                return btn.GetComponent<RectTransform>();
            }
        }
        return null;
    }

    /// <summary>
    /// 兑换资源
    /// </summary>
    public void GuideExchangeResources()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // The resource exchange guide is tied to the "TradeCenter" building type id.
        string buildingId = "TradeCenter";

        stepStateMachine = StartCoroutine(GuideExchangeResourcesCoroutine(buildingId));
    }

    private IEnumerator GuideExchangeResourcesCoroutine(string buildingId)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 黑市
    /// </summary>
    public void GuideBlackMarket()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // The black market guide is tied to the "ArmsDealer" building type id.
        string buildingId = "ArmsDealer";

        stepStateMachine = StartCoroutine(GuideBlackMarketCoroutine(buildingId));
    }

    private IEnumerator GuideBlackMarketCoroutine(string buildingId)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 引导点击某个建筑
    /// </summary>
    public void ClickBuilding(string buildingID, int arrowDirection, int offset, Action onStepComplete)
    {
        RectTransform buildingRt = null;
        GameObject targetGo = null;
        // Takes the first building whose type id matches, in BuildingDataDic enumeration order. If
        // none matches, the guide ends through BreakTaskGuide before any mask is made.
        foreach(var bi in Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Values)
        {
            if(bi.buildingID == buildingID)
            {
                targetGo = Singleton<AHostDataBuffer>.Instance.GetBuilding(bi.dataBaseId).gameObject;
                break;
            }
        }
        if(targetGo == null)
        {
            BreakTaskGuide();
            return;
        }
        buildingRt = targetGo.GetComponent<RectTransform>();
        ClearGuideMask();
        // Unlike the bubble mask, this hole sits on the building's own position with no vertical
        // offset and is 0.8 times its sizeDelta. For example, a 200x150 building gets a 160x120
        // hole, which keeps the hole inside the building's edges.
        guideMask = GuideMask.SetRectCenter(new Vector2(buildingRt.position.x, buildingRt.position.y), new Vector2(buildingRt.sizeDelta.x*0.8f, buildingRt.sizeDelta.y*0.8f), () => { }, false);
        ButtonBuilding buildingBtn = buildingRt.GetComponentInChildren<ButtonBuilding>();
        UnityAction onBuildingClick = null;
        // One-shot listener made the same way as in ClickBuildingBubble. After the callback runs,
        // it calls ClearGuideMask on the mask instead of just deactivating it.
        onBuildingClick = () => 
        { 
            buildingBtn.onClick.RemoveListener(onBuildingClick);
            if (onStepComplete != null)
                onStepComplete();
            guideMask.ClearGuideMask();
        };
        buildingBtn.onClick.AddListener(onBuildingClick);
        ClearArrow();
        arrowGo = SetArrow(guideMask.eventArea.gameObject, offset, (ZaldeVexConst.ArrowDirection)arrowDirection, "arrow");
        // Adds a rectangular highlight spark on the same event area as the arrow and stores it in
        // sparkGo. ClearArrow here does not remove an earlier spark.
        sparkGo = SetHighLightSpark(guideMask.eventArea.gameObject, "guideSpark", BtnShapeType.rect);
    }

    /// <summary>
    /// 引导点击某个建筑
    /// </summary>
    public void GuideUnlockBaseland(string baselandId)
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // The baseland id is passed to the coroutine; MoveToBaseland is the helper that centres
        // the camera on that land.
        stepStateMachine = StartCoroutine(GuideUnlockBaselandCoroutine(baselandId));
    }

    private IEnumerator GuideUnlockBaselandCoroutine(string baselandId)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 引导点击某个可扩建的土地
    /// </summary>
    public void MoveToBaseland(string baselandId, Action onStepComplete)
    {
        // If GetLock finds no lock area for the id, nothing happens and onStepComplete is never
        // called. Otherwise the camera centres on the area's openable object.
        LockArea lockArea = Singleton<AHostDataBuffer>.Instance.GetLock(baselandId);
        if (lockArea != null)
        {
            CityMapManager.myScrollRect.StopMovement();
            CityMapManager.myScrollRect.GuideMoveToCenter(lockArea.openable, ViewHUDLogic.Instance.uiNode.center, ()=>
            {
                if(onStepComplete != null)
                {
                    onStepComplete();
                }
            });
        }
    }

    /// <summary>
    /// 引导领取主线任务简单奖励
    /// </summary>
    public void GuideGetMainTaskReward()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // Same pattern; the reward guide ends only when guideStep returns to none.
        stepStateMachine = StartCoroutine(GuideGetMainTaskRewardCoroutine());
    }

    private IEnumerator GuideGetMainTaskRewardCoroutine()
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 引导雷达报警对话
    /// </summary>
    public void GuideRadarWarningDialog(string prefabName, string name, string content, string headIcon = null)
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // All dialog texts and the optional head icon are passed to the coroutine.
        stepStateMachine = StartCoroutine(GuideRadarWarningDialogCoroutine(prefabName, name, content, headIcon));
    }

    private IEnumerator GuideRadarWarningDialogCoroutine(string prefabName, string name, string content, string headIcon = null)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 引导查看雷达
    /// </summary>
    public void GuideCheckRadar()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        string buildingId = "Radar";

        // The radar guide is tied to the "Radar" building type id.
        stepStateMachine = StartCoroutine(GuideCheckRadarCoroutine(buildingId));
    }

    private IEnumerator GuideCheckRadarCoroutine(string buildingId)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 组建第一个战队
    /// </summary>
    public void GuideFoundAlliance()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // Same pattern as the other guides: close dialogs, set step01, then wait.
        stepStateMachine = StartCoroutine(GuideFoundAllianceCoroutine());
    }

    private IEnumerator GuideFoundAllianceCoroutine()
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 引导聊天
    /// </summary>
    public void GuideChat()
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // Same pattern; the chat guide ends when the step returns to none.
        stepStateMachine = StartCoroutine(GuideChatCoroutine());
    }

    private IEnumerator GuideChatCoroutine()
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 检查该装备
    /// </summary>
    public void GuideOpenBackpack(string itemId)
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.step01);

        // The item id is passed to the coroutine; TryGetItemIndex and TryGetItemRectTrans are the
        // helpers that find the item in the backpack list.
        stepStateMachine = StartCoroutine(GuideOpenBackpackCoroutine(itemId));
    }

    private IEnumerator GuideOpenBackpackCoroutine(string itemId)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 检测背包物品是否填充完成
    /// </summary>
    private bool IsBackPackFillDone()
    {
        return true;
    }
    /// <summary>
    /// 尝试获取某个物品在背包物品列表的Idx
    /// </summary>
    private int TryGetItemIndex(string itemID)
    {
        // Linear scan of the adapter's itemList. It returns the index of the first item whose id
        // matches, or -1 for an empty list or no match.
        int index = -1;
        var backpackItems = ViewBackpackItemAdapter.itemList;
        for(int i = 0; i < backpackItems.Count; i++)
        {
            if(backpackItems[i].gameItem.id == itemID)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// 尝试获得背包物品CellRect
    /// </summary>
    private bool TryGetItemRectTrans(string itemId, out RectTransform rectTrans)
    {
        bool getRt = false;
        ViewBackpackCellMapper m = null;
        // Looks the cell up by item id in backpackCellDic. A missing key gives false with
        // rectTrans set to null, so callers must check the result before using the transform.
        if(ViewBackpackItemAdapter.backpackCellDic.TryGetValue(itemId, out m))
        {
            getRt = true;
            rectTrans = m.GetComponent<RectTransform>();
        }
        else
        {
            getRt = false;
            rectTrans = null;
        }
        return getRt;
    }

    #region  攻占地块（1.有对话框）
    /// <summary>
    /// 攻占地块（有对话框）
    /// </summary>
    public void GuideOccupyLandWithDialog(string worldObjType, int targetLevel, string prefabName, string name, string content1, string content2, string headIcon = null)
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.branch01);

        // Unlike most guides, land-occupation guides start at branch01.
        stepStateMachine = StartCoroutine(GuideOccupyLandWithDialogCoroutine(worldObjType, targetLevel, prefabName, name, content1, content2, headIcon));
    }

    private IEnumerator GuideOccupyLandWithDialogCoroutine(string worldObjType, int targetLevel, string prefabName, string name, string content1, string content2, string headIcon = null)
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// 攻占地块（只有提示）
    /// </summary>
    public void GuideOccupyLand(string worldObjType, int targetLevel, string tipName)
    {
        GuideCloseAllDialogs();

        SetGuideStep(GuideStep.branch01);

        // The tip-only version uses the general world-object coroutine, with belong fixed to
        // natural and the button key fixed to "btn0_1".
        stepStateMachine = StartCoroutine(GuideGetWorldObjPartCoroutine(worldObjType, targetLevel, WorldBaseObject.WorldObjectBelong.natural, "btn0_1", tipName));
    }

    private IEnumerator GuideGetWorldObjPartCoroutine(string worldObjType, int targetLevel, WorldBaseObject.WorldObjectBelong belong, string btnKey, string tipsName = "none")
    {
        while(TaskGuide.Instance.guideStep != GuideStep.none)
        {
            yield return null;
        }
        ResetPanel();
    }

    /// <summary>
    /// Scans all loaded tiles for resource tiles that belong to the player and keeps the highest
    /// level. For example, own levels 3, 5 and 2 give 5; if the player owns none, the result is 0.
    /// </summary>
    private int MyLandMaxLevel()
    {
        Dictionary<long, TileInfo>.Enumerator detor = AWorldMapLogic.instance.tileInfoDic.GetEnumerator();
        int maxLevel = 0;
        while(detor.MoveNext())
        {
            KeyValuePair<long, TileInfo> pair = detor.Current;
            TileInfo tileInfo = pair.Value;
            if(tileInfo.worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE 
                && tileInfo.worldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.mine
                && maxLevel < tileInfo.worldObject.GetLevel())
            {
                maxLevel = tileInfo.worldObject.GetLevel();
            }
        }
        return maxLevel;
    }

    /// <summary>
    /// Mirror of MyLandMaxLevel, keeping the lowest level: levels 3, 5 and 2 give 2. If the player
    /// owns no resource tiles, it returns int.MaxValue unchanged.
    /// </summary>
    private int MyLandMinLevel()
    {
        Dictionary<long, TileInfo>.Enumerator detor = AWorldMapLogic.instance.tileInfoDic.GetEnumerator();
        int minLevel = int.MaxValue;
        while(detor.MoveNext())
        {
            KeyValuePair<long, TileInfo> pair = detor.Current;
            TileInfo tileInfo = pair.Value;
            if(tileInfo.worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE 
                && tileInfo.worldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.mine
                && minLevel > tileInfo.worldObject.GetLevel())
            {
                minLevel = tileInfo.worldObject.GetLevel();
            }
        }
        return minLevel;
    }

    /// <summary>
    /// Finds the tile of the requested kind that is closest to the player's main castle, moves the
    /// camera there and returns it, or returns null after calling OnStepFaild. A targetLevel of -1
    /// means the player's lowest-level land, and landLevel999999999 means the highest. Only
    /// "monster" and "resourcefield" are handled; any other type always ends in the failure branch.
    /// </summary>
    private TileInfo GuideWorldMoveToNear(string worldObjType, int targetLevel, WorldBaseObject.WorldObjectBelong worldObjBelong, Action onStepComplete, Action OnStepFaild)
    {
        if(targetLevel == -1)
        {
            //自己土地里最低级的
            targetLevel = MyLandMinLevel();
        }
        else if (targetLevel == landLevel999999999)
        {
            //自己土地里最高级的
            targetLevel = MyLandMaxLevel();
        }
        // Starting at int.MaxValue means the first candidate always wins. Because the test below
        // is a strict less-than, a tie keeps the tile seen first in enumeration order.
        int nearest = int.MaxValue; //与城堡距离最近的（曼哈顿距离）
        // The value (-1,-1) marks "nothing found"; the later checks compare against it.
        Vector2 rightPos = -Vector2.one;    //正确的地块位置
        Vector2 resultPos = -Vector2.one;                           //获取到的地块位置
        Vector2 castlePos = AWorldMapLogic.instance.myMainCastle.tilePos; ;   //当前城堡地块位置
        TileInfo resultTileInfo = null;                             //获取到的地块信息

        //要攻打的怪等级是从tragetlevel开始累加
        if (worldObjType == "monster")
        {
            // Monsters are searched from targetLevel upward to level 10. The first level with any
            // match wins, even if a higher-level monster is closer. For example, with targetLevel
            // 2 and no level-2 monsters, level 3 is tried next. If targetLevel was int.MaxValue
            // from MyLandMinLevel, this loop does not run.
            for (int checkTargetLevel = targetLevel; checkTargetLevel <= 10; checkTargetLevel++)
            {
                Dictionary<long, TileInfo>.Enumerator detor = AWorldMapLogic.instance.tileInfoDic.GetEnumerator();
                while (detor.MoveNext())
                {
                    KeyValuePair<long, TileInfo> pair = detor.Current;
                    TileInfo tileInfo = pair.Value;
                    if (tileInfo.worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_MONSTER)
                    {
                        WorldMonster monster = (WorldMonster)tileInfo.worldObject;
                        // Manhattan distance with the coordinates truncated to int. For example,
                        // with the castle at (10,10), a tile at (12,15) is 7 away and a tile at
                        // (8,9) is 3 away, so (8,9) is chosen.
                        int jarak = Mathf.Abs(((int)castlePos.x - (int)tileInfo.tilePos.x)) + Mathf.Abs(((int)castlePos.y - (int)tileInfo.tilePos.y));
                        if (monster.level == checkTargetLevel && jarak < nearest)   //与主城是否是最近的
                        {
                            resultTileInfo = tileInfo;
                            resultPos = tileInfo.tilePos;
                            nearest = jarak;
                            // The shared current world object is overwritten each time a closer
                            // match is found, so after the search it holds the chosen monster.
                            ANetModulesDataAtlas.currentWorldObject = monster;
                        }
                    }
                }
                // Stops climbing levels as soon as any tile has been found at the current level,
                // and logs its coordinates.
                if (resultPos != -Vector2.one)
                {
                    ADebug.LogError(string.Format("x:{0},y:{1}", resultPos.x.ToString(), resultPos.y.ToString()));
                    break;
                }
            }
        }
        else if (worldObjType == "resourcefield")
        {
            //遍历地图地块获取指定资源地坐标
            Dictionary<long, TileInfo>.Enumerator detor = AWorldMapLogic.instance.tileInfoDic.GetEnumerator();
            while (detor.MoveNext())
            {
                KeyValuePair<long, TileInfo> pair = detor.Current;
                TileInfo tileInfo = pair.Value;
                // A resource field must be a resource tile with no monster on it, owned by the
                // requested side, and visible according to AMapEffect. Its level must equal
                // targetLevel exactly; unlike monsters, no higher levels are tried.
                if (tileInfo.worldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE && !tileInfo.worldObject.HasMonster && tileInfo.worldObject.GetBelong() == worldObjBelong && AMapEffect.Instance.CoordinateVisable(tileInfo.tilePos))
                {
                    WorldResourceField resource = (WorldResourceField)tileInfo.worldObject;
                    int jarak = Mathf.Abs(((int)castlePos.x - (int)tileInfo.tilePos.x)) + Mathf.Abs(((int)castlePos.y - (int)tileInfo.tilePos.y));
                    if (resource.level == targetLevel && jarak < nearest)   //与主城是否是最近的
                    {
                        resultTileInfo = tileInfo;
                        resultPos = tileInfo.tilePos;
                        nearest = jarak;
                        ANetModulesDataAtlas.currentWorldObject = resource;
                    }
                }
            }
        }
        // The search found nothing, so the failure callback runs and the method returns null.
        if (resultPos == -Vector2.one)
        {
            rightPos = -Vector2.one;
            if(OnStepFaild != null)
            {
                OnStepFaild();
            }
        }
        else
        {
            rightPos = resultPos;
            // Requests the tile's detail info with no callback, then moves the camera to the
            // tile's world position while keeping the main camera's z. onStepComplete is handed to
            // LetsGoHome, so the step completes after that move.
            AWorldMapLogic.instance.GetTileDetailInfo(rightPos, null);
            Vector2 target = MapTool.Tile2World(resultPos);
            Vector3 targetV3 = new Vector3(target.x, target.y, Camera.main.transform.position.z);
            ViewHUDLogic.Instance.LetsGoHome(targetV3, target, true, false, onStepComplete, false);
        }
        return resultTileInfo;
    }

    #endregion
}
