/*
 * Walks the player through using one item: open the backpack from the HUD, tap the slot holding
 * itemId, then press the use button in the item detail panel and again in the use window. ItemUse
 * is a coroutine that loops forever and switches on the shared guideStep field. It never assigns
 * guideStep itself, so moving between steps depends on WaitPlayerInput, HangupGuideStep and
 * BreakTaskGuide. Each later step first waits guideStepInterval and then acts only if the expected
 * dialog is current and open.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Framework;


/// <summary>
/// 物品相关教学
/// </summary>
partial class TaskGuide : MonoBehaviour
{

    /// <summary>
    /// 指定物品使用教学,该处背包最易捕获错误（目前下存在错误时停止引导）
    /// </summary>
    IEnumerator ItemUse(string itemId)
    {
        // Every pass re-reads guideStep, so a step whose dialog is not open yet is simply tried
        // again after another interval wait; the loop has no exit and ends only when the coroutine
        // is stopped.
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.step01:
                    {
                        if (!ViewHUDLogic.Instance.isOut)
                        {                        
                            ClickButton("HUD(Clone)", "btn_item", 0, 200, () => {
                                WaitPlayerInput();
                            });
                            WaitPlayerInput();
                        }
                    }
                    break;
                case GuideStep.step02:
                    {
                        //等待多长时间后开始引导步骤
                        yield return new WaitForSeconds(guideStepInterval);
                        if (IsCurrentDialogValid("backpack") && IsCurrentDialogOpend())
                        {
                            // While the backpack list is not filled, nothing happens this pass and
                            // the step is retried after the next interval wait.
                            if (IsBackPackFillDone())
                            {
                                int index = TryGetItemIndex(itemId);
                                if (index >= 0)
                                {
                                    AListView backpackList = ViewBackpackLogic.instance.backpackList;
                                    // GotoIndex gets half the interval (0.5 with an interval of
                                    // 1), and the coroutine then waits the full interval before
                                    // reading the slot's GameObject.
                                    backpackList.GotoIndex(index, guideStepInterval/2f);
                                    yield return new WaitForSeconds(guideStepInterval);
                                    GameObject go = backpackList.GameobjectInIndex(index);
                                    if (go != null)
                                    {
                                        RectTransform rt = go.GetComponent<RectTransform>();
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
                                else
                                {
                                    // A negative index from TryGetItemIndex ends the guide instead
                                    // of retrying, as does a null slot object above.
                                    BreakTaskGuide();
                                }
                            }
                        }
                    }
                    break;
                case GuideStep.step03:
                    {
                        //等待多长时间后开始引导步骤
                        yield return new WaitForSeconds(guideStepInterval);
                        if (IsCurrentDialogValid("itemMoreInfo") && IsCurrentDialogOpend())
                        {
                            ClickButton("itemMoreInfo(Clone)", "btn_use", 0, 200, () => {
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
                        if (IsCurrentDialogValid("generaUseWindow") && IsCurrentDialogOpend())
                        {
                            ClickButton("generaUseWindow(Clone)", "btn_use", 0, 200, () => {
                                HangupGuideStep();
                            });
                            HangupGuideStep();
                        }
                    }
                    break;
            }
            //选择引导结束的方式(不能把这一步去掉)
            yield return null;
            yield return null;
        }
    }

}
