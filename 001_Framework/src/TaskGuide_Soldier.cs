/*
 * Three coroutines guide soldier tasks by polling the shared guideStep field. GeneralUpgrade and
 * GeneralAdvanced share one path: press the HUD soldier button, tap the entry for armyId in
 * SoldierBackPackView, press the skill or advance button in the operation view, then press the
 * upgrade or advance button in the view that opens. SoldierConscription first checks the troop for
 * troopID; if it is not busy in the world, the view moves to the city's Banner building. It then
 * presses the conscription button, the auto toggle and the confirm button. Each pass ends with
 * checks that stop the guide if the dialog tied to the step awaiting input is no longer valid.
 */
using UnityEngine;
using System.Collections;
using Framework;

/// <summary>
/// 士兵相关教学
/// </summary>
partial class TaskGuide : MonoBehaviour
{
    /// <summary>
    /// 指定将领升级教学
    /// </summary>
    IEnumerator GeneralUpgrade(string armyId)
    {
        // Each pass yields one frame after the switch and then runs the validity checks, so those
        // checks run about once per frame.
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    // Only while the HUD is not out. Otherwise nothing happens, and because this
                    // case has no yield of its own, the pass waits just the single frame at the
                    // end.
                    if (!ViewHUDLogic.Instance.isOut)
                    {                    
                        ClickButton("HUD(Clone)", "btn_soldierBtn", 0, 200, () => {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                    break;
                case GuideStep.step02:
                    {
                        //等待多长时间后开始引导步骤
                        yield return new WaitForSeconds(guideStepInterval);
                        if (IsCurrentDialogValid("SoldierBackPackView") && IsCurrentDialogOpend())
                        {
                            RectTransform rt = null;
                            // TryGetArmyRect supplies the rect of the army's entry. If it fails,
                            // the guide ends instead of retrying, while a backpack that is not yet
                            // open just retries after another interval.
                            if(TryGetArmyRect(armyId, out rt))
                            {
                                // Every later step uses this pattern: HangupGuideStep is called
                                // once right away and again from the click callback.
                                ClickButton(rt, 0, 200, () => {
                                    HangupGuideStep();
                                });
                                HangupGuideStep();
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
                        //等待多长时间后开始引导步骤
                        yield return new WaitForSeconds(guideStepInterval);
                        if (IsCurrentDialogValid("soldierOperationView") && IsCurrentDialogOpend())
                        {
                            // The dialog is checked under the key soldierOperationView, but the
                            // button is looked up in the object named
                            // New1000soldierOperationView(Clone).
                            ClickButton("New1000soldierOperationView(Clone)", "btn_skill1", 0, 200, () => {
                                HangupGuideStep();
                            });
                            HangupGuideStep();
                        }
                    }
                    break;
                case GuideStep.step04:
                    {
                        //等待多长时间后开始引导步骤
                        yield return new WaitForSeconds(guideStepInterval);
                        if (IsCurrentDialogValid("SkillDetailView") && IsCurrentDialogOpend())
                        {
                            ClickButton("SkillDetailView(Clone)", "Btn_upgrade", 0, 200, () => {
                                HangupGuideStep();
                            });
                            HangupGuideStep();
                        }
                    }
                    break;
            }
            //选择引导结束的方式(不能把这一步去掉)
            yield return null;
            //如果玩家点击沙盘按钮步骤需要等待玩家输入，并且此时点击沙盘按钮打开的区域对象面板已经被关闭说明玩家输入有误，引导必须终止
            if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("SoldierBackPackView"))
            {
                // Steps 02 to 04 each map to the dialog that must stay valid while that step waits
                // for input. step01 has no such check, so nothing closed during the HUD step ends
                // the guide here.
                BreakTaskGuide();
            }
            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("soldierOperationView"))
            {
                BreakTaskGuide();
            }
            if (IsGuideStepWaitPlayerInput(GuideStep.step04) && !IsCurrentDialogValid("SkillDetailView"))
            {
                BreakTaskGuide();
            }
        }
    }
    /// <summary>
    /// 指定将领晋升教学
    /// </summary>
    IEnumerator GeneralAdvanced(string armyId)
    {
        // Same flow as GeneralUpgrade. Only step03 (btn_Advanced instead of btn_skill1) and step04
        // (soldierAdvancedView and its advance button instead of SkillDetailView) differ, so a
        // change to the shared steps has to be made in both.
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        ClickButton("HUD(Clone)", "btn_soldierBtn", 0, 200, () => {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                    break;
                case GuideStep.step02:
                    {
                        //等待多长时间后开始引导步骤
                        yield return new WaitForSeconds(guideStepInterval);
                        if (IsCurrentDialogValid("SoldierBackPackView") && IsCurrentDialogOpend())
                        {
                            RectTransform rt = null;
                            if (TryGetArmyRect(armyId, out rt))
                            {
                                ClickButton(rt, 0, 200, () => {
                                    HangupGuideStep();
                                });
                                HangupGuideStep();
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
                        //等待多长时间后开始引导步骤
                        yield return new WaitForSeconds(guideStepInterval);
                        if (IsCurrentDialogValid("soldierOperationView") && IsCurrentDialogOpend())
                        {
                            ClickButton("New1000soldierOperationView(Clone)", "btn_Advanced", 0, 200, () => {
                                HangupGuideStep();
                            });
                            HangupGuideStep();
                        }
                    }
                    break;
                case GuideStep.step04:
                    {
                        //等待多长时间后开始引导步骤
                        yield return new WaitForSeconds(guideStepInterval);
                        if (IsCurrentDialogValid("soldierAdvancedView") && IsCurrentDialogOpend())
                        {
                            // The operation view and the advanced view both use a button named
                            // btn_Advanced; they are told apart by the object name passed first.
                            ClickButton("New1000soldierAdvancedView(Clone)", "btn_Advanced", 0, 200, () => {
                                HangupGuideStep();
                            });
                            HangupGuideStep();
                        }
                    }
                    break;
            }
            //选择引导结束的方式(不能把这一步去掉)
            yield return null;
            //如果玩家点击沙盘按钮步骤需要等待玩家输入，并且此时点击沙盘按钮打开的区域对象面板已经被关闭说明玩家输入有误，引导必须终止
            if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("SoldierBackPackView"))
            {
                BreakTaskGuide();
            }
            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("soldierOperationView"))
            {
                BreakTaskGuide();
            }
            // Matches step04 above: the check uses soldierAdvancedView, the dialog this coroutine
            // expects in that step.
            if (IsGuideStepWaitPlayerInput(GuideStep.step04) && !IsCurrentDialogValid("soldierAdvancedView"))
            {
                BreakTaskGuide();
            }
        }
    }
    /// <summary>
    /// 士兵征召教学
    /// </summary>
    IEnumerator SoldierConscription(byte troopID, string prefabName, string name, string content, string headIcon)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        // troopID must already be a key of ArmyTroopDict when step01 runs, since
                        // it is read with the indexer.
                        TroopGroup troopGroup = ArmyTroopManager.Instance.ArmyTroopDict[troopID];
                        if(!troopGroup.BusyInWorld())
                        {
                            // A troop that is free leads to a switch to the city and a move to the
                            // Banner building. Only that move's completion callback jumps to
                            // step02; WaitPlayerInput is called meanwhile.
                            BuildingInfo bInfo = ZaldeVexTools.GetBuildingInfo("Banner");
                            ZaldeVexTools.Switch2CityAndMoveToBuilding(bInfo, () =>
                            {
                                SetGuideStep(GuideStep.step02);
                                HangupGuideStep();
                            });
                            WaitPlayerInput();
                        }
                        else
                        {
                            // A troop busy in the world gets a dialogue with the given speaker and
                            // text, with no close callback, and the guide ends at once.
                            Dialogue(prefabName, name, content, headIcon, null);
                            BreakTaskGuide();
                        }
                    }
                    break;
                case GuideStep.step02:
                    {
                        //等待多长时间后开始引导步骤
                        yield return new WaitForSeconds(guideStepInterval);
                        if (IsCurrentDialogValid("ArmyTroopView") && IsCurrentDialogOpend())
                        {
                            ClickButton("ArmyTroopView(Clone)", "Btn_conscription", 0, 200, () => {
                                HangupGuideStep();
                            });
                            HangupGuideStep();
                        }
                    }
                    break;
                case GuideStep.step03:
                    {
                        //等待多长时间后开始引导步骤
                        yield return new WaitForSeconds(guideStepInterval);
                        // Steps 03 and 04 both require the soldierConscriptionView dialog, while
                        // the toggle and button are looked up in ArmyTroopConscriptionView(Clone).
                        if (IsCurrentDialogValid("soldierConscriptionView") && IsCurrentDialogOpend())
                        {
                            // This step uses ClickToggle for auto_toggle rather than ClickButton.
                            ClickToggle("ArmyTroopConscriptionView(Clone)", "auto_toggle", 0, 200, ()=> {
                                HangupGuideStep();
                            });
                            HangupGuideStep();
                        }
                    }
                    break;
                case GuideStep.step04:
                    {
                        //等待多长时间后开始引导步骤
                        yield return new WaitForSeconds(guideStepInterval);
                        if (IsCurrentDialogValid("soldierConscriptionView") && IsCurrentDialogOpend())
                        {
                            ClickButton("ArmyTroopConscriptionView(Clone)", "Btn_soldierconscription", 0, 200, () => {
                                HangupGuideStep();
                            });
                            HangupGuideStep();
                        }
                    }
                    break;
            }
            //选择引导结束的方式(不能把这一步去掉)
            yield return null;
            //如果玩家点击沙盘按钮步骤需要等待玩家输入，并且此时点击沙盘按钮打开的区域对象面板已经被关闭说明玩家输入有误，引导必须终止
            if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("ArmyTroopView"))
            {
                BreakTaskGuide();
            }
            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("soldierConscriptionView"))
            {
                BreakTaskGuide();
            }
            // Steps 03 and 04 share one dialog, so both checks test soldierConscriptionView.
            if (IsGuideStepWaitPlayerInput(GuideStep.step04) && !IsCurrentDialogValid("soldierConscriptionView"))
            {
                BreakTaskGuide();
            }
        }
    }
}
