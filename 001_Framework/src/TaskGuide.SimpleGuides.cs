/*
 * Runs scripted tutorial guides as coroutines on the TaskGuide component. Each guide is an endless
 * loop that switches on the shared guideStep field and leads the player through a short chain of
 * UI or map actions. A typical step disables player input and points the guide indicator at a
 * target through ClickButton, ShowModuleList, MoveToBuilding, MoveToBaseland or WaitDialogClose.
 * Its callback clears the indicator, invokes onStepComplete if set and then nulls it, so a second
 * call fires nothing. Several guides also check, between frame yields, whether the dialog the
 * current step waits on is gone; if so they hang the step up and restart from step01 once the HUD
 * is current again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public partial class TaskGuide : MonoBehaviour
{

    #region 简单引导

    /// <summary>
    /// 雷达预警引导
    /// </summary>
    IEnumerator AboutRadarEvent(string prefabName, string name, string content, string headIcon)
    {
        // Only step01 does work here: it disables input, plays the radar warning expression, waits
        // guideStepInterval seconds, then shows a dialogue built from the prefab name, speaker
        // name, text and head icon, passing null, false and two empty strings for the remaining
        // arguments. Any other guideStep value matches nothing and the loop only yields.
        while (true)
        {
            if (guideStep == GuideStep.step01)
            {
                SetPlayerInput(false);
                ACustomExpression.GuideRadarWarning();
                yield return new WaitForSeconds(guideStepInterval);
                Dialogue(prefabName, name, content, headIcon, null, false, "", "");
                // Each pass that still finds guideStep at step01 runs this whole block again, so
                // progress depends on guideStep being changed after WaitPlayerInput.
                WaitPlayerInput();
            }
            // Two frame yields per pass keep the loop from re-checking guideStep more than once
            // every two frames.
            yield return null;
            yield return null;
        }
    }

    /// <summary>
    /// Three steps: open the building's module list, tap modules_02 in modulesDialog, then, once
    /// radar_view is open, keep it on screen for five seconds before closing the guide dialogs and
    /// completing the active guide.
    /// </summary>
    IEnumerator AboutRadarView(string buildingId)
    {
        while (true)
        {
            // Step values with no case here, such as hangupUnexpect, fall through and only reach
            // the yields and recovery checks below.
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);
                    // The callback runs when the module list step finishes; it clears the
                    // indicator and fires the pending onStepComplete once, nulling it so a
                    // repeated callback does nothing.
                    ShowModuleList(buildingId, () =>
                    {
                        ClearGuideIndicator();
                        if (onStepComplete != null)
                        {
                            onStepComplete();
                            onStepComplete = null;
                        }
                    });
                    // Step01 is hung up rather than set to wait for input, so the recovery checks
                    // below, which test only the waiting state of step02 and step03, do not react
                    // to it.
                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    SetPlayerInput(false);
                    yield return new WaitForSeconds(guideStepInterval);
                    // Highlights modules_02 inside modulesDialog(Clone) with a rectangular shape
                    // after waiting guideStepInterval seconds; the arguments 0 and 200 are the
                    // ones passed by most ClickButton calls in this file.
                    ClickButton("modulesDialog(Clone)", "modules_02", 0, 200, () =>
                    {
                        ClearGuideIndicator();
                        if (onStepComplete != null)
                        {
                            onStepComplete();
                            onStepComplete = null;
                        }
                    }, BtnShapeType.rect);
                    WaitPlayerInput();
                    break;
                case GuideStep.step03:
                    // Step03 acts only when radar_view is both the valid current dialog and
                    // reported opened; until then the pass does nothing and the check repeats on
                    // the next loop.
                    if (IsCurrentDialogValid("radar_view") && IsCurrentDialogOpend())
                    {
                        SetPlayerInput(false);
                        // Input stays disabled for a fixed five seconds while the radar view is
                        // shown, then GuideCloseAllDialogs and ActiveGuideComplete end this guide
                        // without waiting for the player.
                        yield return new WaitForSeconds(5f);
                        GuideCloseAllDialogs();
                        ActiveGuideComplete();
                    }
                    break;
            }
            yield return null;
            // Runs one frame after the step's work: if step02 is waiting on input but
            // modulesDialog is no longer current, or step03 is waiting but radar_view is not, the
            // indicator is cleared and the step is marked as unexpectedly hung up.
            if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("modulesDialog"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }
            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("radar_view"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }
            // Recovery waits until the current dialog is the HUD, then closes the guide dialogs
            // and sets step01, so the player is led through the whole chain again rather than
            // resuming mid-way.
            if (guideStep == GuideStep.hangupUnexpect && AUIManager.GetCurrentDialog().dialogName == "HUD")
            {
                GuideCloseAllDialogs();
                SetGuideStep(GuideStep.step01);
            }
            yield return null;
        }
    }

    #endregion

    #region 引导主世界建筑

    public void InstallNewBuilding(string buildingId)
    {
    }

    public void AttackedNewBuilding(string buildingId)
    {
    }

    /// <summary>
    /// Same three-step shape and recovery as AboutRadarView, but step02 has no delay and passes no
    /// shape argument, and step03 waits for the player to close business_res instead of closing it
    /// after a fixed delay.
    /// </summary>
    IEnumerator UpgradeBlackMarket(string buildingId)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);
                    ShowModuleList(buildingId, () =>
                    {
                        ClearGuideIndicator();
                        if (onStepComplete != null)
                        {
                            onStepComplete();
                            onStepComplete = null;
                        }
                    });
                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    SetPlayerInput(false);
                    ClickButton("modulesDialog(Clone)", "modules_02", 0, 200, () =>
                    {
                        ClearGuideIndicator();
                        if (onStepComplete != null)
                        {
                            onStepComplete();
                            onStepComplete = null;
                        }
                    });
                    WaitPlayerInput();
                    break;
                case GuideStep.step03:
                    if (IsCurrentDialogValid("business_res") && IsCurrentDialogOpend())
                    {
                        SetPlayerInput(false);
                        // Completion of step03 is tied to business_res closing; input is disabled
                        // first, so the player's way out is whatever the dialog itself offers.
                        WaitDialogClose("business_res", () =>
                        {
                            ClearGuideIndicator();
                            if (onStepComplete != null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                        });
                        WaitPlayerInput();
                    }
                    break;
            }
            yield return null;
            // If step02 or step03 waits on input while its dialog (modulesDialog or business_res)
            // is not current, the step is hung up and later restarted from step01 once the HUD
            // returns.
            if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("modulesDialog"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }
            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("business_res"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }
            if (guideStep == GuideStep.hangupUnexpect && AUIManager.GetCurrentDialog().dialogName == "HUD")
            {
                GuideCloseAllDialogs();
                SetGuideStep(GuideStep.step01);
            }
            yield return null;
        }
    }

    #endregion

    #region 建造主堡后引导 基础建筑

    /// <summary>
    /// Step01 moves to the building and hangs up until the move callback fires, step02 points at
    /// the building itself, and step03 completes when the player closes blackMarketView. This
    /// coroutine has no recovery checks of its own, so if a dialog disappears early the loop simply
    /// keeps waiting at the step it reached.
    /// </summary>
    IEnumerator LookMineMainBuilding(string buildingId)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);
                    MoveToBuilding(buildingId, () =>
                    {
                        ClearGuideIndicator();
                        if (onStepComplete != null)
                        {
                            onStepComplete();
                            onStepComplete = null;
                        }
                    });
                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    // Unlike step01, this step does not disable input before highlighting the
                    // building.
                    ClickBuilding(buildingId, 0, 200, () =>
                    {
                        ClearGuideIndicator();
                        if (onStepComplete != null)
                        {
                            onStepComplete();
                            onStepComplete = null;
                        }
                    });
                    WaitPlayerInput();
                    break;
                case GuideStep.step03:
                    // Step03 does nothing until blackMarketView is current and opened, so the
                    // guide idles here until the building tap opens it.
                    if (IsCurrentDialogValid("blackMarketView") && IsCurrentDialogOpend())
                    {
                        WaitDialogClose("blackMarketView", () =>
                        {
                            ClearGuideIndicator();
                            if (onStepComplete != null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                        });
                        WaitPlayerInput();
                    }
                    break;
            }
            yield return null;
            yield return null;
        }
    }

    #endregion

    #region 引导基地加速

    /// <summary>
    /// Guides the player to speed up a locked baseland area: move to it, tap its openable element,
    /// then confirm acceleration in the secondConfirmation dialog.
    /// </summary>
    IEnumerator ArchitectureToSpeedUp(string baselandId)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    SetPlayerInput(false);
                    MoveToBaseland(baselandId, () =>
                    {
                        ClearGuideIndicator();
                        if (onStepComplete != null)
                        {
                            onStepComplete();
                            onStepComplete = null;
                        }
                    });
                    HangupGuideStep();
                    break;
                case GuideStep.step02:
                    yield return new WaitForSeconds(guideStepInterval);
                    // Lock data is looked up by baselandId in the shared host data buffer; a null
                    // result means there is nothing to tap, and the whole guide is broken off
                    // instead of waiting.
                    LockArea lockData = AHostDataBuffer.Instance.GetLock(baselandId);
                    if (lockData != null)
                    {
                        // The tap target is the RectTransform of the lock's openable object, so
                        // this ClickButton call is given a transform rather than a dialog and
                        // button name pair.
                        RectTransform buildingPos = lockData.openable.GetComponent<RectTransform>();
                        ClickButton(buildingPos, 0, 200, () =>
                        {
                            ClearGuideIndicator();
                            if(onStepComplete!=null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                            // If the tap has already made secondConfirmation the current dialog,
                            // the accelerate button is highlighted inside the same callback; by
                            // then onStepComplete has already fired and been nulled, so the inner
                            // callback only clears the indicator.
                            if (AUIManager.GetCurrentDialog().dialogName == "secondConfirmation")
                            {
                                //这里不作onStepComplete类延迟，考虑二次确认直接加速
                                ClickButton("secondConfirmation(Clone)", "btn_accelerate", 0, 200, () =>
                                {
                                    ClearGuideIndicator();
                                });
                            }
                        });
                        WaitPlayerInput();
                    }
                    else
                    {
                        BreakTaskGuide();
                    }
                    break;
                case GuideStep.step03:
                    // Step03 highlights the accelerate button when secondConfirmation is current
                    // and opened at this step; completion is deferred twice, first until the
                    // button is tapped and then until the dialog closes, after which all guide
                    // dialogs are closed before onStepComplete fires.
                    if (IsCurrentDialogValid("secondConfirmation") && IsCurrentDialogOpend())
                    {
                        ClickButton("secondConfirmation(Clone)", "btn_accelerate", 0, 200, () =>
                        {
                            WaitDialogClose("secondConfirmation", () =>
                            {
                                GuideCloseAllDialogs();
                                ClearGuideIndicator();
                                if (onStepComplete != null)
                                {
                                    onStepComplete();
                                    onStepComplete = null;
                                }
                            });
                        });
                        WaitPlayerInput();
                    }
                    break;

            }
            yield return null;
            yield return null;
        }
    }

    #endregion

    #region 任务指引



    /// <summary>
    /// One-step guide that highlights hud_task_btn on the HUD. It acts only while
    /// ViewHUDLogic.Instance.isOut is false; while that flag is true every pass just yields two
    /// frames and the guide waits.
    /// </summary>
    IEnumerator ShowUpdateTaskList()
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        SetPlayerInput(false);
                        ClickButton("HUD(Clone)", "hud_task_btn", 0, 200, () =>
                        {
                            ClearGuideIndicator();
                            if (onStepComplete != null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                        });
                        WaitPlayerInput();
                    }
                    break;
            }

            yield return null;
            yield return null;
        }
    }

    #endregion

    #region 使用部队单修

    /// <summary>
    /// Leads from the HUD hero info button to the potion button, then to the entry for itemId in
    /// guideItemListView. If ZaldeVexTools.IsUseSingle(itemId) is false after that tap, step04
    /// follows with the item entry in guideItemUseListView.
    /// </summary>
    IEnumerator FirstUseSingle(string itemId)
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
                        ClearGuideIndicator();
                        if (onStepComplete != null)
                        {
                            onStepComplete();
                            onStepComplete = null;
                        }
                    }, BtnShapeType.rect);
                }
                // HangupGuideStep is called after the isOut check whether or not the HUD button
                // was highlighted.
                HangupGuideStep();
                break;
            case GuideStep.step02:
                // Step02 waits guideStepInterval seconds, highlights btn_potion in
                // hero_info(Clone) and hangs up again until the tap callback fires.
                yield return new WaitForSeconds(guideStepInterval);
                ClickButton("hero_info(Clone)", "btn_potion", 0, 200, () =>
                {
                    ClearGuideIndicator();
                    if (onStepComplete != null)
                    {
                        onStepComplete();
                        onStepComplete = null;
                    }
                }, BtnShapeType.rect);
                HangupGuideStep();
                break;
            case GuideStep.step03:
                yield return new WaitForSeconds(guideStepInterval);
                // The list is found by name inside guideItemListView, and the entry is looked up
                // as item_ plus the id, so an itemId of 3001 targets a child named item_3001.
                AListView itemList = FindObjectInDialog("guideItemListView","itemList_view").GetComponent<AListView>();
                if (itemList != null)
                {
                    GameObject item = FindObjectInDialog(itemList.gameObject, "item_" + itemId);
                    if (item != null)
                    {
                        ClickButton(item, 0, 200, () =>
                        {
                            // The check runs inside the tap callback: true clears the indicator
                            // and fires onStepComplete, while false jumps straight to step04
                            // without firing onStepComplete or clearing the indicator.
                            if (ZaldeVexTools.IsUseSingle(itemId))
                            {
                                ClearGuideIndicator();
                                if (onStepComplete != null)
                                {
                                    onStepComplete();
                                    onStepComplete = null;
                                }
                            }
                            else
                            {
                                SetGuideStep(GuideStep.step04);
                            }
                        }, BtnShapeType.rect);
                        WaitPlayerInput();
                    }
                    else
                    {
                        // When the entry is not in the list the guide ends early: the indicator is
                        // disabled, the list dialog is closed, and TaskGuideManger resets its
                        // guide box data and raises TatlGuideCompleteEvent.
                        DisableGuideIndicator();
                        AUIManager.CloseDialog(FindObjectInDialog("guideItemListView"));
                        TaskGuideManger.Instance.InitGuideBoxData();
                        TaskGuideManger.Instance.TatlGuideCompleteEvent();
                    }
                }
                break;
            case GuideStep.step04:
                yield return new WaitForSeconds(guideStepInterval);
                AListView itemUseList = FindObjectInDialog("guideItemUseListView", "itemList_view").GetComponent<AListView>();
                if (itemUseList != null)
                {
                    // Step04 targets the child named item rather than one keyed by itemId, and
                    // uses a square highlight.
                    GameObject item = FindObjectInDialog(itemUseList.gameObject, "item");
                    if (item != null)
                    {
                        ClickButton(item, 0, 200, () =>
                        {
                            ClearGuideIndicator();
                            if (onStepComplete != null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                        }, BtnShapeType.square);
                        WaitPlayerInput();
                    }
                    else
                    {
                        // Same early ending as step03, closing guideItemUseListView instead.
                        DisableGuideIndicator();
                        AUIManager.CloseDialog(FindObjectInDialog("guideItemUseListView"));
                        TaskGuideManger.Instance.InitGuideBoxData();
                        TaskGuideManger.Instance.TatlGuideCompleteEvent();
                    }
                }
                break;

        }
        yield return null;
        // Only the HUD-return restart applies here; this coroutine has no per-step dialog checks
        // that would set hangupUnexpect itself.
        if (guideStep == GuideStep.hangupUnexpect && AUIManager.GetCurrentDialog().dialogName == "HUD")
        {
            GuideCloseAllDialogs();
            SetGuideStep(GuideStep.step01);
        }
        yield return null;
        }
    }

    #endregion

    #region 科技指引

    /// <summary>
    /// Four steps: the HUD hero info button, btn_skill in hero_info, the button GetSkillBtn returns
    /// for techId, then btn_learn once heroSkill_learning is open. No step in this guide disables
    /// player input.
    /// </summary>
    IEnumerator AcademyLearningSkill(string techId)
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        ClickButton("HUD(Clone)", "btn_heroInfo", 1, 200, () =>
                        {
                            ClearGuideIndicator();
                            if (onStepComplete != null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                        }, BtnShapeType.rect);
                        WaitPlayerInput();
                    }
                    HangupGuideStep();
                    break;
                 case GuideStep.step02:
                    yield return new WaitForSeconds(guideStepInterval);
                        ClickButton("hero_info(Clone)", "btn_skill", 0, 200, () =>
                        {
                            ClearGuideIndicator();
                            if (onStepComplete != null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                        }, BtnShapeType.rect);
                     WaitPlayerInput();
                    break;
                case GuideStep.step03:
                    yield return new WaitForSeconds(guideStepInterval);
                    // A null button from GetSkillBtn means the tech cannot be targeted, so the
                    // guide is broken off rather than left waiting.
                    RectTransform skillBtn = GetSkillBtn(techId);
                    if (skillBtn != null)
                    {
                        ClickButton(skillBtn, 0, 200, () =>
                        {
                            ClearGuideIndicator();
                            if (onStepComplete != null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                        }, BtnShapeType.rect);
                        WaitPlayerInput();
                    }
                    else
                    {
                        BreakTaskGuide();
                    }
                    break;
                case GuideStep.step04:
                    // Step04 waits for heroSkill_learning to be current and opened, then after
                    // guideStepInterval seconds highlights btn_learn.
                    if (IsCurrentDialogValid("heroSkill_learning") && IsCurrentDialogOpend())
                    {
                        yield return new WaitForSeconds(guideStepInterval);
                        ClickButton("heroSkill_learning(Clone)", "btn_learn", 0, 200, () =>
                        {
                            ClearGuideIndicator();
                            if (onStepComplete != null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                        }, BtnShapeType.rect);
                        WaitPlayerInput();
                    }
                    break;
            }
            yield return null;
            // Here a missing dialog is not retried as in the other guides: leaving the HUD while
            // step01 waits, or hero_info while step02 waits, breaks the whole guide.
            if (IsGuideStepWaitPlayerInput(GuideStep.step01) && !IsCurrentDialogValid("HUD"))
            {
                BreakTaskGuide();
            }
            if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("hero_info"))
            {
                BreakTaskGuide();
            }
            yield return null;
        }
    }

    #endregion

    #region 联盟指引

    /// <summary>
    /// Leads from btn_uni on the HUD to btn_found in allianceListView, then completes when the
    /// player closes allianceFoundView. Recovery matches AboutRadarView, with allianceListView
    /// watched at step02 and allianceFoundView at step03.
    /// </summary>
    IEnumerator MyAllianceControl()
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    // Step01 acts only while the HUD is not out; otherwise it idles until isOut
                    // turns false.
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        SetPlayerInput(false);
                        ClickButton("HUD(Clone)", "btn_uni", 0, 200, () =>
                        {
                            ClearGuideIndicator();
                            if (onStepComplete != null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                        }, BtnShapeType.rect);
                        WaitPlayerInput();
                    }
                    break;
                case GuideStep.step02:
                    SetPlayerInput(false);
                    ClickButton("allianceListView(Clone)", "btn_found", 0, 200, () =>
                    {
                        ClearGuideIndicator();
                        if (onStepComplete != null)
                        {
                            onStepComplete();
                            onStepComplete = null;
                        }
                    }, BtnShapeType.rect);
                    WaitPlayerInput();
                    break;
                case GuideStep.step03:
                    if (IsCurrentDialogValid("allianceFoundView") && IsCurrentDialogOpend())
                    {
                        SetPlayerInput(false);
                        WaitDialogClose("allianceFoundView", () =>
                        {
                            ClearGuideIndicator();
                            if (onStepComplete != null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                        });
                        WaitPlayerInput();
                    }
                    break;
            }
            yield return null;
            // A step02 or step03 wait whose dialog is no longer current hangs the guide up, and
            // the HUD check below restarts it from step01.
            if (IsGuideStepWaitPlayerInput(GuideStep.step02) && !IsCurrentDialogValid("allianceListView"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }
            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("allianceFoundView"))
            {
                ClearGuideIndicator();
                HangupGuideStepUnexpect();
            }
            if (guideStep == GuideStep.hangupUnexpect && AUIManager.GetCurrentDialog().dialogName == "HUD")
            {
                GuideCloseAllDialogs();
                SetGuideStep(GuideStep.step01);
            }
            yield return null;
        }
    }

    #endregion

    #region 聊天指引

    /// <summary>
    /// Two steps: highlight btn_chat on the HUD while it is not out, then, once chat_mainView is
    /// current and opened, complete the step when the player closes it. No recovery checks run
    /// between the yields, so an early close leaves the guide waiting at its step.
    /// </summary>
    IEnumerator ChatViewControl()
    {
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    if (!ViewHUDLogic.Instance.isOut)
                    {
                        SetPlayerInput(false);
                        ClickButton("HUD(Clone)", "btn_chat", 0, 200, () =>
                        {
                            ClearGuideIndicator();
                            if (onStepComplete != null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                        }, BtnShapeType.rect);
                        WaitPlayerInput();
                    }
                    break;
                case GuideStep.step02:
                    if (IsCurrentDialogValid("chat_mainView") && IsCurrentDialogOpend())
                    {
                        SetPlayerInput(false);
                        WaitDialogClose("chat_mainView", () =>
                        {
                            ClearGuideIndicator();
                            if (onStepComplete != null)
                            {
                                onStepComplete();
                                onStepComplete = null;
                            }
                        });
                        WaitPlayerInput();
                    }
                    break;
            }
            yield return null;
            yield return null;
        }
    }

    #endregion
}
