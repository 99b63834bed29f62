using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Framework;
using DG.Tweening;
using UnityEngine.Events;

public partial class TaskGuide : MonoBehaviour
{
    /// <summary>
    /// Each run acts only on the current guideStep and then checks the result. Branch steps choose
    /// the next step through SetGuideStep. Numbered steps point at one control in the
    /// equipment-making flow and put the guide into a wait for player input. After one frame, the
    /// tail breaks the guide if the step is waiting but its expected dialog is no longer current.
    /// Apart from the delays, nothing in the switch loops or retries.
    /// </summary>
    private IEnumerator GuideEquMakeCO(BuildingInfo buildingInfo)
    {
        // Declared outside the switch because the step04 and step05 cases both assign it; it
        // starts as null on every run.
        EquInfoCellMapper tempMapper = null;

        switch (guideStep)
        {
            // Routing order matters. A running build or forge is handled first, then an active
            // equipment collection; only when neither applies does the guide start the hero-info
            // path at step01.
            case GuideStep.branch01:
                {
                    // 当前在升级相关建筑
                    if (IsBuildingBuilding(buildingInfo.buildingID) || IsForgingEqupment(buildingInfo))
                    {
                        // This overload takes the whole BuildingInfo, whereas GuideResearchCO
                        // passes only buildingID.
                        GuideAccBuilding(buildingInfo, 1);
                    }
                    // 装备采集中
                    else if (HasEqupmentCollect(buildingInfo))
                    {
                        // This only switches the step; the move to the building happens in the
                        // branch02 case on a later run.
                        SetGuideStep(GuideStep.branch02);
                    }
                    else
                    {
                        SetGuideStep(GuideStep.step01);
                    }
                }
                break;

            case GuideStep.branch02:
                {
                    // The bubble click is issued from the MoveToBuilding callback, so it only
                    // targets bubble 0 once that callback fires. HangupGuideStep is called right
                    // after MoveToBuilding returns, not from inside the callback.
                    MoveToBuilding(buildingInfo, () =>
                    {
                        ClickBuildingBubble(buildingInfo, 0, 200, null);
                    });

                    HangupGuideStep();
                }
                break;

            case GuideStep.branch03:
                {
                    // Unlike branch02, there is no move first. WaitPlayerInput is only reached
                    // through the ClickButton callback, and the step is hung up straight away.
                    ClickBuildingBubble(buildingInfo, 0, 200, () =>
                    {
                        WaitPlayerInput();
                    });

                    HangupGuideStep();
                }
                break;

            case GuideStep.step01:
                {
                    // When isOut is true, this run does nothing and guideStep is left unchanged.
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        // The third argument is 2 here, while most other calls in this file pass
                        // 0.
                        ClickButton("HUD(Clone)", "btn_heroInfo", 2, 200, () =>
                        {
                            WaitPlayerInput();
                        });
                        // WaitPlayerInput is called once right away and again when ClickButton
                        // invokes its callback. This pairing repeats in every numbered step below.
                        WaitPlayerInput();
                    }
                }
                break;

            case GuideStep.step02:
                {
                    // The guideStepInterval delay runs before the button is looked up; step02 has
                    // no dialog check of its own, and the tail check against hero_info covers it
                    // instead.
                    yield return new WaitForSeconds(guideStepInterval);

                    ClickButton("hero_info(Clone)", "btn_heroEqu_1", 0, 200, () =>
                    {
                        WaitPlayerInput();
                    });
                    WaitPlayerInput();
                }
                break;

            case GuideStep.step03:
                {
                    // Unless EquUnloadView is both current and opened, the run falls through to
                    // the tail checks without acting.
                    if (IsCurrentDialogValid("EquUnloadView") && IsCurrentDialogOpend())
                    {
                        yield return new WaitForSeconds(guideStepInterval);

                        // A null result aborts the whole guide through BreakTaskGuide, rather than
                        // leaving the step waiting.
                        var rectTrans = GetEqupmentMakeBtn();
                        if (rectTrans != null)
                        {
                            ClickButton(rectTrans, 0, 200, () =>
                            {
                                WaitPlayerInput();
                            });
                            WaitPlayerInput();
                        }
                        else
                        {
                            BreakTaskGuide();
                        }
                    }
                }
                break;

            case GuideStep.step04:
                {
                    if (IsCurrentDialogValid("EquSuitDetailsView") && IsCurrentDialogOpend())
                    {
                        yield return new WaitForSeconds(guideStepInterval);

                        // GetComponentInChildren returns the first matching cell found under the
                        // list, so the guide always points at the first entry.
                        tempMapper = ViewEquMakeListLogic.instance.GetComponentInChildren<EquInfoCellMapper>();
                        if (tempMapper != null)
                        {
                            ClickButton(tempMapper.GetComponent<RectTransform>(), 0, 200, () =>
                            {
                                WaitPlayerInput();
                            });
                            WaitPlayerInput();
                        }
                        else
                        {
                            BreakTaskGuide();
                        }
                    }
                }
                break;

            case GuideStep.step05:
                {
                    yield return new WaitForSeconds(guideStepInterval);

                    // Here the instance is checked for null before the search. If the cell exists
                    // but holds no EquOperateCellMapper, the run ends without pointing at anything
                    // and without breaking the guide.
                    tempMapper = ViewEquMakeListLogic.instance != null ? ViewEquMakeListLogic.instance.GetComponentInChildren<EquInfoCellMapper>() : null;
                    if (tempMapper != null)
                    {
                        var operateCell = tempMapper.GetComponentInChildren<EquOperateCellMapper>();
                        if (operateCell != null)
                        {
                            ClickButton(operateCell.btnMake.GetComponent<RectTransform>(), 0, 200, () =>
                            {
                                WaitPlayerInput();
                            });
                            WaitPlayerInput();
                        }
                    }
                    else
                    {
                        BreakTaskGuide();
                    }
                }
                break;

            case GuideStep.step06:
                {
                    // Step06 and step07 both act inside EquMakeView: first btn_make, then
                    // btn_upgrade_completed.
                    if (IsCurrentDialogValid("EquMakeView") && IsCurrentDialogOpend())
                    {
                        yield return new WaitForSeconds(guideStepInterval);

                        ClickButton("EquMakeView(Clone)", "btn_make", 0, 200, () =>
                        {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                }
                break;

            case GuideStep.step07:
                {
                    if (IsCurrentDialogValid("EquMakeView") && IsCurrentDialogOpend())
                    {
                        yield return new WaitForSeconds(guideStepInterval);

                        ClickButton("EquMakeView(Clone)", "btn_upgrade_completed", 0, 200, () =>
                        {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                }
                break;
        }

        // One frame passes before the checks, so a dialog change caused by the player's last
        // action can register first.
        yield return null;

        // Each check pairs a waiting step with the dialog it needs; the dialog names are passed
        // without "(Clone)". Step04 and step05 both need EquSuitDetailsView. For example, if
        // step03 is waiting and EquUnloadView is no longer current, BreakTaskGuide runs. Step01
        // has no check.
        if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("hero_info"))
        {
            BreakTaskGuide();
        }
        if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("EquUnloadView"))
        {
            BreakTaskGuide();
        }
        if (IsGuideStepWaitPlayerInput(GuideStep.step04) && !IsCurrentDialogValid("EquSuitDetailsView"))
        {
            BreakTaskGuide();
        }
        if (IsGuideStepWaitPlayerInput(GuideStep.step05) && !IsCurrentDialogValid("EquSuitDetailsView"))
        {
            BreakTaskGuide();
        }
        if (IsGuideStepWaitPlayerInput(GuideStep.step06) && !IsCurrentDialogValid("EquMakeView"))
        {
            BreakTaskGuide();
        }
        if (IsGuideStepWaitPlayerInput(GuideStep.step07) && !IsCurrentDialogValid("EquMakeView"))
        {
            BreakTaskGuide();
        }

        yield return null;
    }

    /// <summary>
    /// Follows the same per-step pattern for the research flow. techType is used as a button name
    /// inside collegeView, and techId selects a button through GetTechBtn. The literal values
    /// "none" and "any" end the guide at step03 and step04.
    /// </summary>
    private IEnumerator GuideResearchCO(BuildingInfo buildingInfo, string techType, string techId)
    {
        switch (guideStep)
        {
            // A building under construction is accelerated first; otherwise branch02 checks for
            // research in progress before the guide starts at step01.
            case GuideStep.branch01:
                {
                    // 当前在升级相关建筑
                    if (IsBuildingBuilding(buildingInfo.buildingID))
                    {
                        GuideAccBuilding(buildingInfo.buildingID, 1);
                    }
                    else
                    {
                        SetGuideStep(GuideStep.branch02);
                    }
                }
                break;

            case GuideStep.branch02:
                {
                    // This calls GuideAccBuilding with 2, whereas branch01 passes 1 for the same
                    // building ID.
                    if (IsResearchingTech(buildingInfo))
                    {
                        GuideAccBuilding(buildingInfo.buildingID, 2);
                    }
                    else
                    {
                        SetGuideStep(GuideStep.step01);
                    }
                }
                break;

            case GuideStep.step01:
                {
                    // The modules_02 click is issued only from the ShowModuleList callback, and
                    // HangupGuideStep is called without waiting for it.
                    ShowModuleList(buildingInfo.buildingID, () =>
                    {
                        ClickButton("modulesDialog(Clone)", "modules_02", 0, 200, () =>
                        {
                            WaitPlayerInput();
                        });
                    });

                    HangupGuideStep();
                }
                break;

            case GuideStep.step02:
                {
                    yield return new WaitForSeconds(guideStepInterval);

                    // The same modules_02 button is targeted again here, after the
                    // guideStepInterval delay.
                    ClickButton("modulesDialog(Clone)", "modules_02", 0, 200, () =>
                    {
                        WaitPlayerInput();
                    });
                    WaitPlayerInput();
                }
                break;

            case GuideStep.step03:
                {
                    yield return new WaitForSeconds(guideStepInterval);

                    // The exact string "none" is compared, and it aborts the guide instead of
                    // pointing at a button.
                    if (techType == "none")
                    {
                        BreakTaskGuide();
                    }
                    else
                    {
                        ClickButton("collegeView(Clone)", techType, 0, 200, () =>
                        {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                }
                break;

            case GuideStep.step04:
                {
                    yield return new WaitForSeconds(guideStepInterval);

                    // The exact string "any" ends the guide here. A techId with no matching button
                    // also ends it through the null branch below.
                    if (techId == "any")
                    {
                        BreakTaskGuide();
                    }
                    else
                    {
                        var rectTrans = GetTechBtn(techId);
                        if (rectTrans != null)
                        {
                            ClickButton(rectTrans, 0, 200, () =>
                            {
                                WaitPlayerInput();
                            });
                            WaitPlayerInput();
                        }
                        else
                        {
                            BreakTaskGuide();
                        }
                    }
                }
                break;

            case GuideStep.step05:
                {
                    // The button is only targeted when researchTechLevelUp is current and opened;
                    // otherwise the step is left as it is.
                    if (IsCurrentDialogValid("researchTechLevelUp") && IsCurrentDialogOpend())
                    {
                        yield return new WaitForSeconds(guideStepInterval);

                        ClickButton("researchTechLevelUp(Clone)", "btn_study", 0, 200, () =>
                        {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                }
                break;
        }

        yield return null;

        // Only step02 to step04 are checked. Step04 is checked against researchTechView, not
        // collegeView, so the check passes only once the tech view has replaced the college view.
        if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("modulesDialog"))
        {
            BreakTaskGuide();
        }
        if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("collegeView"))
        {
            BreakTaskGuide();
        }
        if (IsGuideStepWaitPlayerInput(GuideStep.step04) && !IsCurrentDialogValid("researchTechView"))
        {
            BreakTaskGuide();
        }

        yield return null;
    }

    /// <summary>
    /// The type argument is not read in this body. Unlike the other guides, no dialog checks follow
    /// the switch, so a closed dialog never breaks this guide.
    /// </summary>
    private IEnumerator GuideMailCO(string type)
    {
        switch (guideStep)
        {
            case GuideStep.step01:
                {
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        // Player input is turned off before pointing at the mail button, and the
                        // same happens before waiting on mail_view in step02.
                        SetPlayerInput(false);
                        ClickButton("HUD(Clone)", "btn_mail", 0, 200, () =>
                        {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                }
                break;

            case GuideStep.step02:
                {
                    if (IsCurrentDialogValid("mail_view") && IsCurrentDialogOpend())
                    {
                        SetPlayerInput(false);
                        // WaitPlayerInput is reached immediately and again from WaitDialogClose
                        // once mail_view closes.
                        WaitDialogClose("mail_view", () =>
                        {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                }
                break;
        }

        yield return null;

        yield return null;
    }

    /// <summary>
    /// The VIP flow opens VIP_view from the HUD, presses its activate button, then waits for
    /// resPropsView to close. Only step02 and step03 are checked afterwards.
    /// </summary>
    private IEnumerator GuideVIPCO(string type)
    {
        switch (guideStep)
        {
            case GuideStep.step01:
                {
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        ClickButton("HUD(Clone)", "btn_vip", 2, 200, () =>
                        {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                }
                break;

            case GuideStep.step02:
                {
                    yield return new WaitForSeconds(guideStepInterval);

                    // This is the only ClickButton call in the file that passes 1 and 350 in place
                    // of 0 and 200.
                    ClickButton("VIP_view(Clone)", "activatebtn_main", 1, 350, () =>
                    {
                        WaitPlayerInput();
                    });
                    WaitPlayerInput();
                }
                break;

            case GuideStep.step03:
                {
                    if (IsCurrentDialogValid("resPropsView") && IsCurrentDialogOpend())
                    {
                        SetPlayerInput(false);
                        // Input is disabled here too, so this step only continues through the
                        // dialog-close callback or the immediate WaitPlayerInput below.
                        WaitDialogClose("resPropsView", () =>
                        {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                }
                break;
        }

        yield return null;

        if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("VIP_view"))
        {
            BreakTaskGuide();
        }
        if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("resPropsView"))
        {
            BreakTaskGuide();
        }

        yield return null;
    }

    /// <summary>
    /// The HUD flow opens the build panel, unlocks the first locked building cell it finds, then
    /// presses the first use button in CityBuffPropView. No dialog checks follow the switch.
    /// </summary>
    private IEnumerator GuideHudCO(BuildingInfo buildingInfo)
    {
        switch (guideStep)
        {
            case GuideStep.step01:
                {
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        ClickButton("HUD(Clone)", "Btn_jidi", 0, 200, () =>
                        {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                }
                break;

            case GuideStep.step02:
                {
                    if (IsCurrentDialogValid("HudExpeditionAndBuild") && IsCurrentDialogOpend())
                    {
                        RectTransform rectTrans = null;
                        // The scan stops at the first buildingLock cell, so only that entry's
                        // UnlockBtn is used. An empty list, or one with no locked cell, leaves
                        // rectTrans null and breaks the guide.
                        var adapterDataList = HudExpeditionAndBuildLogic.instance.buildAdapter.AdapterCellDataList;
                        for (int i = 0; i < adapterDataList.Count; i++)
                        {
                            var data = adapterDataList[i];
                            if (data.cellType == HudBuildAdapter.AdapterCellData.CellType.buildingLock)
                            {
                                rectTrans = data.cell.UnlockBtn.GetComponent<RectTransform>();
                                break;
                            }
                        }

                        if (rectTrans != null)
                        {
                            ClickButton(rectTrans, 0, 200, () =>
                            {
                                WaitPlayerInput();
                            });
                            WaitPlayerInput();
                        }
                        else
                        {
                            BreakTaskGuide();
                        }
                    }
                }
                break;

            case GuideStep.step03:
                {
                    if (IsCurrentDialogValid("CityBuffPropView") && IsCurrentDialogOpend())
                    {
                        // Both the cell and its btnUse must exist. A missing button breaks the
                        // guide just as a missing cell does.
                        var cellMapper = ViewCityBuffPropLogic.instance.GetComponentInChildren<ViewCityBuffPropCellMapper>();
                        if (cellMapper != null && cellMapper.btnUse != null)
                        {
                            var rectTrans = cellMapper.btnUse.GetComponent<RectTransform>();
                            ClickButton(rectTrans, 0, 200, () =>
                            {
                                WaitPlayerInput();
                            });
                            WaitPlayerInput();
                        }
                        else
                        {
                            BreakTaskGuide();
                        }
                    }
                }
                break;
        }

        yield return null;

        yield return null;
    }

    /// <summary>
    /// The ore purifier flow navigates to the purifier, presses its production-accelerate button,
    /// then confirms in secondConfirmation. The buildingInfo argument is used only to check whether
    /// the purifier is working.
    /// </summary>
    private IEnumerator StudioOreCO(BuildingInfo buildingInfo)
    {
        switch (guideStep)
        {
            case GuideStep.step01:
                {
                    SetPlayerInput(false);
                    // The callback passed to GotoOrePurifier is empty, and the step is hung up
                    // right after the call.
                    Framework.ZaldeVexTools.GotoOrePurifier(() =>
                    {
                    });

                    HangupGuideStep();
                }
                break;

            case GuideStep.step02:
                {
                    // A purifier that is not working ends the guide. A working purifier whose view
                    // is not yet current and opened leaves the step unchanged for a later run.
                    if (IsOrePurifierWorking(buildingInfo))
                    {
                        if (IsCurrentDialogValid("OrePurifierView") && IsCurrentDialogOpend())
                        {
                            ClickButton("OrePurifierView(Clone)", "btn_production_accelerate", 0, 200, () =>
                            {
                                WaitPlayerInput();
                            });
                            WaitPlayerInput();
                        }
                    }
                    else
                    {
                        BreakTaskGuide();
                    }
                }
                break;

            case GuideStep.step03:
                {
                    // Btn_accelerate is only targeted once secondConfirmation is current and
                    // opened; this flow has no tail check to break the guide if that dialog
                    // closes.
                    if (IsCurrentDialogValid("secondConfirmation") && IsCurrentDialogOpend())
                    {
                        ClickButton("secondConfirmation(Clone)", "btn_accelerate", 0, 200, () =>
                        {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                }
                break;
        }
        yield return null;

        yield return null;
    }
}
