/*
 * Fills a daily-task detail dialog from the static taskDailyInnerInfo, which must be assigned
 * before the view needs it: task name and description, progress counts, and coin totals derived
 * from the first reward entry. The Bind coroutines poll each frame until that field is set, then
 * write their text. The "btn_go" handler closes this dialog and the daily task list, then runs the
 * task's jump expression. StartBegin and OnSpawn register the view in the static instance, and
 * OnDeSpawn clears it.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewTaskDailyInfoLogic : UIViewDataBind
{
    public static ViewTaskDailyInfoLogic instance;

    public static TaskDailyInnerInfo taskDailyInnerInfo;

    public override void StartBegin()
    {
        instance = this;
        // Gesture input is switched off while the dialog is up, unless a guide is running.
        if (!BGuide.Instance.IsGuideRunning())
        {
            FingerGestures.Instance.gameObject.SetActive(false);
        }
    }

    public override void StartEnd()
    {
        Text completedNum = GetDataBind("completed_num").GetComponent<Text>();
        Text obtainNum = GetDataBind("obtain_num").GetComponent<Text>();
        // Each reward entry is a colon-separated string, and the part after the first colon is the
        // per-unit coin count. For example, "c:50" yields 50. This throws if rewardList is empty
        // or that part is not an integer.
        int coinValue = int.Parse(taskDailyInnerInfo.taskInfo.rewardList[0].Split(':')[1]);
        // RTL swaps the arguments so the templates read right to left. For example, with schedule
        // 3, stage 5 and coin 50, RTL gives 5,3 and 250,150, and otherwise 3,5 and 150,250.
        if (ALocalizeManager.Instance.IsRtl)
        {
            completedNum.text = string.Format(completedNum.text, taskDailyInnerInfo.extraInfo.stage,
                taskDailyInnerInfo.schedule);
            obtainNum.text = string.Format(obtainNum.text, taskDailyInnerInfo.extraInfo.stage * coinValue,
                taskDailyInnerInfo.schedule * coinValue);
        }
        else
        {
            completedNum.text = string.Format(completedNum.text, taskDailyInnerInfo.schedule,
                taskDailyInnerInfo.extraInfo.stage);
            obtainNum.text = string.Format(obtainNum.text, taskDailyInnerInfo.schedule * coinValue,
                taskDailyInnerInfo.extraInfo.stage * coinValue);
        }
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "iamge_task":
            {
                // Yielding zero waits a frame until the info is assigned. This key only waits and
                // sets nothing.
                while (taskDailyInnerInfo == null)
                {
                    yield return 0.0f;
                }
            }
                break;
            case "text_taskinfo":
            {
                while (taskDailyInnerInfo == null)
                {
                    yield return 0.0f;
                }

                dataBind.Text.text =
                    ZaldeVexTools.GetStringContentFormat(taskDailyInnerInfo.taskInfo.taskDescription);
            }
                break;
            case "title_task":
            {
                while (taskDailyInnerInfo == null)
                {
                    yield return 0.0f;
                }

                dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(taskDailyInnerInfo.taskInfo.taskName);
            }
                break;
            case "btn_go":
            {
                // The listener reads taskDailyInnerInfo when clicked, not when bound.
                dataBind.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (AUIManager.IsDialogOpen("taskDailyInfoView"))
                    {
                        AUIManager.CloseDialog("taskDailyInfoView");
                    }

                    if (AUIManager.IsDialogOpen("taskDailyView"))
                    {
                        AUIManager.CloseDialog("taskDailyView");
                    }

                    taskDailyInnerInfo.taskInfo.jumpto.ExecuteExpression();
                });
            }
                break;
        }
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
