/*
 * Holds the guide's on/off controls and the cutscene entry points of the partial TaskGuide class.
 * happendList is the shared record of finished or skipped guide ids: skipping a cutscene and
 * removing all cutscene guides both add to it, and the flow in the other part of the class reads
 * it to pick the next guide. Every cutscene entry here starts through StartCG, which closes
 * dialogs, sets the step to step01 and keeps the coroutine in stepStateMachine. The three cutscene
 * coroutines in this part poll guideStep each frame and act only when it is step01.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 引导的总开关与 CG（过场）入口：开始/停止引导、跳过 CG、已完成的引导、等待网络操作结果，
/// 以及由功能表达式（ACustomExpression.NewbieGuide 的 New*CG、CG*）启动的各段 CG
/// </summary>
public partial class TaskGuide : MonoBehaviour
{
    /// <summary>
    /// 已完成（或被跳过）的引导 id
    /// </summary>
    public List<string> happendList = new List<string>();

    #region 开关

    /// <summary>
    /// 开始（或恢复）引导：重新执行当前引导
    /// </summary>
    public void StartGuide()
    {
        // Does nothing while no guide is chosen, such as during the settle wait after login or
        // after every ordered guide is done.
        if (activeGuide != null)
        {
            ActiveGuideStart();
        }
    }

    /// <summary>
    /// 停止引导
    /// </summary>
    public void StopGuide()
    {
        StopTaskGuide();
    }

    /// <summary>
    /// 引导开始某些任务：从当前引导继续
    /// </summary>
    public void GuideStartSomeTask()
    {
        StartGuide();
    }

    /// <summary>
    /// 跳过正在播放的 CG：当前引导记为完成，数据指向下一步
    /// </summary>
    public void SkipCGGuide()
    {
        // Only a guide with a nonzero CG field counts as a cutscene; for any other guide, or for
        // none, the skip does nothing.
        if (activeGuide != null && activeGuide.CG != 0)
        {
            // The Contains check keeps happendList free of duplicate ids.
            if (!happendList.Contains(activeGuide.id))
            {
                happendList.Add(activeGuide.id);
            }
            // Unlike CompleteActiveGuide, this records the id only locally, and picks no next
            // guide; because activeGuide is cleared, a later StartGuide has nothing to rerun.
            BreakTaskGuide();
            activeGuide = null;
        }
    }

    /// <summary>
    /// 去掉所有 CG 引导（跳过 CG 后它们不再触发）
    /// </summary>
    public void RemoveAllCGGuide()
    {
        // Keys are gathered first and removed in a second loop, so guideMapper is not changed
        // while it is being enumerated.
        List<string> cgGuides = new List<string>();
        foreach (KeyValuePair<string, Guide> pair in guideMapper)
        {
            if (pair.Value.CG != 0)
            {
                cgGuides.Add(pair.Key);
            }
        }
        foreach (string key in cgGuides)
        {
            guideMapper.Remove(key);
            // Each removed id is also marked as happened, so NextGuide skips it too, because
            // NextGuide reads the Guide table rather than guideMapper.
            if (!happendList.Contains(key))
            {
                happendList.Add(key);
            }
        }
    }

    /// <summary>
    /// 网络操作的结果到了：成功，且是当前引导等的操作（Guide.operateType），且引导正停在 step 等玩家操作时，引导走到下一步
    /// </summary>
    public void NetOperateDetect(int result, GuideStep step, NetOperateType operateType)
    {
        // A nonzero result is a failed operation. Replies for any operation other than the one
        // named by the active guide's operateType are ignored.
        if (result != 0 || activeGuide == null || activeGuide.operateType != (int)operateType)
        {
            return;
        }
        // The guide advances from the caller's step, not from the current one, and only while
        // IsGuideStepWaitPlayerInput accepts that step. Example: a result of 0 for the awaited
        // operation with step02 sets step02 + 1.
        if (IsGuideStepWaitPlayerInput(step))
        {
            SetGuideStep(step + 1);
        }
    }

    #endregion

    #region 引导

    /// <summary>
    /// 引导免费完成建筑（加速引导，能免费时走免费加速）
    /// </summary>
    public void GuideFreeBuilding(string buildingId)
    {
        GuideAccBuilding(buildingId);
    }

    /// <summary>
    /// 引导在世界地图上找到一类物体并点它的按钮
    /// </summary>
    public void GuideGetWorldObj(string worldObjType, string btnKey)
    {
        // Works like GuideWorldObjPart in the other part, but it starts at step01, passes -1 as
        // the level, applies no ownership filter and shows no tip.
        GuideCloseAllDialogs();
        SetGuideStep(GuideStep.step01);
        stepStateMachine = StartCoroutine(GuideGetWorldObjPartCoroutine(worldObjType, -1, WorldBaseObject.WorldObjectBelong.none, btnKey, "none"));
    }

    /// <summary>
    /// 稍等一下再把镜头移到 cameraPos，移完后引导走到 step02
    /// </summary>
    public IEnumerator DelayActiveGuideCo(float cameraPos)
    {
        // The guide is hung up during the wait and the camera move; step02 is set only from the
        // focus callback, after the camera arrives.
        HangupGuideStep();
        yield return new WaitForSeconds(guideInterval);
        CGWorldTools.SetFocus(cameraPos, () => SetGuideStep(GuideStep.step02));
    }

    #endregion

    #region CG

    /// <summary>
    /// 以一段协程播放 CG：引导从 step01 开始
    /// </summary>
    void StartCG(IEnumerator cgCoroutine)
    {
        // The order matters: dialogs close and the step is set to step01 before the coroutine
        // starts, because the coroutines act only on frames where they see step01.
        GuideCloseAllDialogs();
        SetGuideStep(GuideStep.step01);
        stepStateMachine = StartCoroutine(cgCoroutine);
    }

    /// <summary>
    /// 播放世界地图上的一段 CG 动画，播完后引导挂起等下一步
    /// </summary>
    IEnumerator WorldCGCoroutine(string animationName)
    {
        while (true)
        {
            // The loop runs until the coroutine is stopped. On any frame that finds step01 it
            // starts the animation, with HangupGuideStepUnexpect as the animation's callback, and
            // then calls HangupGuideStep.
            if (guideStep == GuideStep.step01)
            {
                CGWorldManager.PlayWorldWarCG(animationName, HangupGuideStepUnexpect);
                HangupGuideStep();
            }
            yield return null;
        }
    }

    /// <summary>
    /// 小地图的设定 CG
    /// </summary>
    IEnumerator SettingCGCoroutine()
    {
        while (true)
        {
            if (guideStep == GuideStep.step01)
            {
                CGSmallMapManager.PlaySettingCG(HangupGuideStepUnexpect);
                HangupGuideStep();
            }
            yield return null;
        }
    }

    /// <summary>
    /// 战斗结束，强光过场后切回世界地图
    /// </summary>
    IEnumerator SwitchToWorldCoroutine()
    {
        while (true)
        {
            if (guideStep == GuideStep.step01)
            {
                CGStrongLightManager.PlayStrongLightCG2World(HangupGuideStepUnexpect);
                HangupGuideStep();
            }
            yield return null;
        }
    }

    public void SettingCG()
    {
        StartCG(SettingCGCoroutine());
    }

    public void WorldCG1()
    {
        StartCG(WorldCGCoroutine("cgmap1"));
    }

    public void WorldCG2()
    {
        StartCG(WorldCGCoroutine("cgmap2"));
    }

    public void WorldCG3()
    {
        StartCG(WorldCGCoroutine("cgmap3"));
    }

    /// <summary>
    /// 战斗 CG 第 type 段（动画 "cgworld" + type；第 5 段起见 BGuide.CGSteps 的 guideCG*）
    /// </summary>
    public void WorldWarCG(string type)
    {
        // Example: type "3" plays the animation cgworld3. Parts 5 to 9 do not come here; they use
        // their own coroutines.
        StartCG(WorldCGCoroutine("cgworld" + type));
    }

    public void WorldWarCG1()
    {
        WorldWarCG("1");
    }

    public void WorldWarCG2()
    {
        WorldWarCG("2");
    }

    public void WorldWarCG3()
    {
        WorldWarCG("3");
    }

    public void WorldWarCG4()
    {
        WorldWarCG("4");
    }

    public void WorldWarCG5()
    {
        // From part 5 on, the number passed to the guideCG coroutines matches the part number.
        StartCG(guideCG(5));
    }

    public void WorldWarCG6()
    {
        StartCG(guideCG6(6));
    }

    public void WorldWarCG7()
    {
        StartCG(guideCG7(7));
    }

    public void WorldWarCG8()
    {
        StartCG(guideCG8(8));
    }

    public void WorldWarCG9()
    {
        StartCG(guideCG9(9));
    }

    public void CGSwitchToWorld()
    {
        StartCG(SwitchToWorldCoroutine());
    }

    /// <summary>
    /// 进入战场：强光过场
    /// </summary>
    public void CGSwitchToWar()
    {
        StartCG(NewGuideStrongLightCG(0));
    }

    /// <summary>
    /// 战斗结算界面
    /// </summary>
    public void CGShowFightReward()
    {
        StartCG(guideFightRewardCG(0));
    }

    /// <summary>
    /// 切到主城，进入建筑 buildingName
    /// </summary>
    public void CGGotoCastle(string buildingName)
    {
        StartCG(guideEnterBuilding(buildingName));
    }

    #endregion
}
