/*
 * Coroutines that walk the player through reward, repair and resource tasks as step machines
 * driven by the shared guideStep field. Each pass of a loop switches on guideStep and runs that
 * step's action: it moves the camera to a building, shows a building's module list, highlights a
 * button in a named dialog, or plays a dialogue. Each action is handed a callback, and the step is
 * then hung up or set to wait for player input. Branch cases instead jump straight to another step
 * through SetGuideStep. After the switch a frame passes, and the guide is broken if a step waiting
 * on input has lost its dialog. The loops have no exit of their own.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class TaskGuide : MonoBehaviour
{
    /// <summary>
    /// Guides the dino reward: camera to the building, its module list, the modules_01 entry, then
    /// the start button of luckyTurntableView.
    /// </summary>
    private IEnumerator guterDinoGuide(BuildingInfo buildingInfo)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    // Input is turned off here, and nothing in this file turns it back on.
                    SetPlayerInput(false);
                    MoveToBuilding(buildingInfo, GuterDinoStopMove);
                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    // Because the switch runs again on every pass, this delay repeats on any pass
                    // that still finds guideStep at step02.
                    yield return new WaitForSeconds(guideStepInterval);
                    ShowModuleList(buildingInfo, GuterDinoBuildingBubble);
                    HangupGuideStep();
                    break;
                case GuideStep.step03:
                    // The dialog is looked up by its instance name with Unity's "(Clone)" suffix,
                    // while the validity checks below use the bare name.
                    ClickButton("modulesDialog(Clone)", "modules_01", 0, 200, GuterDinoReward, BtnShapeType.rect);
                    WaitPlayerInput();
                    break;
                case GuideStep.step04:
                    // Until the turntable dialog is both the valid current dialog and opened, this
                    // case does nothing, so the step simply polls on later passes.
                    if (IsCurrentDialogValid("luckyTurntableView") && IsCurrentDialogOpend())
                    {
                        yield return new WaitForSeconds(guideStepInterval);
                        ClickButton("luckyTurntableView(Clone)", "btn_start", 0, 200, GuterDinoStopReward, BtnShapeType.rect);
                        WaitPlayerInput();
                    }

                    break;
                default:
                    break;
            }

            // One frame passes between the step's action and the dialog checks, so a dialog the
            // action has just asked for is not tested in the same frame.
            yield return null;
            // While step03 waits for the tap, leaving the modules dialog ends the whole guide
            // rather than retrying the step.
            if (IsGuideStepWaitPlayerInput(GuideStep.step03))
            {
                if (IsCurrentDialogValid("modulesDialog") == false)
                {
                    BreakTaskGuide();
                }
            }

            if (IsGuideStepWaitPlayerInput(GuideStep.step04))
            {
                if (IsCurrentDialogValid("luckyTurntableView") == false)
                {
                    BreakTaskGuide();
                }
            }

            // With this second yield, every loop pass lasts at least two frames.
            yield return null;
        }
    }

    /// <summary>
    /// Guides collecting the online reward: the city map scrolls its online reward object to the
    /// HUD centre, then the reward's bubble and the receive button are highlighted.
    /// </summary>
    private IEnumerator onlineRewardGuide()
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);
                    CityMapManager.myScrollRect.GuideMoveToCenter(CityMapManager.instance.onlineReward.gameObject,
                        ViewHUDLogic.Instance.uiNode.center, OnlineRewardStopMove);
                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    // The bubble can only be highlighted when the pick object exists; otherwise
                    // the guide is broken. HangupGuideStep still runs after that in both cases.
                    if (ViewDailyOnlineLogic.onlineRewardPick != null)
                    {
                        // The bubble highlight is placed on the pick object's own RectTransform
                        // rather than on a building.
                        RectTransform fakeHead = ViewDailyOnlineLogic.onlineRewardPick.GetComponent<RectTransform>();
                        ClickBuildingBubble(fakeHead, 2, 200, OnlineRewardBubble);
                    }
                    else
                    {
                        BreakTaskGuide();
                    }
                    HangupGuideStep();
                    break;
                case GuideStep.step03:
                    // The receive button is highlighted only once the onlineReward dialog is
                    // current and opened, after a guideStepInterval pause.
                    if (IsCurrentDialogValid("onlineReward") && IsCurrentDialogOpend())
                    {
                        yield return new WaitForSeconds(guideStepInterval);
                        ClickButton("onlineReward(Clone)", "btn_receive", 0, 200, OnlineRewardReceive, BtnShapeType.rect);
                        WaitPlayerInput();
                    }

                    break;
                default:
                    break;
            }

            yield return null;
            // Only step03 waits on input here, so closing onlineReward at that point breaks the
            // guide.
            if (IsGuideStepWaitPlayerInput(GuideStep.step03))
            {
                if (IsCurrentDialogValid("onlineReward") == false)
                {
                    BreakTaskGuide();
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Guides repairing or healing at a Hospital or Repairer building, starting from the branch
    /// steps that decide whether there is anything to do.
    /// </summary>
    private IEnumerator guterRepairGuide(BuildingInfo buildingInfo)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.branch01:
                    // The army count decides the route. For example, 3 gives branch02, where the
                    // building may be sped up. A count of 0 moves the camera to the building and
                    // hangs the step up.
                    int acount = ViewTreatmentLogic.armySum(buildingInfo.buildingID);
                    if (acount > 0)
                    {
                        SetGuideStep(GuideStep.branch02);
                    }
                    else
                    {
                        MoveToBuilding(buildingInfo, GuterRepairStopMove);
                        HangupGuideStep();
                    }

                    break;
                case GuideStep.branch02:
                    // If the building is under construction or the repair shop is already working,
                    // the guide offers to speed it up; otherwise it falls through to the module
                    // list at step01.
                    if (IsThisBuildingBuilding(buildingInfo.dataBaseId) || IsRepairShopWorking(buildingInfo))
                    {
                        GuideAccBuilding(buildingInfo.buildingID, 1);
                    }
                    else
                    {
                        SetGuideStep(GuideStep.step01);
                    }

                    break;
                case GuideStep.branch03:
                    // Breaking the guide before showing the tip means the tip is the last thing
                    // shown. The tip's Text child receives the localized no-wounded message.
                    yield return new WaitForSeconds(guideStepInterval);
                    BreakTaskGuide();
                    AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips").GetComponentInChildren<Text>().text =
                        ZaldeVexTools.GetStringContentFormat("taskGuide.repair.noWounded");
                    break;
                case GuideStep.step01:
                    ShowModuleList(buildingInfo, GuterRepairBuildingBubble);
                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (IsCurrentDialogValid("modulesDialog"))
                    {
                        ClickButton("modulesDialog(Clone)", "modules_02", 0, 200, GuterRepairShowDialog, BtnShapeType.rect);
                        WaitPlayerInput();
                    }

                    break;
                case GuideStep.step03:
                    yield return new WaitForSeconds(guideStepInterval);
                    // The pause comes before the dialog check here, so each pass that finds the
                    // treatment dialog not yet open costs a full guideStepInterval.
                    if (IsCurrentDialogValid("TreatmentVIew") && IsCurrentDialogOpend())
                    {
                        ClickButton("TreatmentView(Clone)", "btn_all", 0, 200, GuterRepairSelectAll, BtnShapeType.rect);
                        WaitPlayerInput();
                    }

                    break;
                case GuideStep.step04:
                    if (IsCurrentDialogValid("TreatmentVIew") && IsCurrentDialogOpend())
                    {
                        // The button is chosen by building ID: Hospital gets btn_treatment and
                        // Repairer gets btn_repair. Any other ID gets no highlight, but
                        // WaitPlayerInput still runs.
                        if (buildingInfo.buildingID == "Hospital")
                        {
                            ClickButton("TreatmentView(Clone)", "btn_treatment", 0, 200, GuterRepairTreatment, BtnShapeType.rect);
                        }
                        else if (buildingInfo.buildingID == "Repairer")
                        {
                            ClickButton("TreatmentView(Clone)", "btn_repair", 0, 200, GuterRepairRepair, BtnShapeType.rect);
                        }

                        WaitPlayerInput();
                    }

                    break;
                default:
                    break;
            }

            yield return null;

            if (IsGuideStepWaitPlayerInput(GuideStep.step02))
            {
                if (IsCurrentDialogValid("modulesDialog") == false)
                {
                    BreakTaskGuide();
                }
            }

            // At step03 the guide ends if the treatment dialog stops being current. At step04 this
            // loop makes no such check.
            if (IsGuideStepWaitPlayerInput(GuideStep.step03))
            {
                if (IsCurrentDialogValid("TreatmentVIew") == false)
                {
                    BreakTaskGuide();
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Guides claiming the 30-day sign-in reward: camera to the building, its module list, the
    /// modules_02 tab, the reward slot in monthSignView, then the confirm button of
    /// SignInItemDetail.
    /// </summary>
    private IEnumerator guter30RewardGuide(BuildingInfo buildingInfo)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);
                    MoveToBuilding(buildingInfo, Guter30RewardStopMove);
                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    yield return new WaitForSeconds(guideStepInterval);
                    ShowModuleList(buildingInfo, Guter30RewardBuildingBubble);
                    HangupGuideStep();
                    break;
                case GuideStep.step03:
                    // This runs on each pass that finds step03, just before the modules_02 tab is
                    // highlighted.
                    SetNoShopActiveVIP();
                    ClickButton("modulesDialog(Clone)", "modules_02", 0, 200, Guter30RewardRewardTab, BtnShapeType.rect);
                    WaitPlayerInput();
                    break;
                case GuideStep.step04:
                    if (IsCurrentDialogValid("monthSignView") && IsCurrentDialogOpend())
                    {
                        yield return new WaitForSeconds(guideStepInterval);
                        // The reward slot is only pointed at when Is30RewardFillDone holds.
                        // Otherwise the case ends after the pause and repeats on the next pass.
                        if (Is30RewardFillDone())
                        {
                            // The check count of sign-in reward entry 1 selects which reward
                            // button to look up. For example, a checkCount of 7 makes the lookup
                            // search for the slot tied to level 7.
                            var fillLevel = ANetModulesDataAtlas.signInRewardMapper[1].checkCount;
                            RectTransform rewardButtonTrans = null;
                            // If no button matches that level, the guide is broken instead of
                            // pointing at nothing.
                            if (TryGet30RewardRectTrans(fillLevel, out rewardButtonTrans))
                            {
                                ClickButton(rewardButtonTrans, 0, 200, Guter30RewardFillDone, BtnShapeType.rect);
                                // This step hangs up rather than waiting for input, unlike the
                                // other dialog buttons in this loop.
                                HangupGuideStep();
                            }
                            else
                            {
                                BreakTaskGuide();
                            }
                        }
                    }

                    break;
                case GuideStep.step05:
                    if (IsCurrentDialogValid("SignInItemDetail") && IsCurrentDialogOpend())
                    {
                        yield return new WaitForSeconds(guideStepInterval);
                        ClickButton("SignInItemDetail(Clone)", "btn_ok", 0, 200, Guter30RewardStopFillDone, BtnShapeType.rect);
                        WaitPlayerInput();
                    }

                    break;
                default:
                    break;
            }

            yield return null;

            if (IsGuideStepWaitPlayerInput(GuideStep.step03))
            {
                if (IsCurrentDialogValid("modulesDialog") == false)
                {
                    BreakTaskGuide();
                }
            }

            if (IsGuideStepWaitPlayerInput(GuideStep.step04))
            {
                if (IsCurrentDialogValid("monthSignView") == false)
                {
                    BreakTaskGuide();
                }
            }

            // At each of the three input-waiting steps, the guide ends as soon as its own dialog
            // is no longer current.
            if (IsGuideStepWaitPlayerInput(GuideStep.step05))
            {
                if (IsCurrentDialogValid("SignInItemDetail") == false)
                {
                    BreakTaskGuide();
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Guides resource production in stages. It collects the building's resources if there are any,
    /// speeds up its construction, then sends the player to the city centre's fortress food view
    /// with talkMsg as the dialogue. After that it leads to upgrading the building.
    /// </summary>
    private IEnumerator initResourctionGuide(BuildingInfo buildingInfo, BuildingInfo cityCenter, string talkMsg)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.branch01:
                    // With resources waiting, the camera goes to the building; with none, the
                    // guide skips straight to the construction check at branch03.
                    if (HasResourcesCollect(buildingInfo))
                    {
                        MoveToBuilding(buildingInfo, ResourceGuideStopMove);
                        HangupGuideStep();
                    }
                    else
                    {
                        SetGuideStep(GuideStep.branch03);
                    }


                    break;
                case GuideStep.branch02:
                    ClickBuildingBubble(buildingInfo, 0, 200, ResourceGuideCollect);
                    HangupGuideStep();
                    break;
                case GuideStep.branch03:
                    // The construction check uses dataBaseId for this building but buildingID for
                    // the city centre at branch05.
                    if (IsThisBuildingBuilding(buildingInfo.dataBaseId))
                    {
                        // This overload takes the BuildingInfo itself, while the repair guide
                        // passes a building ID string.
                        GuideAccBuilding(buildingInfo, 1);
                    }
                    else
                    {
                        SetGuideStep(GuideStep.branch04);
                    }

                    break;
                case GuideStep.branch04:
                    MoveToBuilding(cityCenter, ResourceGuideCityStopMove);
                    HangupGuideStep();
                    break;
                case GuideStep.branch05:
                    // If the city centre is not being built, the guide moves on to its module list
                    // at step01.
                    if (IsBuildingBuilding(cityCenter.buildingID))
                    {
                        GuideAccBuilding(cityCenter, 1);
                    }
                    else
                    {
                        SetGuideStep(GuideStep.step01);
                    }

                    break;
                case GuideStep.step01:
                    ShowModuleList(cityCenter, ResourceGuideCityBubble);
                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    yield return new WaitForSeconds(guideStepInterval);
                    if (IsCurrentDialogValid("modulesDialog"))
                    {
                        ClickButton("modulesDialog(Clone)", "modules_03", 0, 200, ResourceGuideFortress, BtnShapeType.rect);
                        WaitPlayerInput();
                    }

                    break;
                case GuideStep.step03:
                    yield return new WaitForSeconds(guideStepInterval);
                    if (IsCurrentDialogValid("fortress") && IsCurrentDialogOpend())
                    {
                        ClickButton("fortress(Clone)", "btn_food", 0, 200, ResourceGuideFood, BtnShapeType.rect);
                        WaitPlayerInput();
                    }

                    break;
                case GuideStep.step04:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (IsCurrentDialogValid("fortressInfo") && IsCurrentDialogOpend())
                    {
                        // The dialogue runs only once fortressInfo is open; talkMsg comes from the
                        // caller, and ResourceGuideTalkEnd is the callback for its end.
                        Dialogue("generalTips_talk", "guide_name_kali", talkMsg, "talkman_girl", ResourceGuideTalkEnd);
                    }

                    break;
                case GuideStep.step06:
                    // Dialogs are closed before the pause, so the camera move or module list below
                    // starts with no dialog in the way.
                    GuideCloseAllDialogs();
                    yield return new WaitForSeconds(guideStepInterval);
                    // An upgradable building goes straight to its module list at step08. Otherwise
                    // the camera is moved to it first and the step hangs up.
                    if (ViewLevelUpLogic.CanUpgrad(buildingInfo))
                    {
                        SetGuideStep(GuideStep.step08);
                    }
                    else
                    {
                        MoveToBuilding(buildingInfo, ResourceGuideBuildingStopMove);
                        HangupGuideStep();
                    }

                    break;
                case GuideStep.step07:
                    yield return new WaitForSeconds(guideStepInterval);
                    BreakTaskGuide();
                    // The same tip pattern as the repair guide, here with the localized need-build
                    // message.
                    AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips").GetComponentInChildren<Text>().text =
                        ZaldeVexTools.GetStringContentFormat("taskGuide.resourceOutput.needBuild");
                    break;
                case GuideStep.step08:
                    ShowModuleList(buildingInfo, ResourceGuideBuildingBubble);
                    HangupGuideStep();
                    break;
                case GuideStep.step09:
                    yield return new WaitForSeconds(guideStepInterval);

                    if (IsCurrentDialogValid("modulesDialog"))
                    {
                        ClickButton("modulesDialog(Clone)", "modules_01", 0, 200, ResourceGuideLevelUp, BtnShapeType.rect);
                        WaitPlayerInput();
                    }

                    break;
                case GuideStep.step10:
                    yield return new WaitForSeconds(guideStepInterval);
                    // A prerequisite is checked for the next level. For example, a level 4
                    // building asks HasPreBuilding about level 5, and a missing prerequisite
                    // breaks the guide.
                    if (HasPreBuilding(buildingInfo.buildingID, buildingInfo.level + 1))
                    {
                        if (IsCurrentDialogValid("levelUpDialog"))
                        {
                            ClickButton("levelUpDialog(Clone)", "btn_training", 0, 200, ResourceGuideTraining, BtnShapeType.rect);
                            WaitPlayerInput();
                        }
                    }
                    else
                    {
                        BreakTaskGuide();
                    }

                    break;
                // Nothing happens while guideStep is step05; the loop only yields until the step
                // changes.
                case GuideStep.step05:
                    break;
                default:
                    break;
            }

            yield return null;
            if (IsGuideStepWaitPlayerInput(GuideStep.step02))
            {
                if (IsCurrentDialogValid("modulesDialog") == false)
                {
                    BreakTaskGuide();
                }
            }

            // Both module-list steps, step02 and step09, end the guide if the modules dialog is
            // closed while waiting for the tap.
            if (IsGuideStepWaitPlayerInput(GuideStep.step09))
            {
                if (IsCurrentDialogValid("modulesDialog") == false)
                {
                    BreakTaskGuide();
                }
            }

            yield return null;
        }
    }
}
