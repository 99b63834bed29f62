/*
 * Builds the daily task list from every Task2 record whose mainID is "active". Tasks found in the
 * daily mission map are opened and carry their progress and award state, and the rest are closed
 * with zero progress. The list is then sorted. FillItemData draws each row, greying out closed
 * tasks, and sets the points, the progress percentage and a click handler. The handler opens the
 * details dialog for opened tasks and shows an unlock tip for closed ones.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class ViewTaskDailyAdapter : ListDataAdapter
{

    /// <summary>
    /// Rebuilt by Initialize and indexed by cellindex in FillItemData and GetCount.
    /// </summary>
    public List<TaskDailyInnerInfo> taskDailyInfoList = new List<TaskDailyInnerInfo>();

    public override void Initialize()
    {
        taskDailyInfoList.Clear();
        foreach (var item in ADataAtlasManager.GetDataWithType<Task2>())
        {
            if (item.Value.mainID == "active")
            {
                if (ANetModulesDataAtlas.missionList.dailyMissionMapper.ContainsKey(item.Key))
                {
                    MissionInfo mi = ANetModulesDataAtlas.missionList.dailyMissionMapper[item.Key];
                    Activeextrainfo activeExtraInfo = ADataAtlasManager.GetDataWithTypeById<Activeextrainfo>(item.Key);
                    taskDailyInfoList.Add(new TaskDailyInnerInfo(item.Value, 
                        activeExtraInfo,
                        mi.schedule / item.Value.stage,
                        mi.awardState,
                        (int)TaskDailyState.Opened));
                }
                else
                {
                    Activeextrainfo activeExtraInfo = ADataAtlasManager.GetDataWithTypeById<Activeextrainfo>(item.Key);
                    // Tasks the server has not sent get a schedule of 0, an award state of 0 and
                    // the Closed state.
                    taskDailyInfoList.Add(new TaskDailyInnerInfo(item.Value, activeExtraInfo, 0, 0,
                        (int)TaskDailyState.Closed));
                };
            }
        }

        // Ascending on isOpened*100 + isCompleted, so isOpened decides the order while isCompleted
        // stays below 100. isOpened 0 with isCompleted 1 gives 1, which sorts before isOpened 1
        // with isCompleted 0, which gives 100. List.Sort is not stable, so rows with equal keys
        // may change order.
        taskDailyInfoList.Sort(delegate(TaskDailyInnerInfo a, TaskDailyInnerInfo b) 
        {
            return a.isOpened * 100 + a.isCompleted - (b.isOpened * 100 + b.isCompleted); 
        });

    }

    public override void FillItemData(UnityEngine.GameObject item, int cellindex)
    {
        ViewTaskDailyCellMapper cell = item.GetComponent<ViewTaskDailyCellMapper>();
        // If any of these bound components is missing, the method logs and leaves the row
        // unfilled.
        if (cell.points == null || cell.taskName == null || cell.panelUncompleted == null || cell.panelCompleted == null || cell.processImage == null || cell.icon == null)
        {
            ADebug.Log("some component is miss");
            return;
        }

        ZaldeVexTools.SetImageSprite(cell.icon, taskDailyInfoList[cellindex].taskInfo.iconId);
        // The corner icon is hidden when the extra info has no icon name, whether null or empty.
        if (taskDailyInfoList[cellindex].extraInfo.icon == null || taskDailyInfoList[cellindex].extraInfo.icon == "")
        {
            cell.iconCornor.gameObject.SetActive(false);
        }
        else
        {
            cell.iconCornor.gameObject.SetActive(true);
            ZaldeVexTools.SetImageSprite(cell.iconCornor, taskDailyInfoList[cellindex].extraInfo.icon);
        }

        cell.taskName.text = ZaldeVexTools.GetStringContentFormat(taskDailyInfoList[cellindex].taskInfo.taskName);

        // Closed tasks show neither panel and grey out the icons and points.
        if (taskDailyInfoList[cellindex].isOpened == (int)TaskDailyState.Closed)
        {
            cell.panelCompleted.SetActive(false);
            cell.panelUncompleted.SetActive(false);
            cell.icon.SetGray(true);
            cell.iconCornor.SetGray(true);
            cell.points.color = Color.gray;
        }
        else
        {
            cell.icon.SetGray(false);
            cell.iconCornor.SetGray(false);
            cell.points.color = Color.white;
            if (taskDailyInfoList[cellindex].isCompleted == (int)TaskDailyState.Closed)
            {
                cell.panelCompleted.SetActive(true);
                cell.panelUncompleted.SetActive(false);
            }
            else
            {
                cell.panelCompleted.SetActive(false);
                cell.panelUncompleted.SetActive(true);
            }
        }



        // The points are the second ':' field of the first reward entry, so "x:20" shows "+20".
        // rewardList must have at least one entry.
        cell.points.text = "+" + taskDailyInfoList[cellindex].taskInfo.rewardList[0].Split(':')[1];

        // Float division of schedule by the extra info's stage. 3 of 4 gives 0.75, which sets the
        // fill amount and the percentage text with 0 passed to FloatToPercentString. A stage of 0
        // gives Infinity or NaN rather than an exception.
        float temp = ((float)taskDailyInfoList[cellindex].schedule / (float)taskDailyInfoList[cellindex].extraInfo.stage);
        cell.processValue.text = ZaldeVexTools.FloatToPercentString(temp, 0);
        cell.processImage.fillAmount = temp;

        //***注册：点击打开弹出窗*** 
        cell.cellBtn.onClick.RemoveAllListeners();
        // The handler captures cellindex and reads the list when clicked, so it acts on whatever
        // entry is at that index at that moment.
        cell.cellBtn.onClick.AddListener(() =>
        {
            if (taskDailyInfoList[cellindex].isOpened == (int)TaskDailyState.Opened)
            {
                // The static is set before the dialog opens, so the dialog can read the chosen
                // task.
                ViewTaskDailyInfoLogic.taskDailyInnerInfo = taskDailyInfoList[cellindex];
                View vw = ADataAtlasManager.GetDataWithTypeById<View>("taskDailyInfoView");
                Dialog myDialog = AUIManager.OpenDialog(vw.path + vw.uID);
            }
            else
            {
                // The tip text is built from the "dailyTaskUnopen" template and the required
                // building level, and it is written into the tips view after ShowTip is called.
                string content = ZaldeVexTools.GetStringContentFormat("dailyTaskUnopen", new string[]{taskDailyInfoList[cellindex].extraInfo.buildinglevel.ToString()});
                AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
                ViewGeneralTipsLogic.Instance.textContent.text = content;
            }
        });
    }

    public override int GetCount()
    {
        return taskDailyInfoList.Count;
    }
}

/// <summary>
/// Snapshot of one daily row, made in Initialize and read by FillItemData and by the details
/// dialog.
/// </summary>
public class TaskDailyInnerInfo
{
    public Task2 taskInfo;
    public Activeextrainfo extraInfo;
    public int schedule; //进度
    /// <summary>
    /// The award state from MissionInfo, or 0 for tasks that are not opened.
    /// </summary>
    public int isCompleted;
    public int isOpened; //TaskDailyState.Closed：该任务未开启; TaskDailyState.Opened：该任务已开启

    public TaskDailyInnerInfo(Task2 taskInfo, Activeextrainfo extraInfo, int schedule, int isCompleted, int isOpened)
    {
        this.taskInfo = taskInfo;
        this.extraInfo = extraInfo;
        this.schedule = schedule;
        this.isCompleted = isCompleted;
        this.isOpened = isOpened;
    }
}
