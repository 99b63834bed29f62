/*
 * Runs scripted guide and cutscene sequences as coroutines that re-read guideStep on every pass
 * and branch on it. Each public entry point closes all dialogs, sets step01 and keeps its
 * coroutine in stepStateMachine. Callbacks handed to the dialogue, button and world helpers call
 * SetGuideStep, which moves the sequence on. Player input is switched off while a step runs. The
 * loops have no exit of their own, and a case that finishes with guideStep unchanged runs again on
 * the next pass.
 */
using Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static Framework.Dialog;
using UnityEngine.EventSystems;

public partial class TaskGuide : MonoBehaviour
{
    /// <summary>
    /// 这个值会影响到引导特效的循环时间
    /// </summary>
    public float sparkLoopTime = 3f;

    /// <summary>
    /// 引导的状态
    /// 有些复杂的任务引导状态不能用简单的ActiveGuide来判断，因为状态设置和结束条件时间是异步的
    /// 用这个guideState状态来表示 业务代码需求 的状态
    /// </summary>
    [SerializeField]
    GuideState _guideState = GuideState.none;

    /// <summary>
    /// key是引导任务的跟key
    /// </summary>
    Dictionary<string, Guide> guideMapper = new Dictionary<string, Guide>();

    string spawnGuideId = string.Empty;

    Guide activeGuide = null;

    /// <summary>
    /// 这个变量的改变，显著改变了程序流程
    /// </summary>
    [SerializeField]
    GuideStep guideStep = GuideStep.prepare;

    private TaskStep taskStep = TaskStep.prepare;

    /// <summary>
    /// 几步引导的执行，当前引导的步数
    /// </summary>
    int guideStepCount = 0;

    /// <summary>
    /// 引导任务的间隔，用作引导任务开始前，稍微延时，保证UI整齐界面平滑
    /// </summary>
    float guideInterval = 0.5f;

    /// <summary>
    /// Base delay between steps; other waits are multiples of it, e.g. 0.3 × 5 = 1.5 s and 0.3 × 3
    /// = 0.9 s.
    /// </summary>
    float guideStepInterval = 0.3f;

    GameObject arrowGo = null;
    GuideMask guideMask = null;

    /// <summary>
    /// 弱引导的缓存
    /// </summary>
    List<string> weakGuideCache = new List<string>();

    float responseWaitTime = 0f;

    DG.Tweening.Sequence activeGuideCompleteSequence = null;


    #region 跟随镜头演示CG流程

    /// <summary>
    /// 根据id把对应城堡依次落下，落下结束后返回HUD主界面
    /// </summary>
    /// <param name="castleId"></param>
    public void CGLoseFocus(string castleId)
    {
        // Dialogs are closed and the step set before the coroutine starts, so its first pass
        // already lands in step01.
        GuideCloseAllDialogs();
        SetGuideStep(GuideStep.step01);

        stepStateMachine = StartCoroutine(CGLoseFocusCoroutine());
    }

    IEnumerator CGLoseFocusCoroutine()
    {
        string dailogtalk = string.Empty;

        // Polls guideStep once per frame; nothing inside the switch leaves the loop, since break
        // only ends the switch.
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);
                    yield return new WaitForSeconds(guideStepInterval);

                    bool focusLost = false;
                    // The camera move reports completion through this callback, and the inner loop
                    // yields a frame at a time until it fires.
                    CGWorldTools.LoseFocus(() => focusLost = true);
                    while (!focusLost)
                    {
                        yield return null;
                    }
                    // Holds the camera for 1.5 s (0.3 × 5) before the dialogue appears.
                    yield return new WaitForSeconds(guideStepInterval * 5f);


                    // The dialogue's completion callback is what moves the sequence to step02.
                    Dialogue("brainwash001_3", dailogtalk, "1291", "GameUI_Icon_Blacksmith2", () => SetGuideStep(GuideStep.step02));
                    WaitPlayerInput();

                    break;
                case GuideStep.step02:
                    SetPlayerInput(false);
                    yield return new WaitForSeconds(guideStepInterval);

                    GuideCloseAllDialogs();
                    Dialogue("brainwash001_4", dailogtalk, "1510", "GameUI_Icon_Blacksmith2", () => SetGuideStep(GuideStep.step03));
                    WaitPlayerInput();
                    break;
                case GuideStep.step03:
                    GuideCloseAllDialogs();

                    // A click on the world button is the only thing that moves this step to
                    // step04.
                    ClickButton("HUD(Clone)", "btn_world", 0, 200, () => { SetGuideStep(GuideStep.step04); });
                    WaitPlayerInput();
                    break;
                case GuideStep.step04:
                    yield return new WaitForSeconds(guideStepInterval);

                    // Step04 ends only once smallMapView is no longer the current dialog; until
                    // then each pass waits 0.3 s and checks again. When it closes, a 0.9 s pause
                    // runs before the guide resets to prepare and completes.
                    if (!IsCurrentDialogValid("smallMapView"))
                    {
                        yield return new WaitForSeconds(guideStepInterval * 3f);

                        SetGuideStep(GuideStep.prepare);
                        ActiveGuideComplete();
                    }
                    break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// 根据位置ID把镜头拉过去
    /// </summary>
    /// <param name="cameraPos"></param>
    public void CGSetFocus(float cameraPos)
    {
        GuideCloseAllDialogs();
        SetGuideStep(GuideStep.step01);

        stepStateMachine = StartCoroutine(CGSetFocusCoroutine(cameraPos));
    }

    IEnumerator CGSetFocusCoroutine(float cameraPos)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);

                    // The timed camera move runs on BGuide's instance, not on this component, so
                    // stopping this coroutine does not stop it.
                    BGuide.instance.StartCoroutine(BGuide.instance.DelayActiveGuideCo(cameraPos));
                    break;
                case GuideStep.step02:
                    ActiveGuideComplete();

                    SetPlayerInput(true);
                    break;
                case GuideStep.hangeup:
                case GuideStep.hangupUnexpect:
                    // Hang-up states are only escalated once more than 5 s have passed since the
                    // level loaded.
                    if(Time.timeSinceLevelLoad > 5f)
                    {
                        // With a 0.3 s interval this trips when the step count reaches 10 (10 ×
                        // 0.3 = 3.0 ≥ 3).
                        if (GetGuideStepCount(guideStep) * guideStepInterval >= 3f)
                        {
                            ADebug.Log("hank3");
                            BGuide.instance.HangupGuideStepUnexpect();
                        }
                    }
                    break;
            }

            yield return null;
        }
    }

    #endregion



    #region 城堡转移到另一个地块上CG

    /// <summary>
    /// 转移城堡到地图所有的中间地块
    /// </summary>
    /// <param name="castleIds"></param>
    public void CGTransferCastle(string castleIds)
    {
        GuideCloseAllDialogs();
        SetGuideStep(GuideStep.step01);

        stepStateMachine = StartCoroutine(CGTransferCastleCoroutine(castleIds));
    }

    IEnumerator CGTransferCastleCoroutine(string castleIds)
    {
        while(true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);

                    // Input is switched back on only from the transfer's completion callback,
                    // together with completing the guide.
                    TransferCastles(castleIds, () =>
                    {
                        ActiveGuideComplete();

                        SetPlayerInput(true);
                    });
                    HangupGuideStep();
                    break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// castleIds is a comma-separated list, and only the part of each entry before ':' is used as
    /// the castle key. For "a:1,b:2", castle a transfers with no callback and castle b gets
    /// onComplete. Keys not in cgWorldCastleMapper are skipped, so onComplete fires only if the
    /// final entry's key is found.
    /// </summary>
    void TransferCastles(string castleIds, Action onComplete)
    {
        var castles = castleIds.Split(',');
        for (int i = 0; i < castles.Length; i++)
        {
            CGWorldCastle cgWorldCastle = null;
            var arr = castles[i].Split(':');
            if (CGWorldManager.cgWorldCastleMapper.TryGetValue(arr[0], out cgWorldCastle))
            {
                if (i < castles.Length - 1)
                {
                    CGWorldTools.TransferCastle(cgWorldCastle, null);
                }
                else
                {
                    CGWorldTools.TransferCastle(cgWorldCastle, onComplete);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// 任务建造建筑中止或者继续
    /// </summary>
    /// <param name="buildingName"></param>
    public void GuideTaskBuilding(string buildingName)
    {
        GuideCloseAllDialogs();
        SetGuideStep(GuideStep.step01);

        stepStateMachine = StartCoroutine(GuideTaskBuildingCoroutine(buildingName));
    }

    IEnumerator GuideTaskBuildingCoroutine(string buildingName)
    {
        while(true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);

                    // The build callback only logs; this step does not advance from it.
                    GuideFindSlotAndBuild(buildingName, () =>
                    {
                        ADebug.Log("开始建造:" + buildingName);
                    });

                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    SetPlayerInput(false);

                    yield return new WaitForSeconds(guideStepInterval);

                    // The button's callback and the line after it both call WaitPlayerInput.
                    ClickButton("buildView(Clone)", "btn_building2", 0, 200, () =>
                    {
                        WaitPlayerInput();
                    });
                    WaitPlayerInput();
                    break;
            }

            // Unlike the other coroutines, this loop advances every 0.3 s rather than every frame.
            yield return new WaitForSeconds(guideStepInterval);

            // While step02 waits for the click, leaving buildView early removes the arrow and mask
            // and marks the step as an unexpected hang-up.
            if (IsGuideStepWaitPlayerInput(GuideStep.step02)
                && !IsCurrentDialogValid("buildView"))
            {
                ClearArrow();
                ClearGuideMask();

                HangupGuideStepUnexpect();
            }

            // 意外挂起后，重置引导阶段
            if(guideStep == GuideStep.hangupUnexpect)
            {
                // Only a return to the HUD restarts the sequence from step01; on any other dialog
                // it stays hung up and is checked again on the next pass.
                if(AUIManager.GetCurrentDialog().dialogName == "HUD")
                {
                    GuideCloseAllDialogs();
                    SetGuideStep(GuideStep.step01);
                }
            }
        }
    }
}
