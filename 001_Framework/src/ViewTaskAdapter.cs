/*
 * Builds a flat list of title and task rows for one task category, which the static taskType
 * selects. Initialize clears the rows and calls OnItemExtendsFunc, which takes that category's
 * mission map and groups its tasks. Tasks whose reward was claimed go into one list, and every
 * other task goes under its childBranchId. The rows are a "completedTask" title, the completed
 * tasks, then for each branch a title from its Task1 record followed by the branch's tasks.
 * FillItemData binds each row to its title or task cell, using missionMapper for progress and
 * SetReward for up to maxReward reward slots.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One list row. Title rows use only title; task rows use task2 and isCompleteTask.
/// </summary>
public class TaskCell
{
    public CellType cellType;
    public bool isCompleteTask = false;
    //  new version
    public Task2 task2;
    public string title;
    public TaskCell(CellType cellType, Task2 task2, bool isCompleteTask)
    {
        this.cellType = cellType;
        this.task2 = task2;
        this.isCompleteTask = isCompleteTask;
    }

    public TaskCell(CellType cellType, string title)
    {
        this.cellType = cellType;
        this.title = title;
    }


}

public class ViewTaskAdapter : ListViewAdapter
{

    /// <summary>
    /// Number of reward slots SetReward fills or hides. The cell's rewardArray must have at least
    /// this many entries.
    /// </summary>
    public const int maxReward = 6;
    //  已完成的任务列表
    private List<Task2> completedTaskList = new List<Task2>();
    //  任务的分类列表
    private Dictionary<int, List<Task2>> branchIDTaskMapper = new Dictionary<int, List<Task2>>();
    //  任务类型
    public static string taskType;

    /// <summary>
    /// Mission progress keyed by task id, read for schedule in FillItemData. It is replaced with
    /// the chosen category's map on each rebuild.
    /// </summary>
    Dictionary<string, MissionInfo> missionMapper = new Dictionary<string, MissionInfo>();
    int completedTaskCount;
    List<TaskCell> taskList1 = new List<TaskCell>();

    public override void Initialize()
    {
        // OnItemExtendsFunc only appends rows, so the list is cleared first.
        taskList1.Clear();
        OnItemExtendsFunc();
    }
    public override int GetCellPrefabIndex(int index)
    {
        // The CellType value is used directly as the prefab index, so the enum order must match
        // the list view's prefabs.
        return (int)taskList1[index].cellType;
    }
    public override int GetCount()
    {
        return taskList1.Count;
    }

    public override void FillItemData(UnityEngine.GameObject item, int cellindex)
    {
        TaskCell taskCell = taskList1[cellindex];
        if (taskCell.cellType == CellType.title)
        {
            ViewTaskCellTittleMapper cell = item.GetComponent<ViewTaskCellTittleMapper>();
            cell.title.text = Framework.ZaldeVexTools.GetStringContentFormat(taskCell.title);
        }
        else if (taskCell.cellType == CellType.task)
        {
            ViewTaskCellMapper cell = item.GetComponent<ViewTaskCellMapper>();
            var fixedTask = taskCell.task2;
            if (taskType == "Battle")
            {
                cell.panelGlory.SetActive(true);
                cell.panelNormal.SetActive(false);
                ZaldeVexTools.SetImageSprite(cell.gloryIcon, fixedTask.iconId);
            }
            else
            {
                cell.panelGlory.SetActive(false);
                cell.panelNormal.SetActive(true);
                ZaldeVexTools.SetImageSprite(cell.normalIcon, fixedTask.iconId);
            }
            cell.taskText.text = ZaldeVexTools.GetStringContentFormat(fixedTask.taskName);
            //  这个中间的if，是因为没有任务的时候也会掉进来，此时completedTaskList.count == 0 仍然会设置成true
            if (taskCell.isCompleteTask && completedTaskList.Count > 0)
            {
                cell.panelGet.SetActive(true);
                // The button position is captured at fill time and later passed to
                // ViewTaskLogic.particleBegin when the reward is claimed.
                Vector3 temp = cell.getBtn.transform.position;
                // Cells are filled again as they are reused, so old listeners are removed before
                // the current task's handler is added.
                cell.getBtn.onClick.RemoveAllListeners();
                cell.getBtn.onClick.AddListener(() =>
            {
                // Only the particle start and dialog state depend on the instance. The reward
                // request below runs whether or not it exists.
                if (ViewTaskLogic.instance != null)
                {
                    ViewTaskLogic.particleBegin = temp;
                    ViewTaskLogic.dialogStateID = ViewTaskLogic.instance.thisDialog.tabName;
                }
                ViewTaskLogic.fixedTaskRewardInfo = fixedTask;
                ViewTaskLogic.GetTaskRewardNormal(fixedTask.id, taskType);

            });
            }
            else
            {
                cell.panelGet.SetActive(false);
            }
            // Setting null before += leaves exactly one handler, the one for this row's task.
            cell.goBtnAction = null;
            cell.goBtnAction += () =>
            {
                ViewTaskLogic.dialogStateID = "taskList_base";
                ViewTaskLogic.instance.SetTaskReward(fixedTask);
            };
            cell.taskProgressBar.minValue = 0;
            cell.taskProgressBar.maxValue = fixedTask.stage;
            // The bar runs from 0 to the task's stage, and its value is the mission's schedule. A
            // schedule of 3 with a stage of 5 shows "3/5" on a bar that is 60% full.
            cell.taskProgressBar.value
                = missionMapper[fixedTask.id].schedule;
            cell.taskProgressNum.text
                = (missionMapper[fixedTask.id].schedule).ToString() + "/" + fixedTask.stage.ToString();

            SetReward(fixedTask, cell.rewardArray);
        }
    }

    public void OnItemExtendsFunc()
    {
        completedTaskList.Clear();
        branchIDTaskMapper.Clear();

        switch (taskType)
        {
            case "Base":
                // The completed count is capped at 4. A server count of 7 stores 4, and 2 stores
                // 2.
                this.completedTaskCount = ANetModulesDataAtlas.missionList.baseMissionCompletedCount >= 4 ? 4 : ANetModulesDataAtlas.missionList.baseMissionCompletedCount;
                missionMapper = ANetModulesDataAtlas.missionList.baseMissionMapper;
                foreach (var item in ANetModulesDataAtlas.missionList.baseMissionMapper)
                {
                    CategoryTaskWithChildBranchID(item.Value);
                }
                break;
            case "Alliance":
                this.completedTaskCount = ANetModulesDataAtlas.missionList.allianceMissionCompletedCount >= 4 ? 4 : ANetModulesDataAtlas.missionList.allianceMissionCompletedCount;
                missionMapper = ANetModulesDataAtlas.missionList.allianceMissionMapper;
                foreach (var item in ANetModulesDataAtlas.missionList.allianceMissionMapper)
                {
                    CategoryTaskWithChildBranchID(item.Value);
                }
                break;

            case "Country":
                this.completedTaskCount = ANetModulesDataAtlas.missionList.countryMissionCompletedCount >= 4 ? 4 : ANetModulesDataAtlas.missionList.countryMissionCompletedCount;
                missionMapper = ANetModulesDataAtlas.missionList.countryMissionMapper;
                foreach (var item in ANetModulesDataAtlas.missionList.countryMissionMapper)
                {
                    CategoryTaskWithChildBranchID(item.Value);
                }
                break;
            case "Battle":
                this.completedTaskCount = ANetModulesDataAtlas.missionList.gloryMissionCompletedCount >= 4 ? 4 : ANetModulesDataAtlas.missionList.gloryMissionCompletedCount;
                missionMapper = ANetModulesDataAtlas.missionList.gloryMissionMapper;
                foreach (var item in ANetModulesDataAtlas.missionList.gloryMissionMapper)
                {
                    CategoryTaskWithChildBranchID(item.Value);
                }
                break;
        }


        // This title row is always first, even when no task is completed. Its text is the key
        // "completedTask", which FillItemData passes through GetStringContentFormat.
        taskList1.Add(new TaskCell(CellType.title, "completedTask"));

        for (int i = 0; i < completedTaskList.Count; i++)
        {
            taskList1.Add(new TaskCell(CellType.task, completedTaskList[i], true));
        }

        foreach (var item in branchIDTaskMapper)
        {
            // The branch title is the typeName of the Task1 record whose id is the branch id as a
            // string.
            string title = ADataAtlasManager.GetDataWithTypeById<Task1>(item.Key.ToString()).typeName;
            taskList1.Add(new TaskCell(CellType.title, title));
            for (int i = 0; i < item.Value.Count; i++)
            {
                taskList1.Add(new TaskCell(CellType.task, item.Value[i], false));
            }
        }

    }


    #region NewFunction

    /// <summary>
    /// 按任务的类型分类存储
    /// </summary>
    /// <param name="mi"></param>
    void CategoryTaskWithChildBranchID(MissionInfo mi)
    {
        // Missions with no matching Task2 record are dropped and produce no row.
        Task2 singleTaskInfo = ADataAtlasManager.GetDataWithTypeById<Task2>(mi.missonId);
        if (singleTaskInfo == null)
            return;
        //首先判断是否已领取，已领取的加到已领取列表中，否则加入相应分支中，保证将所有未领取的任务聚集在一堆，并随任务分类
        if (mi.awardState == 1)
            completedTaskList.Add(singleTaskInfo);
        else
        {
            if (branchIDTaskMapper.ContainsKey(mi.childBranchId))
            {
                branchIDTaskMapper[mi.childBranchId].Add(singleTaskInfo);
            }
            else
            {
                branchIDTaskMapper.Add(mi.childBranchId, new List<Task2>() { singleTaskInfo });
            }
        }
    }


    /// <summary>
    /// 奖励最多显示maxReward个
    /// </summary>
    private void SetReward(Task2 taskInfo, GameObject[] rewardArray)
    {
        // index is the next free slot, shared by the resource, item and army loops in that order,
        // so each loop continues where the previous one stopped. Entries with amount "0" take no
        // slot, and every loop stops once maxReward slots are used. With rewards "a:100" and "b:0"
        // and one item, slot 0 shows a, slot 1 shows the item, and slots 2 to 5 are hidden.
        int index = 0;
        int i = 0;
        string[] array;
        string resourceType;
        string resourceNum;

        #region Resource

        for (; i < taskInfo.rewardList.Count && index < maxReward; i++)
        {
            string reward = taskInfo.rewardList[i];
            // Resource rewards are "type:amount", and the type is looked up in Resourcestype for
            // its icon.
            array = reward.Split(':');

            resourceType = array[0];
            resourceNum = array[1];

            if (resourceNum != "0")
            {
                rewardArray[index].gameObject.SetActive(true);
                MyImage icon = rewardArray[index].transform.FindChild("itemicon").GetComponent<MyImage>();
                ZaldeVexTools.SetImageSprite(icon, ADataAtlasManager.GetDataWithTypeById<Resourcestype>(resourceType).iconId);
                rewardArray[index].transform.FindChild("item_num").GetComponent<UnityEngine.UI.Text>().text = resourceNum;
                index++;
            }
        }

        #endregion

        #region Item
        // Item rewards have three ':' fields. The id is field 1 and the amount is field 2.
        for (i = 0; i < taskInfo.itemReward.Count && index < maxReward; i++)
        {
            string reward = taskInfo.itemReward[i];
            array = reward.Split(':');


            resourceType = array[1];
            resourceNum = array[2];

            if (resourceNum != "0")
            {
                rewardArray[index].gameObject.SetActive(true);
                Item temp = ADataAtlasManager.GetDataWithTypeById<Item>(resourceType);
                MyImage icon = rewardArray[index].transform.FindChild("itemicon").GetComponent<MyImage>();
                ZaldeVexTools.SetImageSprite(icon, temp.iconId);
                rewardArray[index].transform.FindChild("item_num").GetComponent<UnityEngine.UI.Text>().text = resourceNum;
                index++;
            }
        }
        #endregion

        #region Army
        // Army rewards are "id:amount", and the icon is set from the Army record's id.
        for (i = 0; i < taskInfo.armyReward.Count && index < maxReward; i++)
        {
            string reward = taskInfo.armyReward[i];
            array = reward.Split(':');


            resourceType = array[0];
            resourceNum = array[1];

            if (resourceNum != "0")
            {
                rewardArray[index].gameObject.SetActive(true);
                Army temp = ADataAtlasManager.GetDataWithTypeById<Army>(resourceType);
                MyImage icon = rewardArray[index].transform.FindChild("itemicon").GetComponent<MyImage>();
                ZaldeVexTools.SetImageSprite(icon, temp.id);
                rewardArray[index].transform.FindChild("item_num").GetComponent<UnityEngine.UI.Text>().text = resourceNum;
                index++;
            }
        }
        #endregion

        // Leftover slots are hidden so a reused cell shows no rewards from a previous task.
        for (; index < maxReward; index++)
        {
            rewardArray[index].gameObject.SetActive(false);
        }
    }
    #endregion
}
