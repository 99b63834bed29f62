/*
 * Runs the newbie guide flow after login and maps the task-guide expressions onto this game's
 * screens. StartNewbieGuide seeds happendList from the login data, then a settle coroutine waits
 * until only the HUD is open in the city before it starts the unfinished guide with the lowest
 * guideOrder. CompleteActiveGuide records the finished id, reports it to the server, and starts
 * the next guide after guideInterval through a DOTween sequence. The remaining methods point the
 * player at a world object, a building or a HUD button, show a dialog, or complete the guide at
 * once where this game has no matching screen.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Framework;
using UnityEngine;

/// <summary>
/// 新手引导的流程（登录后从第一个没完成的引导开始，完成一段就告诉服务器、接着下一段），
/// 以及任务引导的功能表达式（ACustomExpression.NewbieGuide 的 Task*/Guide*）落在本游戏界面上的做法
/// </summary>
public partial class TaskGuide : MonoBehaviour
{
    #region 新手引导流程

    /// <summary>
    /// 登录后开始新手引导：已完成的引导来自登录回包（userInfo.HappenedGuideList），从 guideOrder 最小的没完成的引导开始；
    /// 等界面稳定了（在城里、只开着 HUD，持续 guideSettleSeconds）才开始，在这之前引导不算在进行
    /// </summary>
    public void StartNewbieGuide()
    {
        //  上一个帐号的引导不再进行（也不再等着开始）
        StopAllCoroutines();
        // LoginManager.OnLogin calls this after a successful login, so StopAllCoroutines first
        // ends a pending settle wait or step coroutine left from the previous account, and only
        // then is activeGuide cleared.
        activeGuide = null;
        //  服务器的功能开关
        if (!GameSwitch.IsBtnOpen("newbieGuide"))
        {
            // With the switch off no guide is chosen, so activeGuide stays null and StartGuide
            // does nothing.
            return;
        }
        // The list is copied, so ids added later by the guide do not change the login data's list.
        happendList = new List<string>(ANetModulesDataAtlas.userInfo.HappenedGuideList);
        // The settle wait starts only if an unfinished ordered guide exists; when every one is
        // done, nothing runs.
        if (NextGuide() != null)
        {
            StartCoroutine(StartWhenSettledCoroutine());
        }
    }

    /// <summary>
    /// 界面稳定多久之后引导才开始（在城里、只开着 HUD）
    /// </summary>
    float guideSettleSeconds = 3f;

    IEnumerator StartWhenSettledCoroutine()
    {
        // The timer restarts on any frame where a dialog other than the HUD is open or the player
        // is outside the city, so the guide needs guideSettleSeconds in a row with both conditions
        // met. Example: with 3 seconds, opening a dialog at 2.5 seconds resets the wait, and the
        // guide starts about 3 seconds after the dialog closes.
        float settledSince = Time.time;
        while (Time.time - settledSince < guideSettleSeconds)
        {
            yield return null;
            if (!IsOnlyHudOpen() || !ASceneManager.Instance.isInCity)
            {
                settledSince = Time.time;
            }
        }
        // The next guide is picked again here, from happendList as it stands after the wait,
        // instead of reusing the check made in StartNewbieGuide.
        activeGuide = NextGuide();
        ActiveGuideStart();
    }

    /// <summary>
    /// 开着的界面只有 HUD（已关掉的界面不算）
    /// </summary>
    bool IsOnlyHudOpen()
    {
        foreach (KeyValuePair<string, Dialog> pair in AUIManager.openedDialogs)
        {
            // Entries whose dialog is null are skipped, so a closed dialog left in openedDialogs
            // does not hold the guide back.
            if (pair.Value != null && pair.Key != "HUD")
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 下一个没完成的新手引导（guideOrder 大于 0，从小到大）
    /// </summary>
    Guide NextGuide()
    {
        Guide next = null;
        foreach (Guide guide in ADataAtlasManager.GetDataWithType<Guide>().Values)
        {
            // This flow never picks a guide with a guideOrder of 0 or less. A tie keeps the first
            // guide met, since only a strictly smaller order replaces next. Example: unfinished
            // orders 5, 2 and 7 give the guide with order 2.
            if (guide.guideOrder > 0 && !happendList.Contains(guide.id) && (next == null || guide.guideOrder < next.guideOrder))
            {
                next = guide;
            }
        }
        return next;
    }

    /// <summary>
    /// 当前引导完成：记下并告诉服务器，稍等一下再开始下一个引导
    /// </summary>
    void CompleteActiveGuide()
    {
        // Guarding on happendList makes a second completion of the same guide a no-op, so this
        // method reports each id to the server only once.
        if (activeGuide == null || happendList.Contains(activeGuide.id))
        {
            return;
        }
        happendList.Add(activeGuide.id);
        AGuide.SendGuideCompletedMessage(activeGuide.id);
        // activeGuide points at the next guide at once, but that guide starts only after
        // guideInterval; the delay is kept in activeGuideCompleteSequence.
        activeGuide = NextGuide();
        if (activeGuide != null)
        {
            activeGuideCompleteSequence = DOTween.Sequence();
            activeGuideCompleteSequence.AppendInterval(guideInterval).AppendCallback(() => ActiveGuideStart());
        }
    }

    #endregion

    #region 世界地图上的引导

    void GuideWorldObjPart(string worldObjType, int targetLevel, WorldBaseObject.WorldObjectBelong belong, string btnKey, string tipName)
    {
        GuideCloseAllDialogs();
        // World-object guides start at branch01 rather than step01.
        SetGuideStep(GuideStep.branch01);
        stepStateMachine = StartCoroutine(GuideGetWorldObjPartCoroutine(worldObjType, targetLevel, belong, btnKey, tipName));
    }

    /// <summary>
    /// 放弃自己最低级的领地
    /// </summary>
    public void GuideAbandonLand(string worldObjType)
    {
        // Only this guide passes landLevelMinus1 and the owned-land filter with the give-up
        // button; the other world guides pass landLevel999999999.
        GuideWorldObjPart(worldObjType, landLevelMinus1, WorldBaseObject.WorldObjectBelong.mine, "new_infp_group_GiveUp", "none");
    }

    /// <summary>
    /// 占领一块无主的地
    /// </summary>
    public void GuideExpandLand(string worldObjType, string tipName)
    {
        GuideWorldObjPart(worldObjType, landLevel999999999, WorldBaseObject.WorldObjectBelong.natural, "btn0_1", tipName);
    }

    public void GuideWorldTrain(string worldObjType)
    {
        GuideWorldObjPart(worldObjType, landLevel999999999, WorldBaseObject.WorldObjectBelong.mine, "btn_3", "none");
    }

    public void GuideWorldCollection(string worldObjType)
    {
        GuideWorldObjPart(worldObjType, landLevel999999999, WorldBaseObject.WorldObjectBelong.mine, "btn_1", "none");
    }

    public void GuideWorldSweep(string worldObjType)
    {
        GuideWorldObjPart(worldObjType, landLevel999999999, WorldBaseObject.WorldObjectBelong.mine, "btn_4", "none");
    }

    #endregion

    #region 城里的引导

    /// <summary>
    /// 镜头移到建筑，箭头和遮罩指着它，等玩家点它
    /// </summary>
    public void GuideRepair(string buildingId)
    {
        GuideCloseAllDialogs();
        SetGuideStep(GuideStep.branch01);
        BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo(buildingId);
        // A missing building completes the guide at once, so the guide is not left waiting for a
        // click that cannot happen.
        if (buildingInfo == null)
        {
            ActiveGuideComplete();
            return;
        }
        // The arrow and mask are set up only after the camera move finishes, and clicking the
        // building completes the guide.
        MoveToBuilding(buildingInfo, () => ClickBuilding(buildingId, (int)ZaldeVexConst.ArrowDirection.Down, 60, ActiveGuideComplete));
    }

    /// <summary>
    /// 提升资源产量：升级这座建筑
    /// </summary>
    public void ImproveResourceOutputPart(string buildingId)
    {
        GuideBuildingLevelup(buildingId);
    }

    /// <summary>
    /// 提升资源产量：建筑队列
    /// </summary>
    public void ImproveResourceOutputFull(string buildingId, string talkMsg)
    {
        GuideBuildingQueue();
    }

    /// <summary>
    /// 点 HUD 上的一个按钮（箭头、遮罩），点了这段引导就完成
    /// </summary>
    void GuideHudButton(string buttonKey)
    {
        GuideCloseAllDialogs();
        SetGuideStep(GuideStep.step01);
        // The button is looked up under the HUD(Clone) object; clicking it completes the guide,
        // with no further step.
        ClickButton("HUD(Clone)", buttonKey, (int)ZaldeVexConst.ArrowDirection.Down, 60, ActiveGuideComplete);
    }

    public void GuideSign7Days()
    {
        GuideHudButton("btn_monthSign");
    }

    public void GuideSign30Days()
    {
        GuideHudButton("btn_monthSign");
    }

    public void TurnLuckyTable()
    {
        GuideHudButton("btn_lucky");
    }

    public void GetOnlineReward()
    {
        GuideHudButton("btn_activity");
    }

    #endregion

    #region 士兵

    public void GuideActiveArmy(string armyId)
    {
        GuideUnlockArmy(armyId);
    }

    public void GuideConscription(byte troopID, string prefabName, string name, string content, string headIcon = null)
    {
        GuideDialog(prefabName, name, content, headIcon);
    }

    public void GuideActiveArmySkill(string prefabName, string name, string content, string headIcon = null)
    {
        GuideDialog(prefabName, name, content, headIcon);
    }

    // 兵种卡牌、兵种技能、阵型、分解、招满：本游戏没有这些界面，这段引导直接完成

    public void GuideArmySkillLevelUp(string armyId)
    {
        ActiveGuideComplete();
    }

    public void GuideArmyLevelUp(string armyId)
    {
        ActiveGuideComplete();
    }

    public void GuideArmyFormation(byte troopID, string armyId)
    {
        ActiveGuideComplete();
    }

    public void GuideDecomposeArmy()
    {
        ActiveGuideComplete();
    }

    public void GuideEquipArmySkill(string armyID)
    {
        ActiveGuideComplete();
    }

    public void GuideConscription2Limit(int limit)
    {
        ActiveGuideComplete();
    }

    #endregion

    #region 对话与 CG

    /// <summary>
    /// 单任务引导提示
    /// </summary>
    public void TaskDialog(string prefabName, string name, string content, string headIcon = null)
    {
        GuideDialog(prefabName, name, content, headIcon);
    }

    public void TaskRewardDialog(string prefabName, string name, string content, string headIcon = null)
    {
        GuideDialog(prefabName, name, content, headIcon);
    }

    // 另一个游戏的 CG 地图上的教学（本游戏的 CG 见 TaskGuide.Manager）：这段引导直接完成

    public void GuideCG1()
    {
        ActiveGuideComplete();
    }

    public void GuideCG2()
    {
        ActiveGuideComplete();
    }

    public void GuideCG3()
    {
        ActiveGuideComplete();
    }

    public void GuideCG4()
    {
        ActiveGuideComplete();
    }

    #endregion
}
