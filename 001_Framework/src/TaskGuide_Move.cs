/*
 * Guides the player from wherever they are to a nearby world-map object of their own side, then to
 * button btn0_1 in its info panel. WorldFindAndTapTarget polls the shared guideStep every pass.
 * branch01 picks the route, and branch02 presses the HUD world button when the player is still in
 * the city, resuming at step01 once the scene transition's completion callback fires. step01 moves
 * the view to the nearest matching object, step03 highlights the panel button, and branch03 and
 * branch04 show a dialogue line (content1 or content2) before resuming at step01 or step03. After
 * each pass, a check ends the guide if the player closes the panel while step03 waits for input.
 */
using UnityEngine;
using System.Collections;
using Framework;

/// <summary>
/// 位置相关教学
/// 移动到点
/// </summary>
partial class TaskGuide : MonoBehaviour
{
    /// <summary>
    /// 前往-沙盘-地图对象-特定对象
    /// </summary>
    IEnumerator WorldFindAndTapTarget(string worldObjType, int targetLevel, string prefabName, string name,
           string content1, string content2, string headIcon)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.branch01:
                    if (ASceneManager.Instance.isInCity)
                    {
                        //判断玩家当前是否在城市中，如果是则将分支跳转到备选方案
                        SetGuideStep(GuideStep.branch02);
                    }
                    else
                    {
                        //如果不在城市中则将分支跳转到正常流程
                        SetGuideStep(GuideStep.step01);
                    }
                    break;
                case GuideStep.branch02:
                    // Acts only while still in the city and the HUD is not out. If the player is
                    // already in the world, this step does nothing and keeps being polled, because
                    // the only move to step01 comes from the cutscene callback.
                    if (ASceneManager.Instance.isInCity)
                    {
                        if(!ViewHUDLogic.Instance.isOut)
                        {
                            SetPlayerInput(false);
                            // Assigned with =, so it replaces any callback already stored on
                            // ASceneManager; the click callback below is empty, so the step change
                            // comes from here.
                            ASceneManager.onCutscenesCloseComplete = () =>
                            {
                                SetGuideStep(GuideStep.step01);
                                HangupGuideStep();
                            };
                            ClickButton("HUD(Clone)", "btn_world", 0, 200, () => {
                            });
                            WaitPlayerInput();
                        }
                    }
                    break;
                case GuideStep.branch03:
                    {
                        SetPlayerInput(false);
                        Dialogue(prefabName, name, content1, headIcon, () =>
                        {
                            SetGuideStep(GuideStep.step01);
                            HangupGuideStep();
                        });
                        WaitPlayerInput();                       
                    }
                    break;
                case GuideStep.branch04:
                    {
                    SetPlayerInput(false);
                        Dialogue(prefabName, name, content2, headIcon, () =>
                        {
                            SetGuideStep(GuideStep.step03);
                            HangupGuideStep();
                        });
                        WaitPlayerInput();                   
                    }
                    break;
                case GuideStep.step01:
                    {
                        if (ASceneManager.Instance.isInWorld && !ViewHUDLogic.Instance.isOut)
                        {
                            SetPlayerInput(false);
                            //寻找目标物体
                            yield return new WaitForSeconds(guideStepInterval + 0.5f);
                            // Searches only objects of the given type and level that belong to the
                            // player (WorldObjectBelong.mine). Success jumps to step03 and sets
                            // isInView; failure ends the guide. HangupGuideStep runs right after
                            // the search starts, not in its callback.
                            GuideWorldMoveToNear(worldObjType, targetLevel, WorldBaseObject.WorldObjectBelong.mine, ()=>
                            {
                                SetGuideStep(GuideStep.step03);
                                //目标物体移动到中心位置
                                ViewWorldObjectLogic.isInView = true;
                            }, () => { BreakTaskGuide(); });
                            HangupGuideStep();
                        }
                        // This extra yield makes a step01 pass last one frame longer than other
                        // steps, whether or not the search started.
                        yield return null;
                    }
                    break;
                case GuideStep.step02:
                    {
                        if (ASceneManager.Instance.isInWorld && !ViewHUDLogic.Instance.isOut)
                        {
                            SetPlayerInput(false);
                            yield return new WaitForSeconds(guideStepInterval + 0.5f);
                            //目标物体移动到中心位置
                            ViewWorldObjectLogic.isInView = true;
                            ShowView("modulesDialogWorld", () =>
                            {
                                ClickButton("modulesDialogWorld12(Clone)", "btn0_1", 0, 200, () =>
                                {
                                });
                                WaitPlayerInput();
                            }, null);
                            WaitPlayerInput();
                        }
                    }
                    break;
                case GuideStep.step03:
                    {
                        // The panel is checked before the interval wait and not again after it, so
                        // a close during the wait is left to the check after the switch.
                        if (IsCurrentDialogValid("modulesDialogWorld") && IsCurrentDialogOpend())
                        {
                            yield return new WaitForSeconds(guideStepInterval);
                            //触发点击沙盘-地图对象-打开地图对象面板-点击面板的  btn0_1 按钮
                            ClickButton("modulesDialogWorld12(Clone)", "btn0_1", 0, 200, () =>
                            {
                                WaitPlayerInput();
                            });
                            WaitPlayerInput();
                        }
                    }
                    break;
            }
            //选择引导结束的方式(不能把这一步去掉)
            yield return null;
            //如果玩家点击沙盘按钮步骤需要等待玩家输入，并且此时点击沙盘按钮打开的区域对象面板已经被关闭说明玩家输入有误，引导必须终止
            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("modulesDialogWorld"))
            {
                BreakTaskGuide();
            }
            yield return null;
        }
    }
}
