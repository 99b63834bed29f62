/*
 * Scripted tutorial flows for TaskGuide, each a coroutine that polls the shared guideStep field in
 * an endless loop and runs the UI action for the current step. Actions include moving to a
 * building, opening its module list, pointing at a named button inside a cloned dialog, or waiting
 * for a dialog to close. After each action the loop yields a frame, then checks whether the dialog
 * a waiting step depends on is still current. In most flows a lost dialog clears the indicator and
 * hangs the step up; once the HUD is current again, all dialogs are closed and the flow restarts
 * at step01. The building-acceleration flow abandons the guide instead, and the scene-switch and
 * rename flows have no such checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class TaskGuide : MonoBehaviour
{
    /// <summary>
    /// Guides the player from a building to modules_03 in its module list, then to the accelerate
    /// button of the confirmation dialog. Each pass runs the case for guideStep, yields a frame,
    /// runs the checks below and yields again, so a step's action repeats every two frames for as
    /// long as guideStep still holds it.
    /// </summary>
    IEnumerator map02(BuildingInfo buildingInfo)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    // Player input is switched off here and at the start of each guided action.
                    SetPlayerInput(false);

                    // The completion callbacks passed throughout this file are empty, so nothing
                    // runs when the action finishes.
                    MoveToBuilding(buildingInfo, () =>
                    {
                    });

                    HangupGuideStep();

                    break;

                case GuideStep.step02:
                    SetPlayerInput(false);

                    ShowModuleList(buildingInfo, () =>
                    {
                    }, 0);

                    HangupGuideStep();
                    break;

                case GuideStep.step03:
                    SetPlayerInput(false);

                    // Points at modules_03 inside the cloned modules dialog, then waits for the
                    // player.
                    ClickButton("modulesDialog(Clone)", "modules_03", 0, 200, () =>
                    {
                    });
                    WaitPlayerInput();

                    break;

                case GuideStep.step04:
                    // Acts only when the confirmation dialog is both current and opened; until
                    // then this case does nothing and is retried on the next pass.
                    if (IsCurrentDialogValid("secondConfirmation") && IsCurrentDialogOpend())
                    {
                        SetPlayerInput(false);

                        ClickButton("secondConfirmation(Clone)", "btn_accelerate", 0, 200, () =>
                        {
                        });
                        WaitPlayerInput();
                    }
                    break;
            }

            yield return null;

            // If the dialog a waiting step depends on is no longer current, the indicator is
            // removed and the flow is hung up unexpectedly rather than left pointing at a button
            // that is gone.
            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("modulesDialog"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }

            if (IsGuideStepWaitPlayerInput(GuideStep.step04) && !IsCurrentDialogValid("secondConfirmation"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }

            // Recovery: once the hung-up flow sees HUD as the current dialog, it closes all guide
            // dialogs and restarts at step01. For example, leaving the modules dialog during
            // step03 sends the flow back to moving to the building.
            if (guideStep == GuideStep.hangupUnexpect && Framework.AUIManager.GetCurrentDialog().dialogName == "HUD")
            {
                GuideCloseAllDialogs();

                SetGuideStep(GuideStep.step01);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Two-step variant: move to the building, then point at its bubble. The only failure check is
    /// that HUD stays the current dialog while step02 waits.
    /// </summary>
    IEnumerator map03(BuildingInfo buildingInfo)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);

                    MoveToBuilding(buildingInfo, () =>
                    {
                    });

                    HangupGuideStep();

                    break;

                case GuideStep.step02:
                    SetPlayerInput(false);

                    ClickBuildingBubble(buildingInfo, 0, 200, () =>
                    {
                    });

                    WaitPlayerInput();
                    break;
            }

            yield return null;

            if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("HUD"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }

            if (guideStep == GuideStep.hangupUnexpect && Framework.AUIManager.GetCurrentDialog().dialogName == "HUD")
            {
                GuideCloseAllDialogs();

                SetGuideStep(GuideStep.step01);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Picks a starting branch from the building's state before the common module path. branch01
    /// accelerates construction, branch02 accelerates training, branch03 moves to a building with
    /// soldiers to collect, and otherwise the flow falls through to step01. Each SetGuideStep takes
    /// effect on the next pass, two frames later.
    /// </summary>
    IEnumerator F1049_N1CN__03031401(BuildingInfo buildingInfo)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.branch01:
                    if (IsThisBuildingBuilding(buildingInfo.dataBaseId))
                    {
                        // Repeated on every pass for as long as guideStep stays branch01; the
                        // second argument is 1 here and 2 in the training case.
                        GuideAccBuilding(buildingInfo.buildingID,1);
                    }
                    else
                    {
                        SetGuideStep(GuideStep.branch02);
                    }

                    break;
                case GuideStep.branch02:
                    if (IsBuildingTraining(buildingInfo))
                    {
                        GuideAccBuilding(buildingInfo.buildingID,2);
                    }
                    else
                    {
                        SetGuideStep(GuideStep.branch03);
                    }

                    break;
                case GuideStep.branch03:
                    if(HasSoldiersCollect(buildingInfo))
                    {
                        MoveToBuilding(buildingInfo, () => 
                        {
                        });

                        HangupGuideStep();
                    }
                    else
                    {
                        SetGuideStep(GuideStep.step01);
                    }

                    break;

                    //领取士兵
                case GuideStep.branch04:
                    // No case in this method sets branch04; when it is set, this points at the
                    // building's bubble.
                    ClickBuildingBubble(buildingInfo, 0, 200, () =>
                    {
                    });
                    HangupGuideStep();
                    break;

                case GuideStep.step01:
                    ShowModuleList(buildingInfo, () =>
                    {
                    },0);

                    HangupGuideStep();
                    break;

                case GuideStep.step02:
                    // The delay runs on every pass of this step, so while the modules dialog is
                    // not yet current, each retry costs guideStepInterval plus two frames.
                    yield return new WaitForSeconds(guideStepInterval);

                    if(IsCurrentDialogValid("modulesDialog"))
                    {
                        // This is the only call here that passes a shape, BtnShapeType.rect.
                        ClickButton("modulesDialog(Clone)", "modules_01", 0, 200, () =>
                          {
                          },BtnShapeType.rect);

                        WaitPlayerInput();
                    }

                    break;

                case GuideStep.step03:
                    yield return new WaitForSeconds(guideStepInterval);

                    // Checks the prerequisite for the next level; for example, a building at level
                    // 3 is checked for level 4. If it is missing, the guide is abandoned instead
                    // of pointing at the training button.
                    if(HasPreBuilding(buildingInfo.buildingID, buildingInfo.level+1))
                    {  
                       if (IsCurrentDialogValid("levelUpDialog"))
                        {
                            ClickButton("levelUpDialog(Clone)", "btn_training", 0, 200, () =>
                            {
                            });

                            WaitPlayerInput();
                        }
                    }
                    else
                    {
                        BreakTaskGuide();
                    }

                    break;
            }

            yield return null;

            // Unlike the flows with recovery, leaving either dialog while waiting ends the guide
            // through BreakTaskGuide and never restarts it.
            if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("modulesDialog"))
            {
                BreakTaskGuide();
            }

            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("levelUpDialog"))
            {
                BreakTaskGuide();
            }

            yield return null;
        }
    }

    /// <summary>
    /// Sends the player from the city to the world through the HUD's world button. It acts only
    /// while in the city with the HUD not out, and has no exit checks, so it keeps polling every
    /// two frames until guideStep changes.
    /// </summary>
    IEnumerator F1049_N1IN__03021401()
    {
        while (true)
        {
            switch(guideStep)
            {
                //切换世界
                case GuideStep.gotoWorld01:
                    if (ASceneManager.Instance.isInCity && !ViewHUDLogic.Instance.isOut)
                    {
                        SetPlayerInput(false);
                        // Assigning here replaces any callback already stored in
                        // ASceneManager.onCutscenesCloseComplete with an empty one.
                        ASceneManager.onCutscenesCloseComplete = () =>
                        {
                        };

                        ClickButton("HUD(Clone)", "btn_world", 0, 200, () =>
                        {
                        });

                        WaitPlayerInput();

                    }
                    break;

            }

            yield return null;

            yield return null;
        }
    }

    //切换内城
    IEnumerator F1049_N1IN__02991401()
    {
        // Mirror of the world switch: in the world with the HUD not out, it clears the cutscene
        // callback and points at the HUD's city button.
        while (true)
        {
            switch (guideStep)
            {
                //切换内城
                case GuideStep.step01:
                    if (ASceneManager.Instance.isInWorld && !ViewHUDLogic.Instance.isOut)
                    {
                        SetPlayerInput(false);
                        ASceneManager.onCutscenesCloseComplete = () =>
                        {
                        };

                        ClickButton("HUD(Clone)", "btn_city", 0, 200, () =>
                        {
                        });

                        WaitPlayerInput();

                    }
                    break;
            }

            yield return null;

            yield return null;
        }
    }

    //change player name
    IEnumerator F1049_N1CN__03041401()
    {
        // Opens the rename view directly with no dialog or HUD checks, then waits on the player
        // from the first pass.
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);
                    ShowView("heroInfo_rename",null, () =>
                    {
                    });

                    WaitPlayerInput();

                    break;

            }

            yield return null;

            yield return null;
        }
    }

    /// <summary>
    /// Leads from the HUD's hero button through hero_info and heroInfo_view to the head-change
    /// view, then waits for that view to close. The HUD click passes 1 where every other
    /// ClickButton call in this file passes 0.
    /// </summary>
    IEnumerator F1049_N1CN__03051401()
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        SetPlayerInput(false);

                        ClickButton("HUD(Clone)", "btn_heroInfo", 1, 200, () =>
                        {
                        });

                        WaitPlayerInput();
                    }
                    
                    break;

                case GuideStep.step02:
                    // This log runs on every pass of step02, including passes where hero_info is
                    // not ready yet.
                    Framework.ADebug.Log("open hero_info start****************");
                    if (IsCurrentDialogValid("hero_info") && IsCurrentDialogOpend())
                    {
                        Framework.ADebug.Log("open hero_info copmplete****************");


                        SetPlayerInput(false);

                        ClickButton("hero_info(Clone)", "btn_heroInfo", 0, 200, () =>
                        {
                        });

                        WaitPlayerInput();
                    }
                    break;

                case GuideStep.step03:
                    if (IsCurrentDialogValid("heroInfo_view") && IsCurrentDialogOpend())
                    {
                        SetPlayerInput(false);

                        ClickButton("heroInfo_view(Clone)", "btn_replace", 0, 200, () =>
                        {
                        });

                        WaitPlayerInput();
                    }

                    break;

                case GuideStep.step04:
                    if (IsCurrentDialogValid("heroInfo_changeHeadView") && IsCurrentDialogOpend())
                    {
                        SetPlayerInput(false);


                        // Instead of pointing at a button, this step waits for the head-change
                        // view to be closed.
                        WaitDialogClose("heroInfo_changeHeadView", () =>
                        {
                        });

                        WaitPlayerInput();
                    }

                    break;


            }

            yield return null;

            // Each of the three waiting steps is tied to the dialog it expects; leaving any of
            // them hangs the flow up until the HUD is current again.
            if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("hero_info"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }

            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("heroInfo_view"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }

            if (IsGuideStepWaitPlayerInput(GuideStep.step04) && !IsCurrentDialogValid("heroInfo_changeHeadView"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }

            if (guideStep == GuideStep.hangupUnexpect && Framework.AUIManager.GetCurrentDialog().dialogName == "HUD")
            {
                GuideCloseAllDialogs();

                SetGuideStep(GuideStep.step01);
            }

            yield return null;
        }
    }

    //查看城防
    IEnumerator map0A(string buildingId)
    {
        // Opens the module list by building id, then guides to modules_02 and then to the
        // add-defense button of the city defense view.
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);

                    ShowModuleList(buildingId, () =>
                    {
                    }, 0);

                    HangupGuideStep();
                    break;

                case GuideStep.step02:
                    SetPlayerInput(false);

                    // Input is already off before this delay, so the wait of guideStepInterval
                    // passes with input disabled.
                    yield return new WaitForSeconds(guideStepInterval);

                    ClickButton("modulesDialog(Clone)", "modules_02", 0, 200, () =>
                    {
                    });

                    WaitPlayerInput();
                    break;

                case GuideStep.step03:
                    // The defense view must be both current and opened before the delay and the
                    // click; otherwise the step is retried on the next pass.
                    if (IsCurrentDialogValid("cityDefenseView") && IsCurrentDialogOpend())
                    {
                        SetPlayerInput(false);

                        yield return new WaitForSeconds(guideStepInterval);

                        ClickButton("cityDefenseView(Clone)", "btn_addDefense", 0, 200, () =>
                        {
                        });

                        WaitPlayerInput();
                    }
                    break;
            }

            yield return null;

            if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("modulesDialog"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }

            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("cityDefenseView"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }

            if (guideStep == GuideStep.hangupUnexpect && Framework.AUIManager.GetCurrentDialog().dialogName == "HUD")
            {
                GuideCloseAllDialogs();

                SetGuideStep(GuideStep.step01);
            }

            yield return null;
        }
    }


    //士兵技能
    IEnumerator F1049_N1NC__03031401(string buildingId)
    {
        // Same shape as the defense flow, but using modules_03 and ending by waiting for the
        // soldier skill view to close. soldieerSkill_view is used as written here and in the check
        // below, so both must match the dialog's name.
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);

                    ShowModuleList(buildingId, ()=> 
                    {
                    }, 0);

                    HangupGuideStep();
                    break;

                case GuideStep.step02:
                    SetPlayerInput(false);

                    yield return new WaitForSeconds(guideStepInterval);

                    ClickButton("modulesDialog(Clone)", "modules_03", 0, 200, () =>
                    {
                    });

                    WaitPlayerInput();
                    break;

                case GuideStep.step03:
                    if (IsCurrentDialogValid("soldieerSkill_view") && IsCurrentDialogOpend())
                    {
                        SetPlayerInput(false);

                        WaitDialogClose("soldieerSkill_view", () =>
                        {
                        });

                        WaitPlayerInput();
                    }
                    break;
            }

            yield return null;

            if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("modulesDialog"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }

            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("soldieerSkill_view"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }

            // Recovery matches the other flows: once the HUD is current again, guide dialogs are
            // closed and the flow restarts at step01.
            if (guideStep == GuideStep.hangupUnexpect && Framework.AUIManager.GetCurrentDialog().dialogName == "HUD")
            {
                GuideCloseAllDialogs();

                SetGuideStep(GuideStep.step01);
            }

            yield return null;
        }
    }
}
