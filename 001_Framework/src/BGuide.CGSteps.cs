/*
 * Runs scripted guide sequences as Unity coroutines that check the shared guideStep field on each
 * pass and run the action for the current step. Most steps start an asynchronous effect, such as a
 * world-war CG, a strong-light or fight-reward dialog, or a camera move or focus change. They pass
 * it a callback that calls HangupGuideStepUnexpect, then call HangupGuideStep straight away. No
 * loop here ever exits by itself, so the caller has to stop the coroutine. guideEnterBuilding also
 * waits for player clicks and restarts from step01 after an unexpected hang-up while the HUD
 * dialog is current.
 */
using Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class TaskGuide : MonoBehaviour
{
    /// <summary>
    /// Plays the "cgworld5" world-war CG on step01; id is never read. guideCG6 to guideCG10 below
    /// follow the same pattern, and only the CG name changes.
    /// </summary>
    public IEnumerator guideCG(int id)
    {
        while (true)
        {
            // This check runs on every pass, so the play call would repeat on any later frame
            // where guideStep is still step01.
            if (guideStep == GuideStep.step01)
            {
                string name = "cgworld5";
                // The callback handed to the CG player reports back through
                // HangupGuideStepUnexpect. HangupGuideStep is called right after the CG starts,
                // without waiting for that callback.
                Action action = delegate ()
                {
                    HangupGuideStepUnexpect();
                };
                CGWorldManager.PlayWorldWarCG(name, action);
                HangupGuideStep();
            }
            yield return null;
        }
    }
    /// <summary>
    /// Same as guideCG, with "cgworld6"; id is not read.
    /// </summary>
    public IEnumerator guideCG6(int id)
    {
        while (true)
        {
            if (guideStep == GuideStep.step01)
            {
                string name = "cgworld6";
                Action action = delegate ()
                {
                    HangupGuideStepUnexpect();
                };
                CGWorldManager.PlayWorldWarCG(name, action);
                HangupGuideStep();
            }
            yield return null;
        }
    }
    /// <summary>
    /// Same as guideCG, with "cgworld7".
    /// </summary>
    public IEnumerator guideCG7(int id)
    {
        while (true)
        {
            if (guideStep == GuideStep.step01)
            {
                string name = "cgworld7";
                Action action = delegate ()
                {
                    HangupGuideStepUnexpect();
                };
                CGWorldManager.PlayWorldWarCG(name, action);
                HangupGuideStep();
            }
            yield return null;
        }
    }
    /// <summary>
    /// Same as guideCG, with "cgworld8".
    /// </summary>
    public IEnumerator guideCG8(int id)
    {
        while (true)
        {
            if (guideStep == GuideStep.step01)
            {
                string name = "cgworld8";
                Action action = delegate ()
                {
                    HangupGuideStepUnexpect();
                };
                CGWorldManager.PlayWorldWarCG(name, action);
                HangupGuideStep();
            }
            yield return null;
        }
    }
    /// <summary>
    /// Same as guideCG, with "cgworld9".
    /// </summary>
    public IEnumerator guideCG9(int id)
    {
        while (true)
        {
            if (guideStep == GuideStep.step01)
            {
                string name = "cgworld9";
                Action action = delegate ()
                {
                    HangupGuideStepUnexpect();
                };
                CGWorldManager.PlayWorldWarCG(name, action);
                HangupGuideStep();
            }
            yield return null;
        }
    }
    /// <summary>
    /// Same as guideCG, with "cgworld10".
    /// </summary>
    public IEnumerator guideCG10(int id)
    {
        while (true)
        {
            if (guideStep == GuideStep.step01)
            {
                string name = "cgworld10";
                Action action = delegate ()
                {
                    HangupGuideStepUnexpect();
                };
                CGWorldManager.PlayWorldWarCG(name, action);
                HangupGuideStep();
            }
            yield return null;
        }
    }

    /// <summary>
    /// step01 opens the strong-light dialog and starts the strong-light CG once that dialog reports
    /// it has opened. step02 plays the strong-light CG directly. step03 plays the "cgworld2-1"
    /// world CG. id is not read.
    /// </summary>
    public IEnumerator NewGuideStrongLightCG(int id)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    Dialog guideCGDialog2 = AUIManager.OpenDialog("default/Game/Prefabs/UIView/cgStrongLight");
                    // Starting the CG from the opened callback means it plays only after the
                    // dialog exists. HangupGuideStep below runs without waiting for it.
                    guideCGDialog2.AddOpened(delegate (Dialog va)
                    {
                        CGStrongLightManager.PlayStrongLightCG(delegate ()
                        {
                            HangupGuideStepUnexpect();
                        }, null);
                    });
                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    Action action = delegate ()
                    {
                        HangupGuideStepUnexpect();
                    };
                    CGStrongLightManager.PlayStrongLightCG(action, null);
                    HangupGuideStep();
                    break;
                case GuideStep.step03:
                    string name = "cgworld2-1";
                    Action action2 = delegate ()
                    {
                        HangupGuideStepUnexpect();
                    };
                    CGWorldManager.PlayWorldWarCG(name, action2);
                    HangupGuideStep();
                    break;

                default:
                    break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// step01 opens the strong-light dialog and reports back as soon as that dialog has opened.
    /// step02 plays the strong-light-to-world CG.
    /// </summary>
    public IEnumerator guideStrongLightCG(int id)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    Dialog guideCGDialog2 = AUIManager.OpenDialog("default/Game/Prefabs/UIView/cgStrongLight");
                    guideCGDialog2.AddOpened(delegate (Dialog va)
                    {
                        HangupGuideStepUnexpect();
                    });
                    // Called in step01 itself, not from the opened callback, so the server is
                    // informed without waiting for the dialog.
                    CGStrongLightManager.InformServerCGDone();
                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    Action action = delegate ()
                    {
                        HangupGuideStepUnexpect();
                    };
                    CGStrongLightManager.PlayStrongLightCG2World(action);
                    HangupGuideStep();
                    break;

                default:
                    break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// step01 lowers the war music and opens the fight-reward dialog, step02 plays the reward CG,
    /// and step03 collects the fight reward. Each step reports back through
    /// HangupGuideStepUnexpect.
    /// </summary>
    public IEnumerator guideFightRewardCG(int id)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    // Scales the current volume rather than setting it, so 0.5 becomes 0.1.
                    // Nothing in this method restores it, and entering step01 a second time would
                    // bring 0.1 down to 0.02.
                    CGWorldManager.instance.warBGMAudio.volume = CGWorldManager.instance.warBGMAudio.volume * 0.2f;
                    String content = "default/Game/Prefabs/UIView/cgFightReward";
                    Dialog guideCGDialog1 = AUIManager.OpenDialog(content);
                    guideCGDialog1.AddOpened(delegate (Dialog va)
                    {
                        HangupGuideStepUnexpect();
                    });
                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    Action action = delegate ()
                    {
                        HangupGuideStepUnexpect();
                    };
                    CGFightRewardManager.PlayRewardCG(action);
                    HangupGuideStep();
                    break;
                case GuideStep.step03:
                    Action action1 = delegate ()
                    {
                        HangupGuideStepUnexpect();
                    };
                    CGFightRewardManager.GetFightReward(action1);
                    HangupGuideStep();
                    break;

                default:
                    break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// castle and its castleGo must be non-null, because the transform is read each time step01
    /// runs.
    /// </summary>
    public IEnumerator guideMoveCameraToCastle(CGWorldCastle castle)
    {
        while (true)
        {
            if (guideStep == GuideStep.step01)
            {
                var targetTransform = castle.castleGo.transform;
                Action action = delegate ()
                {
                    HangupGuideStepUnexpect();
                };
                CGWorldTools.MoveCameraToCastle(targetTransform, action);
                HangupGuideStep();
            }
            yield return null;
        }
    }
    /// <summary>
    /// Focuses the camera on the given castle's transform during step01.
    /// </summary>
    public IEnumerator guideFocusOnCastle(CGWorldCastle castle)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    var targetTransform = castle.castleGo.transform;
                    Action action = delegate ()
                    {
                        HangupGuideStepUnexpect();
                    };
                    CGWorldTools.FocusOnCastle(targetTransform, action);
                    HangupGuideStep();
                    break;
                default:
                    break;
            }
            // Two yields per pass, so guideStep is checked only every second frame.
            yield return null;
            yield return null;
        }
    }
    /// <summary>
    /// Clears the camera focus on step01 and, like guideFocusOnCastle, polls every second frame.
    /// </summary>
    public IEnumerator guideLoseFocus()
    {
        while (true)
        {
            if (guideStep == GuideStep.step01)
            {
                Action action = delegate ()
                {
                    HangupGuideStepUnexpect();
                };
                CGWorldTools.LoseFocus(action);
                HangupGuideStep();
            }
            yield return null;
            yield return null;
        }
    }
    /// <summary>
    /// An overload that takes a camera position instead of a castle and hands that value to
    /// SetFocus. It polls every frame.
    /// </summary>
    public IEnumerator guideFocusOnCastle(float cameraPos)
    {
        while (true)
        {
            if (guideStep == GuideStep.step01)
            {
                Action action = delegate ()
                {
                    HangupGuideStepUnexpect();
                };
                CGWorldTools.SetFocus(cameraPos, action);
                HangupGuideStep();
            }
            yield return null;
        }
    }

    /// <summary>
    /// castleIds is a comma-separated list of "castleId:waitMilliseconds" pairs, visited in order.
    /// The camera is transferred to each castle after that castle's wait.
    /// </summary>
    public IEnumerator guideMoveCameraToCastles(string castleIds)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    // For example, "a:500,b:1500" gives two entries. The code waits 0.5 s,
                    // transfers to a with no callback, then waits 1.5 s and transfers to b with
                    // the completion callback.
                    string[] targetCastleIds = castleIds.Split(',');
                    for (int i = 0; i < targetCastleIds.Length; i++)
                    {
                        CGWorldCastle targetCastle = null;
                        string[] targetCastleId = targetCastleIds[i].Split(':');
                        // An entry without a ':' part makes index 1 throw, and a non-numeric wait
                        // makes float.Parse throw.
                        float targetCastleWaitTime = float.Parse(targetCastleId[1]);
                        // An id missing from cgWorldCastleMapper is skipped, and so is its wait.
                        if (CGWorldManager.cgWorldCastleMapper.TryGetValue(targetCastleId[0], out targetCastle))
                        {
                            // Milliseconds are divided by 1000, so 1500 gives 1.5 seconds.
                            // guideStep is not rechecked while the coroutine waits here.
                            yield return new WaitForSeconds(targetCastleWaitTime / 1000f);
                            // Only the last entry gets the completion callback. If the last id is
                            // not found in the mapper, no callback is passed for any entry.
                            if (i < targetCastleIds.Length - 1)
                            {
                                CGWorldTools.TransferCastle(targetCastle, null);
                            }
                            else
                            {
                                CGWorldTools.TransferCastle(targetCastle, delegate ()
                                {
                                    HangupGuideStepUnexpect();
                                });
                            }
                        }
                    }
                    // This is reached only after every wait has elapsed, unlike the other steps,
                    // which call HangupGuideStep right after starting their effect.
                    HangupGuideStep();
                    break;

                default:
                    break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// step01 points at the HUD task button. step02 finds a slot and builds buildingName. step03
    /// points at the building button in buildView. The checks after the switch handle the build
    /// view closing and unexpected hang-ups.
    /// </summary>
    public IEnumerator guideEnterBuilding(string buildingName)
    {
        Action action;
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    // While the HUD reports isOut, step01 does nothing and is retried on the next
                    // pass.
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        SetPlayerInput(false);
                        TaskGuide bGuide = this;
                        string gameObjectPath = "HUD(Clone)";
                        string buttonName = "hud_task_btn";
                        int arrowDirection = 0;
                        int offset = 200;
                        // Unlike the other steps, clicking this button moves the guide straight to
                        // step02 instead of hanging up.
                        action = delegate ()
                        {
                            SetGuideStep(GuideStep.step02);
                        };
                        bGuide.ClickButton(gameObjectPath, buttonName, arrowDirection, offset, action);
                        WaitPlayerInput();
                    }
                    break;
                case GuideStep.step02:
                    SetPlayerInput(false);
                    action = delegate
                    {
                        HangupGuideStepUnexpect();
                    };
                    GuideFindSlotAndBuild(buildingName, action);
                    this.HangupGuideStep();
                    break;
                case GuideStep.step03:
                    {
                        SetPlayerInput(false);
                        // Waits guideStepInterval seconds before pointing at the button. guideStep
                        // is not rechecked during this wait.
                        yield return new WaitForSeconds(guideStepInterval);
                        TaskGuide bGuide = this;
                        string gameObjectPath = "buildView(Clone)";
                        string buttonName = "btn_building2";
                        int arrowDirection = 0;
                        int offset = 200;
                        action = delegate
                        {
                            HangupGuideStepUnexpect();
                        };
                        bGuide.ClickButton(gameObjectPath, buttonName, arrowDirection, offset, action);
                        HangupGuideStep();
                    }
                    break;
                default:
                    break;
            }
            yield return null;
            // If step03 is waiting for a click but buildView is no longer a valid dialog, the
            // arrow and mask are cleared and the guide is hung up unexpectedly.
            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("buildView"))
            {
                ClearArrow();
                ClearGuideMask();
                HangupGuideStepUnexpect();
            }
            // After an unexpected hang-up, the sequence restarts at step01 only while HUD is the
            // current dialog, and all guide dialogs are closed first. Otherwise the check simply
            // repeats on the next pass.
            if (guideStep == GuideStep.hangupUnexpect)
            {
                //判断当前GuideDialog
                if (AUIManager.GetCurrentDialog().dialogName == "HUD")
                {
                    GuideCloseAllDialogs();
                    SetGuideStep(GuideStep.step01);
                }
            }
            // With the yield above, each pass takes two frames: the step runs in one and the
            // recovery checks in the next.
            yield return null;
        }
    }
}
