/*
 * Coroutine-driven guide branches for the TaskGuide partial class. Each public method is an
 * endless loop that reads the shared guideStep field on every pass and carries out the hint for
 * the current step: pointing at a HUD button, a dialog button or a building, or showing a
 * dialogue. After the hint, a step moves to another step with SetGuideStep, pauses with
 * HangupGuideStep, or marks itself as waiting with WaitPlayerInput. Most steps after the first
 * wait guideStepInterval seconds and act only when their expected dialog is valid and opened, so a
 * step whose dialog is absent just repeats on the next pass. After the switch, several loops yield
 * a frame and call BreakTaskGuide when the guide is waiting for input at a step whose dialog is no
 * longer valid. Each loop is while (true) with no return, so the enumerator never finishes by
 * itself.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class TaskGuide : MonoBehaviour
{
    /// <summary>
    /// Guides the player through a building's resource and upgrade path. If resources are pending,
    /// it points at them; if the building is still being built, it speeds up construction;
    /// otherwise it either points at the building or opens its module list and leads to the
    /// level-up button. The branch01 and branch03 steps decide where to go next, and the later
    /// steps show hints.
    /// </summary>
    public IEnumerator ResourceOutputBranch(BuildingInfo buildingInfo)
    {
        while (true)
        {
            switch (guideStep)
            {
                // With resources to collect, moves to the building and hangs up the step, and the
                // finger goes idle once the move callback runs. With none, it only sets branch03,
                // so the construction check runs on the next pass.
                case GuideStep.branch01:
                    // 是否需要收资源
                    if (HasResourcesCollect(buildingInfo))
                    {
                        // 移动到建筑位置
                        MoveToBuilding(buildingInfo, () =>
                        {
                            // 手指状态改为闲置
                            RedAlertTools.Instance.GuideFingerIdle();
                        });
                        HangupGuideStep();
                    }
                    else
                    {
                        SetGuideStep(GuideStep.branch03);
                    }
                    break;
                // Taps the building's bubble and, in the tap callback, opens the ResourcesUI
                // dialog, then hangs up the step.
                case GuideStep.branch02:
                    // 引出建筑
                    ClickBuildingBubble(buildingInfo, 0, 200, () =>
                    {
                        AUIManager _AUIManager = AUIManager.Instance;
                        // 打开一键收取资源页面
                        AUIManager.OpenDialog("ResourcesUI");
                    });
                    HangupGuideStep();
                    break;
                // A building under construction (matched by its dataBaseId) gets a speed-up
                // through GuideAccBuilding, and guideStep is left unchanged here. Otherwise the
                // guide goes on to the upgrade check at step06.
                case GuideStep.branch03:
                    // 检查当前建筑是否正在建造
                    if (IsThisBuildingBuilding(buildingInfo.dataBaseId))
                    {
                        // 使用建筑加速
                        GuideAccBuilding(buildingInfo, 1);
                    }
                    else
                    {
                        SetGuideStep(GuideStep.step06);
                    }
                    break;
                case GuideStep.step06:
                    yield return new WaitForSeconds(guideStepInterval);

                    // 是否可以升级建筑
                    if (ViewLevelUpLogic.CanUpgrad(buildingInfo))
                    {
                        SetGuideStep(GuideStep.step08);
                    }
                    else
                    {
                        // 移动到建筑位置
                        MoveToBuilding(buildingInfo, () =>
                        {
                            // 手指状态改为闲置
                            RedAlertTools.Instance.GuideFingerIdle();
                        });
                        HangupGuideStep();
                    }
                    break;
                case GuideStep.step07:
                    yield return new WaitForSeconds(guideStepInterval);

                    // BreakTaskGuide runs before the tip is shown. The tip's Text is then filled
                    // from the taskGuide.resourceOutput.needBuild string content.
                    BreakTaskGuide();

                    AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips").GetComponentInChildren<Text>().text = ZaldeVexTools.GetStringContentFormat("taskGuide.resourceOutput.needBuild");
                    break;
                case GuideStep.step08:
                    // Opens the building's module list with a 0f delay and hangs up the step; the
                    // finger goes idle in the callback.
                    ShowModuleList(buildingInfo, () =>
                    {
                        // 手指状态改为闲置
                        RedAlertTools.Instance.GuideFingerIdle();
                    }, 0f);
                    HangupGuideStep();
                    break;
                case GuideStep.step09:
                    yield return new WaitForSeconds(guideStepInterval);

                    // Acts only while modulesDialog is valid; otherwise nothing happens and the
                    // step is checked again on the next pass. It points at modules_01 and then
                    // waits for the player's tap instead of hanging up.
                    if (IsCurrentDialogValid("modulesDialog"))
                    {
                        ClickButton("modulesDialog(Clone)", "modules_01", 0, 200, () =>
                        {
                            RedAlertTools.Instance.GuideFingerIdle();
                        }, BtnShapeType.rect);
                        WaitPlayerInput();
                    }
                    break;
                case GuideStep.step10:
                    yield return new WaitForSeconds(guideStepInterval);

                    // Checks prerequisites for the next level, not the current one: a building at
                    // level 4 is checked with level 5. Without them, the guide ends here instead
                    // of pointing at the level-up button.
                    if (HasPreBuilding(buildingInfo.buildingID, buildingInfo.level + 1))
                    {
                        if (IsCurrentDialogValid("levelUpDialog"))
                        {
                            ClickButton("levelUpDialog(Clone)", "btn_training", 0, 200, () =>
                            {
                                RedAlertTools.Instance.GuideFingerIdle();
                            }, BtnShapeType.rect);
                            WaitPlayerInput();
                        }
                    }
                    else
                    {
                        BreakTaskGuide();
                    }
                    break;
                default:
                    break;
            }

            yield return null;

            // One frame after the switch, the guide is abandoned if it is waiting for input at
            // step02 or step09 while modulesDialog is no longer valid. This means closing that
            // dialog cancels the guide.
            if (
                IsGuideStepWaitPlayerInput(GuideStep.step02)
                && !IsCurrentDialogValid("modulesDialog")
                )
            {
                BreakTaskGuide();
            }
            if (
                IsGuideStepWaitPlayerInput(GuideStep.step09)
                && !IsCurrentDialogValid("modulesDialog")
                )
            {
                BreakTaskGuide();
            }

            // A second frame yield, so each pass of this loop spans at least two frames.
            yield return null;
        }
    }

    /// <summary>
    /// Leads from the HUD soldier button to the given army in the soldier backpack, and then to the
    /// activation button in the soldier operation view.
    /// </summary>
    public IEnumerator SoldierBranch01CityDefense(string armyId)
    {
        while (true)
        {
            switch (guideStep)
            {
                // Acts only while ViewHUDLogic reports isOut as false; otherwise this pass does
                // nothing and the check repeats next frame. Unlike most taps in this file, the
                // callback does not idle the finger. It calls SwitchMainCityDefense2OtherMenu with
                // the same button name.
                case GuideStep.step01:
                    // 点击士兵标志引导去军队界面
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        ClickButton("HUD(Clone)", "btn_soldierBtn", 0, 200, () =>
                        {
                            ZaldeVexTools.SwitchMainCityDefense2OtherMenu("btn_soldierBtn");
                        }, BtnShapeType.rect);
                        WaitPlayerInput();
                    }

                    break;
                case GuideStep.step02:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (IsCurrentDialogValid("SoldierBackPackView")
                        && IsCurrentDialogOpend()
                        )
                    {
                        RectTransform target = null;
                        // TryGetArmyRect looks up the RectTransform for armyId in the open
                        // backpack. If it finds none, the guide breaks, because there is nothing
                        // to point at.
                        if (TryGetArmyRect(armyId, out target))
                        {
                            ClickButton(target, 0, 200, () =>
                            {
                                RedAlertTools.Instance.GuideFingerIdle();
                            }
                            , BtnShapeType.rect
                            );
                            HangupGuideStep();
                        }
                        else
                        {
                            BreakTaskGuide();
                        }
                    }

                    break;
                case GuideStep.step03:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (IsCurrentDialogValid("soldierOperationView")
                        && IsCurrentDialogOpend()
                        )
                    {
                        // The dialog is checked under the name soldierOperationView, but the
                        // button is searched for under the New1000soldierOperationView(Clone)
                        // object.
                        ClickButton("New1000soldierOperationView(Clone)", "Btn_activation", 0, 200, () =>
                        {
                            RedAlertTools.Instance.GuideFingerIdle();
                        }
                        , BtnShapeType.rect
                        );
                        HangupGuideStep();
                    }

                    break;
                default:
                    break;
            }

            // This loop makes no post-switch dialog checks. It calls BreakTaskGuide only when the
            // army cannot be found.
            yield return null;
        }
    }

    /// <summary>
    /// Guides placing armyId into a free slot of troop troopID. It switches to the city at the
    /// Banner building and opens ArmyTroopView, then taps a free unlocked slot, then taps the
    /// army's cell in the soldier selection view.
    /// </summary>
    public IEnumerator AssemblyArmyBranch01CityDefense(byte troopID, string armyId)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    // Step01 does nothing while the HUD is out. Otherwise it switches back to the
                    // city scene, moves to the Banner building and only then creates ArmyTroopView
                    // for troopID.
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo("Banner");
                        // 切回场景后再执行
                        ZaldeVexTools.Switch2CityAndMoveToBuilding(buildingInfo, () =>
                        {
                            ArmyTroopView.Create(troopID, (Dialog d) =>
                            {
                                // This callback is what advances the branch: step02 is set only
                                // after the troop dialog has been created.
                                SetGuideStep(GuideStep.step02);
                            });
                        });
                        WaitPlayerInput();
                    }

                    break;
                case GuideStep.step02:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (IsCurrentDialogValid("ArmyTroopView")
                        && IsCurrentDialogOpend()
                        )
                    {
                        // 解锁的槽位
                        TroopGroup _TroopGroup = Framework.Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[troopID];

                        // 集结部队槽位Id  default = 0
                        int tagSlotId = 0;
                        // Picks the highest-numbered slot among 3, 2 and 1 that is unlocked
                        // (IsUnLock == 1) and empty (ArmyId equal to string.Empty); a null ArmyId
                        // does not count as empty. For example, if slot 3 is locked and slot 2 is
                        // unlocked and empty, tagSlotId becomes slot 2's SlotId. If none
                        // qualifies, tagSlotId stays 0.
                        TroopSlot curSlot = null;
                        if (
                            _TroopGroup.TroopSlotDict.TryGetValue(3, out curSlot)
                            && curSlot.IsUnLock == 1
                            && curSlot.ArmyId == string.Empty
                            )
                        {
                            tagSlotId = curSlot.SlotId;
                        }
                        else if (
                            _TroopGroup.TroopSlotDict.TryGetValue(2, out curSlot)
                            && curSlot.IsUnLock == 1
                            && curSlot.ArmyId == string.Empty
                            )
                        {
                            tagSlotId = curSlot.SlotId;
                        }
                        else if (
                            _TroopGroup.TroopSlotDict.TryGetValue(1, out curSlot)
                            && curSlot.IsUnLock == 1
                            && curSlot.ArmyId == string.Empty
                            )
                        {
                            tagSlotId = curSlot.SlotId;
                        }
                        RectTransform btn_click = null;
                        // Slot ids map to queue objects in reverse, because the tran_queue suffix
                        // is 4 - tagSlotId: slot 3 uses tran_queue1, slot 2 uses tran_queue2 and
                        // slot 1 uses tran_queue3. The btn_click is then searched for anywhere
                        // below that queue's transform.
                        if (tagSlotId != 0)
                        {
                            ArmyTroopView dialogView = Framework.AUIManager.openedDialogs["ArmyTroopView"].GetComponent<ArmyTroopView>();
                            btn_click = (ZaldeVexTools.FindDeepChild(((Component)dialogView.GetDataBind("tran_queue" + (4 - tagSlotId)))
                                .transform, "btn_click") as RectTransform);
                        }
                        // btn_click stays null when no slot qualified or the deep search found
                        // nothing, and the guide then breaks.
                        if (btn_click != null)
                        {
                            ClickButton(btn_click
                            , 0, 200, () =>
                            {
                                RedAlertTools.Instance.GuideFingerIdle();
                            }
                            , BtnShapeType.rect
                            );
                            HangupGuideStep();
                        }
                        else
                        {
                            BreakTaskGuide();
                        }
                    }

                    break;
                case GuideStep.step03:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (
                        IsCurrentDialogValid("soldierSelectView")
                        && IsCurrentDialogOpend()
                        )
                    {
                        // Scans every selection cell without stopping early, so if several cells
                        // share armyId, the last one's btn_click is used.
                        ArmyTroopSoldierSelectCell[] cells = Framework.AUIManager.openedDialogs["soldierSelectView"].GetComponentsInChildren<ArmyTroopSoldierSelectCell>();
                        RectTransform btn_click = null;
                        for (int i = 0; i < cells.Length; i++)
                        {
                            if (cells[i].ArmyId == armyId)
                            {
                                btn_click = (ZaldeVexTools.FindDeepChild(cells[i].transform, "btn_click") as RectTransform);
                            }
                        }
                        if (btn_click != null)
                        {
                            ClickButton(btn_click
                            , 0, 200, () =>
                            {
                                RedAlertTools.Instance.GuideFingerIdle();
                            }
                            , BtnShapeType.rect
                            );
                            HangupGuideStep();
                        }
                        else
                        {
                            BreakTaskGuide();
                        }

                        HangupGuideStep();
                    }

                    break;
            }

            yield return null;

            // Closing ArmyTroopView while waiting at step02, or soldierSelectView while waiting at
            // step03, ends the guide.
            if (
                IsGuideStepWaitPlayerInput(GuideStep.step02)
                && !IsCurrentDialogValid("ArmyTroopView")
                )
            {
                BreakTaskGuide();
            }
            if (
                IsGuideStepWaitPlayerInput(GuideStep.step03)
                && !IsCurrentDialogValid("soldierSelectView")
                )
            {
                BreakTaskGuide();
            }
        }
    }

    /// <summary>
    /// Leads from the HUD skill button to the first skill cell, its detail view and the study
    /// button. Once SkillStudyView is open, it shows a dialogue built from prefabName, name,
    /// content and headIcon.
    /// </summary>
    public IEnumerator ResearchSkillBranch01CityDefense(
        string prefabName,
        string name,
        string content,
        string headIcon)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        ClickButton("HUD(Clone)", "btn_skillBtn", 0, 200, () =>
                        {
                            RedAlertTools.Instance.GuideFingerIdle();
                        }, BtnShapeType.rect);
                        WaitPlayerInput();
                    }

                    break;
                case GuideStep.step02:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (IsCurrentDialogValid("SkillGroupView")
                        && IsCurrentDialogOpend()
                        )
                    {
                        Dialog dialog = AUIManager.openedDialogs["SkillGroupView"];
                        ListViewPro _SkillListViewProp = dialog.GetComponent<SkillGroupView>()._ListViewProp;
                        // GetFirstSkillCell takes the first skill cell from the group view's list;
                        // if it returns null, the guide breaks instead of pointing.
                        SkillCellView firstStageCell = RedAlertTools.GetFirstSkillCell(_SkillListViewProp);
                        if (firstStageCell != null)
                        {
                            RectTransform btn_skill = firstStageCell._SkillBtn.GetComponent<RectTransform>();
                            ClickButton(btn_skill
                            , 0, 200, () =>
                            {
                                RedAlertTools.Instance.GuideFingerIdle();
                            }
                            , BtnShapeType.rect
                            );
                            HangupGuideStep();
                        }
                        else
                        {
                            BreakTaskGuide();
                        }
                    }

                    break;
                case GuideStep.step03:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (IsCurrentDialogValid("SkillDetailView")
                        && IsCurrentDialogOpend()
                        )
                    {
                        ClickButton("SkillDetailView(Clone)", "btn_study", 0, 200, () =>
                        {
                            RedAlertTools.Instance.GuideFingerIdle();
                        }
                        , BtnShapeType.rect
                        );
                        HangupGuideStep();
                    }

                    break;
                case GuideStep.step04:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (
                        IsCurrentDialogValid("SkillStudyView")
                        && IsCurrentDialogOpend()
                        )
                    {
                        // The last step of this branch. The dialogue is shown with no callback,
                        // and BreakTaskGuide follows right after it.
                        Dialogue(prefabName, name, content, headIcon, null, false, "", "");
                        BreakTaskGuide();
                    }

                    break;
            }

            yield return null;

            // Each of the three dialogs must stay valid while the guide waits for input at its
            // step (step02, step03, step04); closing any of them ends the guide.
            if (
                IsGuideStepWaitPlayerInput(GuideStep.step02)
                && !IsCurrentDialogValid("SkillGroupView")
                )
            {
                BreakTaskGuide();
            }
            if (
                IsGuideStepWaitPlayerInput(GuideStep.step03)
                && !IsCurrentDialogValid("SkillDetailView")
                )
            {
                BreakTaskGuide();
            }
            if (
                IsGuideStepWaitPlayerInput(GuideStep.step04)
                && !IsCurrentDialogValid("SkillStudyView")
                )
            {
                BreakTaskGuide();
            }
        }
    }

    /// <summary>
    /// Opens the same way as SoldierBranch01CityDefense (HUD soldier button, then the army in the
    /// backpack), except that the first tap only idles the finger. In the operation view it then
    /// taps btn_skilladd2, picks the first skill in SkillSelectView and ends on Btn_equip in the
    /// skill detail view.
    /// </summary>
    public IEnumerator BuildUnitBranch01CityDefense(string armyID)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    // 点击士兵标志引导去军队界面
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        ClickButton("HUD(Clone)", "btn_soldierBtn", 0, 200, () =>
                        {
                            RedAlertTools.Instance.GuideFingerIdle();
                        }, BtnShapeType.rect);
                        WaitPlayerInput();
                    }

                    break;
                case GuideStep.step02:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (IsCurrentDialogValid("SoldierBackPackView")
                        && IsCurrentDialogOpend()
                        )
                    {
                        RectTransform target = null;
                        if (TryGetArmyRect(armyID, out target))
                        {
                            ClickButton(target, 0, 200, () =>
                            {
                                RedAlertTools.Instance.GuideFingerIdle();
                            }
                            , BtnShapeType.rect
                            );
                            HangupGuideStep();
                        }
                        else
                        {
                            BreakTaskGuide();
                        }
                    }

                    break;
                case GuideStep.step03:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (IsCurrentDialogValid("soldierOperationView")
                        && IsCurrentDialogOpend()
                        )
                    {
                        // Same operation view object as the activation step in
                        // SoldierBranch01CityDefense, but this step targets btn_skilladd2 instead
                        // of Btn_activation.
                        ClickButton("New1000soldierOperationView(Clone)", "btn_skilladd2", 0, 200, () =>
                        {
                            RedAlertTools.Instance.GuideFingerIdle();
                        }
                        , BtnShapeType.rect
                        );
                        HangupGuideStep();
                    }

                    break;
                case GuideStep.step04:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (IsCurrentDialogValid("SkillSelectView")
                        && IsCurrentDialogOpend()
                        )
                    {
                        Dialog dialog = AUIManager.openedDialogs["SkillSelectView"];
                        ListViewPro _SkillListViewProp = dialog.GetComponent<SkillSelectView>()._ListViewProp;
                        // As in the research branch, only the first skill cell of the list is
                        // used, and an empty list breaks the guide.
                        SkillCellView firstStageCell = RedAlertTools.GetFirstSkillCell(_SkillListViewProp);
                        if (firstStageCell != null)
                        {
                            RectTransform btn_skill = firstStageCell._SkillBtn.GetComponent<RectTransform>();
                            ClickButton(btn_skill
                            , 0, 200, () =>
                            {
                                RedAlertTools.Instance.GuideFingerIdle();
                            }
                            , BtnShapeType.rect
                            );
                            HangupGuideStep();
                        }
                        else
                        {
                            BreakTaskGuide();
                        }
                    }

                    break;
                case GuideStep.step05:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (IsCurrentDialogValid("SkillDetailView")
                        && IsCurrentDialogOpend()
                        )
                    {
                        ClickButton("SkillDetailView(Clone)", "Btn_equip", 0, 200, () =>
                        {
                            RedAlertTools.Instance.GuideFingerIdle();
                        }
                        , BtnShapeType.rect
                        );
                        HangupGuideStep();
                    }

                    break;
            }

            yield return null;

            // Post-switch checks cover step02 to step04; step05 and its SkillDetailView have no
            // such check.
            if (
                IsGuideStepWaitPlayerInput(GuideStep.step02)
                && !IsCurrentDialogValid("SoldierBackPackView")
                )
            {
                BreakTaskGuide();
            }
            if (
                IsGuideStepWaitPlayerInput(GuideStep.step03)
                && !IsCurrentDialogValid("soldierOperationView")
                )
            {
                BreakTaskGuide();
            }
            if (
                IsGuideStepWaitPlayerInput(GuideStep.step04)
                && !IsCurrentDialogValid("SkillSelectView")
                )
            {
                BreakTaskGuide();
            }
        }
    }

    /// <summary>
    /// Single-step branch: it turns player input off, shows the dialogue with a callback that idles
    /// the finger, and waits for input. Any other guideStep value only makes the loop yield.
    /// </summary>
    public IEnumerator Branch01Public(
        string prefabName,
        string name,
        string content,
        string headIcon)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);
                    Dialogue(prefabName,
                        name,
                        content,
                        headIcon,
                        () =>
                    {
                        RedAlertTools.Instance.GuideFingerIdle();
                    },
                        false,
                        "",
                        "");
                    WaitPlayerInput();
                    break;
            }

            // Two frame yields per pass, with no dialog checks between them.
            yield return null;

            yield return null;
        }
    }

    /// <summary>
    /// Same as Branch01Public, except that the dialogue callback calls
    /// RedAlertTools.SoldierEquipedAndOnRecruitFinished instead of idling the finger.
    /// </summary>
    public IEnumerator Branch01StepFinish(
           string prefabName,
           string name,
           string content,
           string headIcon)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);
                    Dialogue(prefabName,
                        name,
                        content,
                        headIcon,
                        () =>
                    {
                        // 引导跳到下一步
                        RedAlertTools.Instance.SoldierEquipedAndOnRecruitFinished();
                    },
                        false,
                        "",
                        "");
                    WaitPlayerInput();
                    break;
            }

            // Like Branch01Public, each pass yields two frames and never breaks the guide on its
            // own.
            yield return null;

            yield return null;
        }
    }
}
