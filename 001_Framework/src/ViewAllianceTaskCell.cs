/*
 * Shows one alliance task as a list cell. Bind runs once per tagged child to cache widgets and
 * wire the help and join buttons. FillData then takes a UnionTask, looks up its Alliancetask
 * config by id, and rebuilds the name, icon, description, stars, progress bar and reward boxes
 * from the two. Reward boxes, thresholds (taskcondition), box states (gotStates) and rewards
 * (taskreward) are matched by index, so FillData needs every key bound first. The countdown text
 * and panel are updated afterwards from ViewAllianceTaskLogic through SetReadyTime and
 * SetReadyTimePanelActive, with cells matched by GetID.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewAllianceTaskCell : ListViewCell
{
    public GameObject readyTimePanel;
    public GameObject starPanel;
    public GameObject giftPanel;

    public MyImage progress;
    public MyImage icon;

    public Text taskName;
    public Text explain;
    public Text rightSlider; 
    public Text readyTime;

    public Button join;
    public Button help;

    public List<UnionTaskBox> unionTaskBoxes = new List<UnionTaskBox>();

    public UnionTask unionTask = null;
    public Alliancetask alliancetask = null;

    /// <summary>
    /// Resource config ids indexed by unionTask.targetType; RESOURCE and COLLECT tasks use them to
    /// look up the resource weight and its display name.
    /// </summary>
    private string[] resources = { "", "food", "metal", "oil", "alloy" };
    /// <summary>
    /// String keys indexed by unionTask.targetType, used only for DEFENSE task descriptions.
    /// </summary>
    private string[] soldiers = { "all", "titleTypeIcon_soldier",
        "titleTypeIcon_chariot",
        "titleTypeIcon_tank",
        "titleTypeIcon_airplane",
        "text_trap" };

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "taskicon":
                icon = dataBind.GetComponent<MyImage>();
                break;
            case "starPanel":
                starPanel = dataBind.gameObject;
                break;
            case "giftPanel":
                giftPanel = dataBind.gameObject;
                // Cleared first so binding this key again does not append a second set of boxes.
                unionTaskBoxes.Clear();
                for (int i = 0; i < giftPanel.transform.childCount; i++)
                {
                    // Only even-indexed children become reward boxes, so six children give boxes
                    // 0, 1 and 2 from children 0, 2 and 4. Each such child must have children
                    // named Text, image_boxopen and btn_box.
                    if (i % 2 == 0)
                    {
                        UnionTaskBox unionTaskBox = new UnionTaskBox();
                        unionTaskBox.gameObject = giftPanel.transform.GetChild(i).gameObject;
                        unionTaskBox.count = unionTaskBox.gameObject.transform.FindChild("Text").GetComponent<Text>();
                        unionTaskBox.boxOpened = unionTaskBox.gameObject.transform.FindChild("image_boxopen").gameObject;
                        unionTaskBox.box = unionTaskBox.gameObject.transform.FindChild("btn_box").gameObject;
                        unionTaskBoxes.Add(unionTaskBox);
                    }
                }
                break;
            case "help_progressBar":
                progress = dataBind.GetComponent<MyImage>();
                break;
            case "button_helpme":
                help = dataBind.GetComponent<Button>();
                help.onClick.AddListener(() => 
                {
                    // Reads alliancetask at click time, so the help text follows whichever task
                    // was last filled into this cell.
                    ZaldeVexTools.ShowHelpMessage(ZaldeVexTools.GetStringContentFormat(alliancetask.alliancetaskhelp));
                });
                break;
            case "Btn_ teamjoin":
                join = dataBind.GetComponent<Button>();
                join.onClick.RemoveAllListeners();
                join.onClick.AddListener(delegate {
                    UnionTask.SendUnionTaskMessage((int)UnionTask.Action.COMPLE, "", 0);
                });
                break;
            case "Panel_readytime":
                readyTimePanel = dataBind.gameObject;
                break;
            case "time_readytime":
                readyTime = dataBind.GetComponent<Text>();
                break;
            case "heroName":
                taskName = dataBind.GetComponent<Text>();
                break;
            case "text_help":
                explain = dataBind.GetComponent<Text>();
                break;
            case "number_slider":
                rightSlider = dataBind.GetComponent<Text>();
                break;
            default: break;
        }
        yield break;
    }

    public override string GetID()
    {
        // Falls back to the cell index as text before any task is filled; the timer callbacks
        // compare this value against a timer's databaseId.
        return unionTask == null ? cellIndex.ToString() : unionTask.id;
    }

    public override void FillData(object data, int cellIndex, GameObject adapter)
    {
        // Null data leaves every widget as it was.
        if (data != null)
        {
            unionTask = ((UnionTask)data);
            alliancetask = ADataAtlasManager.GetDataWithTypeById<Alliancetask>(unionTask.id);
            SoldierHelper.SetI18NName(taskName, alliancetask.taskname);
            SoldierHelper.SetIcon(icon, alliancetask.taskicon);
            SetExplain();
            SetStar();
            SetFillAmount();
            SetBox();
            if (alliancetask.tasktype >= (int)UnionTask.TaskType.PART_TASK)
            {
                join.gameObject.SetActive(true);
            }
            else
            {
                join.gameObject.SetActive(false);
            }
            // A task with a timer shows the countdown panel.
            if (unionTask.timer != null)
                readyTimePanel.SetActive(true);
            else
                readyTimePanel.SetActive(false);

            // This check runs after the tasktype check above, so it sets the final state: join
            // stays visible only for PART_TASK tasks whose readyState is 0.
            if (alliancetask.tasktype == (int)UnionTask.TaskType.PART_TASK && unionTask.readyState == 0)
            {
                join.gameObject.SetActive(true);
            }
            else
                join.gameObject.SetActive(false);
        }
    }

    public void SetStar()
    {
        for (int i = 0; i < starPanel.transform.childCount; i++)
        {
            Toggle toggle = starPanel.transform.GetChild(i).GetComponent<Toggle>();
            // Stars are display only. The first alliancetask.star toggles are switched on, so star
            // 3 with five toggles lights toggles 0 to 2.
            toggle.interactable = false;
            if (i < alliancetask.star)
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
        }
    }

    public void SetFillAmount()
    {
        // The last threshold is the full target. For RESOURCE and COLLECT it is divided by the
        // resource weight using integer division, so 1000 with weight 4 shows as currentCount/250.
        int boxCount = int.Parse(alliancetask.taskcondition[alliancetask.taskcondition.Count - 1]);
        if (alliancetask.tasktype == (int)UnionTask.TaskType.RESOURCE || alliancetask.tasktype == (int)UnionTask.TaskType.COLLECT)
        {
            Resourcestype resourcestype = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(resources[unionTask.targetType]);
            
            int count1 = boxCount / resourcestype.weight;
            rightSlider.text = unionTask.currentCount + "/" + count1;
        }
        else
        {
            rightSlider.text = unionTask.currentCount + "/" + boxCount;
        }
        int curPoint = 0;
        int nextPoint = 0;
        int index = 0;
        // Finds the first threshold not below currentCount; curPoint is the threshold before it,
        // or stays 0 at the first. Thresholds 100, 200, 300 with currentCount 150 give index 1,
        // curPoint 100 and nextPoint 200. Past every threshold, index ends at Count and nextPoint
        // is the last threshold.
        for (; index < alliancetask.taskcondition.Count; index++)
        {
            nextPoint = int.Parse(alliancetask.taskcondition[index]);
            if (nextPoint >= unionTask.currentCount)
            {
                if (index > 0)
                {
                    curPoint = int.Parse(alliancetask.taskcondition[index - 1]);
                }
                break;
            }
        }

        // Boxes are looked up by threshold index, so there must be at least as many boxes as
        // thresholds. Every length below is taken as a fraction of the panel width minus the last
        // box's x.
        RectTransform rightPivot = unionTaskBoxes[alliancetask.taskcondition.Count - 1].gameObject.GetComponent<RectTransform>();
        RectTransform leftPivot = unionTaskBoxes[0].gameObject.GetComponent<RectTransform>();
        RectTransform boxsRect = leftPivot.parent.GetComponent<RectTransform>();
        float weight = 0;
        // Past the first threshold, weight is the fill already reached at the previous box.
        if (curPoint != 0)
        {
            leftPivot = unionTaskBoxes[index - 1].gameObject.GetComponent<RectTransform>();
            weight = (boxsRect.sizeDelta.x - leftPivot.anchoredPosition.x) / (boxsRect.sizeDelta.x - rightPivot.anchoredPosition.x);
        }

        // The share of the current segment that is covered: 150 between 100 and 200 gives 0.5.
        float cur = (float)(unionTask.currentCount - curPoint) / (nextPoint - curPoint);

        // Clamped because index equals Count once every threshold is passed. Then nowPivot is the
        // last box, cur exceeds 1, and the Min below caps the fill at 1.
        index = Mathf.Min(index, alliancetask.taskcondition.Count - 1);
        RectTransform nowPivot = unionTaskBoxes[index].gameObject.GetComponent<RectTransform>();
        // Between boxes, the fill is the previous box's share plus cur times the gap from that box
        // to the current one. Before the first box it is cur times the first box's share.
        if (curPoint != 0)
            progress.fillAmount = Mathf.Min(1, weight + cur * (-nowPivot.anchoredPosition.x + leftPivot.anchoredPosition.x) / (boxsRect.sizeDelta.x - rightPivot.anchoredPosition.x));
        else
            progress.fillAmount = Mathf.Min(1, weight + cur * (boxsRect.sizeDelta.x - nowPivot.anchoredPosition.x) / (boxsRect.sizeDelta.x - rightPivot.anchoredPosition.x));
    }

    public void SetBox()
    {
        // Reads taskcondition, gotStates and taskreward at each box index, so each of them needs
        // an entry for every box.
        for (int i = 0; i < unionTaskBoxes.Count; i++)
        {
            UnionTaskBox unionTaskBox = unionTaskBoxes[i];
            unionTaskBox.gameObject.SetActive(true);
            if (alliancetask.tasktype == (int)UnionTask.TaskType.RESOURCE || alliancetask.tasktype == (int)UnionTask.TaskType.COLLECT)
            {
                // Box labels use the same weight division as the progress text for resource tasks.
                int temp = int.Parse(alliancetask.taskcondition[i]);
                Resourcestype resourcestype = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(resources[unionTask.targetType]);
                int count1 = temp / resourcestype.weight;
                SoldierHelper.SetName(unionTaskBox.count, count1.ToString());
            }
            else
            {
                SoldierHelper.SetName(unionTaskBox.count, alliancetask.taskcondition[i]);
            }
            // Claimed boxes show the open image; every other state shows the clickable closed box.
            if (unionTask.gotStates[i] == (int)UnionTask.BoxState.GOTTED)
            {
                unionTaskBox.boxOpened.SetActive(true);
                unionTaskBox.box.SetActive(false);
            }
            else
            {
                unionTaskBox.boxOpened.SetActive(false);
                unionTaskBox.box.SetActive(true);
            }

            // Copy of i for the closures: a C# for loop shares one i across iterations, so
            // capturing i would make every listener see the final value.
            int j = i;
            Button button = unionTaskBox.box.GetComponent<Button>();
            // Cells are reused, so old listeners are removed before the one for this task is
            // added.
            button.onClick.RemoveAllListeners();

            // The click action is fixed at fill time. A claimable box sends GOT_PRIZE with the
            // task id and box index; any other opens the prizeInfo view with this box's reward
            // list split on ':'.
            if (IsReady(unionTask, j))
            {
                button.onClick.AddListener(delegate
                {
                    UnionTask.SendUnionTaskMessage((int)UnionTask.Action.GOT_PRIZE, unionTask.id, j);
                });
            }
            else
            {
                button.onClick.AddListener(delegate
                {
                    ViewTaskPrizeCellAdapter.rewards = new List<string>(alliancetask.taskreward[j].Split(':'));
                    ViewTaskPrizeLogic.isPrizeReady = false;
                    ACustomExpression.ShowView(new string[] { "prizeInfo", "default" });
                });
            }


            if (IsReady(unionTask, j))
            {
                // Only claimable boxes animate.
                unionTaskBox.box.GetComponent<Animator>().enabled = true;
            }
            else
            {
                unionTaskBox.box.GetComponent<Animator>().enabled = false;
            }
        }
    }

    public void SetExplain()
    {
        // The format argument depends on the task type. For RESOURCE or COLLECT, targetType
        // indexes resources, and for DEFENSE it indexes soldiers. COLLECT_COUNT uses the plain
        // number. For PART_TASK, targetType picks one of two keys, which fills both placeholders.
        Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(alliancetask.taskdesc);
        if (alliancetask.tasktype == (int)UnionTask.TaskType.RESOURCE || alliancetask.tasktype == (int)UnionTask.TaskType.COLLECT)
        {
            explain.text = string.Format(stringcontent.content, ZaldeVexTools.GetStringContentFormat(resources[unionTask.targetType]));
        }
        else if (alliancetask.tasktype == (int)UnionTask.TaskType.DEFENSE)
        {
            explain.text = string.Format(stringcontent.content, ZaldeVexTools.GetStringContentFormat(soldiers[unionTask.targetType]));
        }else if (alliancetask.tasktype == (int)UnionTask.TaskType.COLLECT_COUNT)
        {
            explain.text = string.Format(stringcontent.content, unionTask.targetType);
        }else if (alliancetask.tasktype == (int)UnionTask.TaskType.PART_TASK)
        {
            if (unionTask.targetType == 1)
            {
                explain.text = string.Format(stringcontent.content, ZaldeVexTools.GetStringContentFormat("tanxian"), ZaldeVexTools.GetStringContentFormat("tanxian"));
            }
            else
            {
                explain.text = string.Format(stringcontent.content, ZaldeVexTools.GetStringContentFormat("xunbao"), ZaldeVexTools.GetStringContentFormat("xunbao"));
            }
        }else
        {
            // Other types show the description key's text with no argument.
            explain.text = ZaldeVexTools.GetStringContentFormat(alliancetask.taskdesc);
        }
    }

    public bool IsReady(UnionTask unionTask, int index)
    {
        // Only CAN_GET counts as ready; GOTTED and every other state do not.
        if (unionTask.gotStates[index] == (int)UnionTask.BoxState.CAN_GET)
        {
            return true;
        }
        else
            return false;
    }

    public void SetReadyTime(string leftSeconds)
    {
        // Called on each tick by ViewAllianceTaskLogic.UpdateEveryFrame with the formatted
        // remaining time.
        SoldierHelper.SetName(readyTime, leftSeconds);
    }

    public void SetReadyTimePanelActive(bool visibility)
    {
        // ViewAllianceTaskLogic.OnEnd calls this with false when the matching timer ends.
        readyTimePanel.SetActive(visibility);
    }

}

/// <summary>
/// Holds one reward box's widgets, found by child name when the giftPanel key is bound.
/// </summary>
public class UnionTaskBox
{
    public GameObject gameObject;
    public Text count;
    public GameObject boxOpened;
    public GameObject box;
}
