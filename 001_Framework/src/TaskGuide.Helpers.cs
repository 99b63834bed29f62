/*
 * Helpers the guide calls around its steps. ResetPanel removes the indicator and gives input back.
 * GetGuideStepCount measures how long the guide has stayed on one step. RefreshGuideCondition
 * sends a hung-up guide back to prepare so its trigger runs again. The GuideDialog overload adds a
 * choice button: a coroutine waits for the named dialog to become current, fills and shows the
 * first btn_text_1 button, and points the guide at it. Clicking that button hangs the step up and
 * then runs chooseOperate.
 */
using System.Collections;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 引导的小工具：这段引导完成时的回调、一段引导结束时复原界面
/// </summary>
public partial class TaskGuide : MonoBehaviour
{
    /// <summary>
    /// 当前这段引导完成时要做的事（调用一次后清空）
    /// </summary>
    System.Action onStepComplete;

    /// <summary>
    /// 一段引导结束：去掉遮罩、箭头、火花，恢复玩家操作
    /// </summary>
    void ResetPanel()
    {
        ClearGuideIndicator();
        SetPlayerInput(true);
    }

    /// <summary>
    /// The step being timed and the time it was first asked about; they persist between calls.
    /// </summary>
    GuideStep countedStep = GuideStep.none;
    float countedSince = 0f;

    /// <summary>
    /// 引导已在 step 这一步停了多少个 guideStepInterval（从第一次问这一步时算起）
    /// </summary>
    int GetGuideStepCount(GuideStep step)
    {
        // Asking about a different step restarts the clock, so asking about two steps in turn
        // keeps resetting the count to 0.
        if (step != countedStep)
        {
            countedStep = step;
            countedSince = Time.time;
        }
        // Example: with guideStepInterval 2 and 5 seconds since the first call for this step,
        // (int)(5 / 2) gives 2.
        return (int)((Time.time - countedSince) / guideStepInterval);
    }

    /// <summary>
    /// 玩家点了建筑之后重新检查引导条件：挂起中的引导回到准备阶段，重新执行触发条件
    /// </summary>
    void RefreshGuideCondition()
    {
        // Only a hung-up step with an active guide goes back to prepare; other states are left as
        // they are.
        if (activeGuide != null && taskStep == TaskStep.hangup)
        {
            taskStep = TaskStep.prepare;
        }
    }

    /// <summary>
    /// 引导对话结束：恢复手势输入（对话时关掉的）
    /// </summary>
    void CloseFingerGestures()
    {
        FingerGestures.Instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// 对话指引，可带一个选择按钮（功能表达式 GuideDialogWithChoice）：对话同 GuideDialog(prefabName, name, content, headIcon)；
    /// withChoice 时对话框的选择按钮（文字节点 btn_text_1 所在的按钮）显示 chooseButton 的文字，
    /// 点它结束这段对话指引，并执行功能表达式 chooseOperate
    /// </summary>
    public void GuideDialog(string prefabName, string name, string content, string headIcon, bool withChoice, string chooseButton, string chooseOperate)
    {
        GuideDialog(prefabName, name, content, headIcon);
        if (withChoice)
        {
            StartCoroutine(GuideDialogChoiceCoroutine(prefabName, chooseButton, chooseOperate));
        }
    }

    IEnumerator GuideDialogChoiceCoroutine(string prefabName, string chooseButton, string chooseOperate)
    {
        // Checked every frame; the coroutine keeps waiting for as long as a different dialog, or
        // none, is current.
        yield return new WaitUntil(() => AUIManager.GetCurrentDialog() != null && AUIManager.GetCurrentDialog().dialogName == prefabName);
        var dataBinds = AUIManager.GetCurrentDialog().GetComponentsInChildren<DataBind>(true);
        for (int i = 0; i < dataBinds.Length; i++)
        {
            // Only the first DataBind keyed btn_text_1 is used.
            if (dataBinds[i].key != "btn_text_1")
            {
                continue;
            }
            dataBinds[i].GetComponent<Text>().text = ZaldeVexTools.GetStringContentFormat(chooseButton);
            var btn = dataBinds[i].GetComponentInParent<Button>();
            if (btn != null)
            {
                btn.gameObject.SetActive(true);
                // 箭头和遮罩指着选择按钮，点它结束这段对话
                ClickButton(btn.GetComponent<RectTransform>(), (int)ZaldeVexConst.ArrowDirection.Up, 60, () =>
                {
                    // The step is hung up before chooseOperate runs, so an expression that starts
                    // a new guide step does not have its work undone.
                    HangupGuideStep();
                    if (!string.IsNullOrEmpty(chooseOperate))
                    {
                        ProtoExpression.ExecuteExpression(chooseOperate);
                    }
                });
            }
            // Stops after the first btn_text_1 even when it has no parent Button, in which case
            // nothing is wired.
            break;
        }
    }
}
