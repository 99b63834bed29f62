/*
 * Runs the task dialog: it wires the category and action buttons, fills the summary and detail
 * widgets from the server mission list and the Task2 config data, and sends and handles the
 * reward-claim message. The view is reached through the static instance, and static fields carry
 * state between calls: the selected ids, the return dialog state, the task snapshot used for the
 * reward popup, and the last result byte. A claim goes through GetTaskReward or GetTaskRewardMain,
 * which store fixedTaskRewardInfo before sending message 62. On the response, GetTaskRewardHandler
 * stores the result byte and GetTaskRewardHandlerDoEvent acts on that stored byte. The static
 * helpers at the end move the city view to an existing building or a free build slot and open the
 * matching menu.
 */
using Framework;
using Talritec.UI;
using DG.Tweening;
using System.Collections;
using MovementEffects;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Data-bound view: BindModule wires buttons and Bind fills elements, each chosen by its DataBind
/// key string. The most recently started or spawned view is published in the static instance.
/// </summary>
public class ViewTaskLogic : UIViewDataBind
{
    /// <summary>
    /// Set in StartBegin and OnSpawn and cleared in OnDeSpawn. SetTaskReward, the refresh methods
    /// and GetTaskReward reach the view through it, so they need a spawned view; GetTaskRewardMain
    /// and the response handler check it for null first.
    /// </summary>
    public static ViewTaskLogic instance;

    /// <summary>
    /// Reward slots written in order from index 0 by SetTaskReward, which then hides every
    /// remaining slot up to index 5, so the array is read at indices 0 through 5.
    /// </summary>
    public ViewTaskRewardMapper[] taskRewardMapperArray;

    public Dialog thisDialog;

    /// <summary>
    /// Written by SetTaskReward; GetTaskReward sends these two values as the task id and task type.
    /// </summary>
    public string selectedTaskTypeID;
    public string selectedTaskID;

    /// <summary>
    /// Backing field that MainTask overwrites on every read when a main mission exists. The getter
    /// returns null without touching this field when there is no main mission.
    /// </summary>
    private static Task2 mainTask;

    /// <summary>
    /// Looks up the Task2 config row for the server's current main mission id on each read. Null
    /// means there is no main mission, and the bindings treat that as all main tasks completed.
    /// </summary>
    public static Task2 MainTask
    {
        get
        {
            if (ANetModulesDataAtlas.missionList.mainMission == null)
            {
                return null;
            }
            else
            {
                mainTask = ADataAtlasManager.GetDataWithTypeById<Task2>(ANetModulesDataAtlas.missionList.mainMission.missonId);
            }
            return mainTask;
        }
    }

    /// <summary>
    /// Snapshot of the task being claimed, taken before the request is sent. The response handler
    /// builds the reward popup from its reward lists, so it has to be set before any claim goes
    /// out.
    /// </summary>
    public static Task2 fixedTaskRewardInfo;
    /// <summary>
    /// Dialog state to return to. It is reset to taskMain on start, set to the current tab name by
    /// GetTaskRewardMain, and read by the info back button and after a successful claim.
    /// </summary>
    public static string dialogStateID;
    /// <summary>
    /// World position of the get button whose module action began last, recorded by the btn_get and
    /// btn_get_recommend bindings.
    /// </summary>
    public static Vector3 particleBegin;

    /// <summary>
    /// Publishes this view as the shared instance and makes the main task page the default return
    /// state.
    /// </summary>
    public override void StartBegin()
    {
        instance = this;
        ViewTaskLogic.dialogStateID = "taskMain";
    }

    /// <summary>
    /// Called once for each bound button. The four category buttons switch
    /// ViewTaskAdapter.taskType, refill the list and change the title; the other keys set
    /// actionInModuleBegin or enable state.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_cityTask":
                {
                    // When no base mission is completed yet, the button's Animator is switched off
                    // after a 6 second delay and its rotation is reset. Any animation therefore
                    // runs for 6 seconds only and leaves the button upright.
                    if (ANetModulesDataAtlas.missionList.baseMissionCompletedCount == 0)
                    {
                        Animator animator = dataBind.GetComponent<Animator>();
                        // The DOTween sequence serves only as a timer: it holds an empty 6 second
                        // interval followed by the callback. The callback checks the captured
                        // animator for null because the component may be absent.
                        Sequence seq = DOTween.Sequence();
                        seq.AppendInterval(6f).AppendCallback(delegate
                        {
                            if (animator != null)
                            {
                                animator.enabled = false;
                                animator.transform.localRotation = Quaternion.identity;
                            }
                        }).Play();
                    }
                    // taskType is set before RefreashTaskList so the adapter is reinitialised for
                    // the new category. The title then switches to that category's localized name.
                    button.onClick.AddListener(delegate ()
                    {
                        ViewTaskAdapter.taskType = "Base";
                        this.RefreashTaskList();
                        isFirstShowList = false;
                        GetDataBind("title").Text.text = ZaldeVexTools.GetStringContentFormat("Base_name");
                    });
                    break;
                }
            // Same pattern as the city button, gated on allianceMissionCompletedCount and
            // switching to the Alliance category.
            case "btn_unionTask":
                {
                    if (ANetModulesDataAtlas.missionList.allianceMissionCompletedCount == 0)
                    {
                        Animator animator = dataBind.GetComponent<Animator>();
                        Sequence seq = DOTween.Sequence();
                        seq.AppendInterval(6f).AppendCallback(delegate
                        {
                            if (animator != null)
                            {
                                animator.enabled = false;
                                animator.transform.localRotation = Quaternion.identity;
                            }
                        }).Play();
                    }
                    button.onClick.AddListener(delegate ()
                    {
                        ViewTaskAdapter.taskType = "Alliance";
                        this.RefreashTaskList();
                        isFirstShowList = false;
                        GetDataBind("title").Text.text = ZaldeVexTools.GetStringContentFormat("Alliance_name");
                    });
                    break;
                }
            // Same pattern, gated on countryMissionCompletedCount and switching to the Country
            // category.
            case "btn_countryTask":
                {
                    if (ANetModulesDataAtlas.missionList.countryMissionCompletedCount == 0)
                    {
                        Animator animator = dataBind.GetComponent<Animator>();
                        Sequence seq = DOTween.Sequence();
                        seq.AppendInterval(6f).AppendCallback(delegate
                        {
                            if (animator != null)
                            {
                                animator.enabled = false;
                                animator.transform.localRotation = Quaternion.identity;
                            }
                        }).Play();
                    }
                    button.onClick.AddListener(delegate ()
                    {
                        ViewTaskAdapter.taskType = "Country";
                        this.RefreashTaskList();
                        isFirstShowList = false;
                        GetDataBind("title").Text.text = ZaldeVexTools.GetStringContentFormat("Country_name");
                    });
                    break;
                }
            // The story button is gated on the glory count, uses the taskType Battle and shows the
            // Glory title. Battle is also the mainID for which SetTaskReward shows the hz icon
            // panel.
            case "btn_story":
                { 
                    if (ANetModulesDataAtlas.missionList.gloryMissionCompletedCount == 0)
                    {
                        Animator animator = dataBind.GetComponent<Animator>();
                        Sequence seq = DOTween.Sequence();
                        seq.AppendInterval(6f).AppendCallback(delegate
                        {
                            if (animator != null)
                            {
                                animator.enabled = false;
                                animator.transform.localRotation = Quaternion.identity;
                            }
                        }).Play();
                    }
                    button.onClick.AddListener(delegate ()
                    {
                        ViewTaskAdapter.taskType = "Battle";
                        this.RefreashTaskList();
                        isFirstShowList = false;
                        GetDataBind("title").Text.text = ZaldeVexTools.GetStringContentFormat("Glory_name");
                    });
                    break;
                }
            case "task_bg_btn":
                // MainTask is read again when the action runs, so the detail panel shows the main
                // task current at that moment. taskMain is recorded as the state the info back
                // button returns to.
                actionInModuleBegin = delegate
                {
                    if (MainTask != null)
                    {
                        SetTaskReward(MainTask);
                        dialogStateID = "taskMain";
                    }
                };
                // Checked once at bind time. With no main mission, the button stays disabled until
                // it is bound again.
                if (MainTask == null)
                {
                    button.enabled = false;
                }
                break;
            case "btn_get_recommend":
                // Stores where this button sits as the start point for the claim effect.
                actionInModuleBegin = delegate
                {
                    particleBegin = button.transform.position;
                };
                break;
            case "btn_get":
                actionInModuleBegin = delegate
                {
                    particleBegin = button.transform.position;
                };
                break;
            case "backbtn_base":
                {
                    // Only the title is changed here; the page switch is handled elsewhere.
                    button.onClick.AddListener(delegate ()
                    {
                        GetDataBind("title").Text.text = ZaldeVexTools.GetStringContentFormat("task");
                });
                break;
                }
        }
    }

    /// <summary>
    /// Set to false by each category click and back to true in OnDeSpawn.
    /// </summary>
    private bool isFirstShowList = true;

    /// <summary>
    /// Fills one element for each key from the mission state as it is at call time, then ends at
    /// once with yield break. RefreshRedHit re-binds a subset of these keys by name.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "task_icon_recommend":
                // The recommended-task widgets below each check MainTask first, because it is null
                // once all main missions are done.
                if (MainTask != null)
                {
                    ZaldeVexTools.SetImageSprite(dataBind.MyImage, MainTask.iconId);
                }
                break;
            case "task_info_recommend":
                if (MainTask != null)
                {
                    SetMainTaskName(dataBind.Text);
                }
                else
                {
                    // With no main mission, the description line shows the all-completed text
                    // instead.
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("MainTaskAllCompleted"); ;
                }
                break;
            case "task_progressBar_recommend":
                break;
            case "task_progress_fill":
                if (MainTask != null)
                {
                    // Scales the fill on x by schedule / stage, clamped to 1. For example,
                    // schedule 3 of stage 4 gives 0.75, and schedule 6 of stage 4 gives 1.
                    float progress = (float)ANetModulesDataAtlas.missionList.mainMission.schedule / (float)MainTask.stage;
                    progress = ((progress > 1) ? 1 : progress);
                    dataBind.transform.localScale = new Vector3(progress, 1, 1);
                }
                else
                {
                    // With no main mission the bar shows full, matching the 1/1 text below.
                    dataBind.transform.localScale = Vector3.one;
                }
                break;
            case "task_num_recommend":
                if (MainTask != null)
                {
                    // For example, schedule 3 and stage 4 show "3/4".
                    dataBind.Text.text = ANetModulesDataAtlas.missionList.mainMission.schedule.ToString() + "/" + MainTask.stage;
                }
                else
                {
                    dataBind.Text.text = "1/1";
                }
                break;
            case "panel_get":
                {
                    // isState0 is false only when a main mission exists and its awardState is 1.
                    // The get panel is shown in exactly that case.
                    bool isState0 = (ANetModulesDataAtlas.missionList.mainMission == null) ? true : (ANetModulesDataAtlas.missionList.mainMission.awardState == 1) ? false : true;
                    if (!isState0)
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    break;
                }
            case "panel_go":
                {
                    // The go panel shows when isState0 is true, but it is then hidden again when
                    // no main mission exists. Both panels are therefore hidden once the main line
                    // is finished.
                    bool isState0 = (ANetModulesDataAtlas.missionList.mainMission == null) ? true : (ANetModulesDataAtlas.missionList.mainMission.awardState == 1) ? false : true;
                    if (!isState0)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    if (ANetModulesDataAtlas.missionList.mainMission == null)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                }
                break;
            case "tag_cityTask":
                {
                    // Each category tag shows only when that category has a non-zero completed
                    // count. The num_ keys below print the count itself.
                    if (ANetModulesDataAtlas.missionList.baseMissionCompletedCount == 0)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    break;
                }
            case "tag_unionTask":
                {
                    if (ANetModulesDataAtlas.missionList.allianceMissionCompletedCount == 0)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    break;
                }
            case "tag_countryTask":
                {
                    if (ANetModulesDataAtlas.missionList.countryMissionCompletedCount == 0)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    break;
                }
            case "tag_story":
                {
                    if (ANetModulesDataAtlas.missionList.gloryMissionCompletedCount == 0)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    break;
                }
            case "num_cityTask":
                {
                    dataBind.Text.text = ANetModulesDataAtlas.missionList.baseMissionCompletedCount.ToString();
                    break;
                }
            case "num_unionTask":
                {
                    dataBind.Text.text = ANetModulesDataAtlas.missionList.allianceMissionCompletedCount.ToString();
                    break;
                }
            case "num_countryTask":
                {
                    dataBind.Text.text = ANetModulesDataAtlas.missionList.countryMissionCompletedCount.ToString();
                    break;
                }
            case "num_story":
                {
                    dataBind.Text.text = ANetModulesDataAtlas.missionList.gloryMissionCompletedCount.ToString();
                    break;
                }
            case "task_list":
                {
                    // Attaches a ViewTaskAdapter and gives it to the AListView. RefreashTaskList
                    // and RefreashDialog later cast the list's Adapter back to ViewTaskAdapter, so
                    // this key has to be bound before either runs.
                    ViewTaskAdapter adapter = dataBind.gameObject.AddComponentSafe<ViewTaskAdapter>();
                    AListView aListView = dataBind.GetComponent<AListView>();
                    aListView.Adapter = adapter;
                    break;
                }
            case "taskDetail_typeName":
                {
                    dataBind.Text.text = ANetModulesDataAtlas.userInfo.money.ToString();
                    break;
                }
            case "taskDetail_info":
                {
                    dataBind.Text.text = ANetModulesDataAtlas.userInfo.money.ToString();
                    break;
                }
            case "taskDetail_icon":
                {
                    dataBind.Text.text = ANetModulesDataAtlas.userInfo.money.ToString();
                    break;
                }
            case "taskDetail_progressBar":
                {
                    dataBind.Text.text = ANetModulesDataAtlas.userInfo.money.ToString();
                    break;
                }
            case "taskDetail_num":
                {
                    dataBind.Text.text = ANetModulesDataAtlas.userInfo.money.ToString();
                    break;
                }
            case "taskDetail_details":
                {
                    dataBind.Text.text = ANetModulesDataAtlas.userInfo.money.ToString();
                    break;
                }
            case "taskDetail_reward":
                {
                    dataBind.Text.text = ANetModulesDataAtlas.userInfo.money.ToString();
                    break;
                }
            case "backbtn_info":
                {
                    Button backBtn = dataBind.GetComponent<Button>();
                    // Existing listeners are removed first so re-binding does not stack handlers.
                    // The lambda reads dialogStateID when clicked, so any later change to the
                    // return state takes effect.
                    backBtn.onClick.RemoveAllListeners();
                    backBtn.onClick.AddListener(delegate
                    {
                        dialog.SetDialogState(dialogStateID);
                    });
                    break;
                }
        }
        yield break;
    }

    /// <summary>
    /// Fills the detail panel for one task. Schedule and claim state come from the server mission
    /// list; icon, names and rewards come from the config rows. Reward strings are colon-separated,
    /// and entries with an amount of "0" are skipped and take no slot.
    /// </summary>
    public void SetTaskReward(Task2 taskInfo)
    {
        bool taskIsComplete = false;

        selectedTaskTypeID = taskInfo.mainID;

        MissionInfo _missionInfo;
        int tempSchedule = 0;

        // A task with no mission entry keeps schedule 0 and counts as not claimable. awardState 1
        // marks a reward as ready to claim.
        if (ANetModulesDataAtlas.missionList.TryGetMissionInfoWithID(taskInfo.id, out _missionInfo))
        {
            tempSchedule = _missionInfo.schedule;
            taskIsComplete = (_missionInfo.awardState == 1);
        }

        // GetTaskReward reads the selection from instance, so the ids are stored there as well.
        instance.selectedTaskID = taskInfo.id;
        instance.selectedTaskTypeID = taskInfo.mainID;

        // Battle tasks use the hz icon panel and all other tasks use the plain icon. One of the
        // two is hidden on each call, so switching between tasks leaves no stale icon.
        if (taskInfo.mainID == "Battle")
        {
            instance.GetDataBind("panel_icon_hz").gameObject.SetActive(true);
            instance.GetDataBind("task_icon").gameObject.SetActive(false);
            MyImage icon = instance.GetDataBind("task_icon_hz").MyImage;
            ZaldeVexTools.SetImageSprite(icon, taskInfo.iconId);
        }
        else
        {
            instance.GetDataBind("panel_icon_hz").gameObject.SetActive(false);
            instance.GetDataBind("task_icon").gameObject.SetActive(true);
            MyImage icon = instance.GetDataBind("task_icon").MyImage;
            ZaldeVexTools.SetImageSprite(icon, taskInfo.iconId);
        }

        // The type label comes from the Task1 row whose id is the task's mainID.
        instance.GetDataBind("task_type").Text.text = ZaldeVexTools.GetStringContentFormat(ADataAtlasManager.GetDataWithTypeById<Task1>(taskInfo.mainID).typeName);
        instance.GetDataBind("task_name").Text.text = ZaldeVexTools.GetStringContentFormat(taskInfo.taskName);

        instance.GetDataBind("task_num").Text.text = tempSchedule + "/" + taskInfo.stage;




        // The slider runs from 0 to stage with the schedule as its value. A Unity Slider clamps
        // its value to maxValue, so an over-complete schedule shows as full.
        Slider progressBar = instance.GetDataBind("task_progressBar").GetComponent<Slider>();
        progressBar.minValue = 0;
        progressBar.maxValue = taskInfo.stage;
        progressBar.value = tempSchedule;

        SetTaskName(taskInfo, instance.GetDataBind("task_info").Text);

        Button getBtn = instance.GetDataBind("btn_get").GetComponent<Button>();
        // The get button is clickable and normally styled only when the reward is claimable;
        // otherwise it is disabled and greyed.
        if (taskIsComplete)
        {
            getBtn.enabled = true;
            ZaldeVexTools.MakeButtonNormal(getBtn);
        }
        else
        {
            getBtn.enabled = false;
            ZaldeVexTools.MakeButtonGrey(getBtn);
        }

        // Running slot index shared by the three loops. Slots fill with resources first, then
        // items, then army units.
        int index = 0;

        for (int i = 0; i < taskInfo.rewardList.Count; i++)
        {
            // Resource entries are key:amount. For example, "a:500" fills one slot with 500, while
            // "b:0" is skipped.
            string[] temps = taskInfo.rewardList[i].Split(':');
            string rewardKey = temps[0];
            string rewardValueStr = temps[1];

            if (rewardValueStr != "0")
            {
                taskRewardMapperArray[index].gameObject.SetActive(true);
                MyImage icon = taskRewardMapperArray[index].icon;
                ZaldeVexTools.SetImageSprite(icon, ADataAtlasManager.GetDataWithTypeById<Resourcestype>(rewardKey).iconId);
                taskRewardMapperArray[index].item_name.text = ZaldeVexTools.GetStringContentFormat(rewardKey);
                taskRewardMapperArray[index].num.text = rewardValueStr;
                index++;
            }
        }

        for (int i = 0; i < taskInfo.itemReward.Count; i++)
        {
            // Item entries have three fields, type:key:amount, so here the key is the second field
            // and the amount the third.
            string[] temps = taskInfo.itemReward[i].Split(':');
            string rewardKey = temps[1];
            string rewardValueStr = temps[2];

            if (rewardValueStr != "0")
            {
                taskRewardMapperArray[index].gameObject.SetActive(true);
                Item _item = ADataAtlasManager.GetDataWithTypeById<Item>(rewardKey);

                if (_item == null)
                {
                    ADebug.LogError("{0} 任务奖励不存在 ", rewardKey);
                }

                MyImage icon = taskRewardMapperArray[index].icon;
                ZaldeVexTools.SetImageSprite(icon, _item.iconId);
                taskRewardMapperArray[index].item_name.text = ZaldeVexTools.GetStringContentFormat(_item.itemName);
                taskRewardMapperArray[index].num.text = rewardValueStr;
                index++;
            }
        }

        for (int i = 0; i < taskInfo.armyReward.Count; i++)
        {
            string[] temps = taskInfo.armyReward[i].Split(':');
            string rewardKey = temps[0];
            string rewardValueStr = temps[1];

            if (rewardValueStr != "0")
            {
                taskRewardMapperArray[index].gameObject.SetActive(true);
                Army _item = ADataAtlasManager.GetDataWithTypeById<Army>(rewardKey);
                MyImage icon = taskRewardMapperArray[index].icon;
                // The army id itself is used as the sprite id.
                ZaldeVexTools.SetImageSprite(icon, _item.id);
                taskRewardMapperArray[index].item_name.text = ZaldeVexTools.GetStringContentFormat(_item.armyName);
                taskRewardMapperArray[index].num.text = rewardValueStr;
                index++;
            }
        }

        // Hides the slots left over after the last filled one. For example, three rewards leave
        // slots 3, 4 and 5 hidden.
        for (; index < 6; index++)
        {
            taskRewardMapperArray[index].gameObject.SetActive(false);
        }
    }

    public override void Destroy()
    {
        // Clears the static reward data held by ViewTaskPrizeCellAdapter when the view is
        // destroyed.
        ViewTaskPrizeCellAdapter.ClearData();
    }

    void CloseDialog()
    {
        AUIManager.CloseDialog(dialog);
    }

    /// <summary>
    /// Re-binds the category tags and counts, the recommended main task widgets, and the get and go
    /// panels so they reflect the current mission list.
    /// </summary>
    void RefreshRedHit()
    {
        RefreshDataBind("tag_cityTask");
        RefreshDataBind("tag_unionTask");
        RefreshDataBind("tag_countryTask");
        RefreshDataBind("tag_story");

        RefreshDataBind("num_cityTask");
        RefreshDataBind("num_unionTask");
        RefreshDataBind("num_countryTask");
        RefreshDataBind("num_story");

        RefreshDataBind("task_icon_recommend");
        RefreshDataBind("task_info_recommend");
        RefreshDataBind("task_progress_fill");
        RefreshDataBind("task_num_recommend");

        RefreshDataBind("panel_get");
        RefreshDataBind("panel_go");
    }

    /// <summary>
    /// Refresh used after a successful claim: it re-binds the summary widgets, then reinitialises
    /// the adapter and refills the list.
    /// </summary>
    public void RefreashDialog()
    {
        DataBind listDataBind = instance.GetDataBind("task_list");
        AListView aListView = listDataBind.GetComponent<AListView>();
        ViewTaskAdapter adaptor = (ViewTaskAdapter)aListView.Adapter;
        RefreshRedHit();
        adaptor.Initialize();
        aListView.ReFillData();
    }

    /// <summary>
    /// Refreshes only the list for the current ViewTaskAdapter.taskType, without re-binding the
    /// summary widgets.
    /// </summary>
    public void RefreashTaskList()
    {
        DataBind listDataBind = instance.GetDataBind("task_list");
        AListView aListView = listDataBind.GetComponent<AListView>();
        ViewTaskAdapter adaptor = (ViewTaskAdapter)aListView.Adapter;
        adaptor.Initialize();

        aListView.ReFillData();
    }

    /// <summary>
    /// Both flags are set when a claim is sent: isRecord to true and isRecordGet to false.
    /// isRecordGet becomes true after a successful response.
    /// </summary>
    public static bool isRecord = false;
    public static bool isRecordGet = false;
    /// <summary>
    /// Claims the task currently shown in the detail panel. The task is snapshotted from the
    /// selected id first so the response handler can build its reward popup.
    /// </summary>
    public static void GetTaskReward()
    {
        isRecord = true;
        isRecordGet = false;
        ViewTaskLogic.fixedTaskRewardInfo = ADataAtlasManager.GetDataWithTypeById<Task2>(instance.selectedTaskID);
        GetTaskRewardNormal(instance.selectedTaskID, instance.selectedTaskTypeID);
    }

    /// <summary>
    /// Dereferences MainTask, so callers check for a main mission first, as Bind and the response
    /// handler do.
    /// </summary>
    public static void SetMainTaskName(Text nameText)
    {
        SetTaskName(MainTask, nameText);
    }

    /// <summary>
    /// Passes the completion conditions as format arguments shifted one place back, behind an empty
    /// first entry. For example, conditions [x, 5] become { "", x, 5 }.
    /// </summary>
    public static void SetTaskName(Task2 task, Text nameText)
    {
        string[] tempArray = new string[task.completeConditon.Count + 1];

        tempArray[0] = string.Empty;

        for (int i = 0; i < task.completeConditon.Count; i++)
        {
            tempArray[i + 1] = task.completeConditon[i];
        }

        nameText.text = ZaldeVexTools.GetStringContentFormat(task.taskDescription, tempArray);
    }

    /// <summary>
    /// Claims the main task from the HUD. It records the current tab as the return state, snapshots
    /// MainTask, disables the HUD task button and sends the claim with type "Main". The writer
    /// lambda reads MainTask again at write time.
    /// </summary>
    public static void GetTaskRewardMain()
    {
        if (instance != null)
        {
            ViewTaskLogic.dialogStateID = instance.dialog.tabName;
        }

        ViewTaskLogic.fixedTaskRewardInfo = ViewTaskLogic.MainTask;
        isRecord = true;
        isRecordGet = false;
        if (ViewHUDLogic.Instance != null)
        {
            ViewHUDLogic.Instance.uiNode.taskGroup.GetComponent<Button>().interactable = false;
        }

        ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(62);
            writer.WriteString16(ViewTaskLogic.MainTask.id);
            writer.WriteString16("Main");
        },
        () =>
        {
            // Runs once the message is sent, not on the server reply.
            CityMapManager.isCompleteTask = true;
            ADebug.Log("Get Task Reward message has been send");
        });

        // Re-enables the HUD task button after 5 seconds whether or not a reply arrives. The
        // response handler also re-enables it.
        ACoroutineManager.StartCoroutineTask(SetTaskBtnNormal(), Segment.Update); 
    }

    static IEnumerator<float> SetTaskBtnNormal()
    {
        yield return Timing.WaitForSeconds(5);
        if (ViewHUDLogic.Instance != null)
        {
            ViewHUDLogic.Instance.uiNode.taskGroup.GetComponent<Button>().interactable = true;
        }
    }

    /// <summary>
    /// Sends message 62 with the given task id and type strings. The reply is handled by the two
    /// Net handlers below.
    /// </summary>
    public static void GetTaskRewardNormal(string taskId, string taskType)
    {
        ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(62);
            writer.WriteString16(taskId);
            writer.WriteString16(taskType);
        },
        () =>
        {
            ADebug.Log("Get Task Reward message has been send");
        });
    }

    /// <summary>
    /// Result byte of the last claim reply, passed from GetTaskRewardHandler to
    /// GetTaskRewardHandlerDoEvent.
    /// </summary>
    static byte getTaskRewardResult;

    [Net((ushort)NetModuleType.Game, 0, 62)]
    public static void GetTaskRewardHandler(NetStream reader)
    {
        // Only stores the byte; GetTaskRewardHandlerDoEvent acts on it.
        getTaskRewardResult = reader.ReadByte();
        ADebug.Log("Get Task Reward has been responsed  " + getTaskRewardResult);

    }

    [Net((ushort)NetModuleType.Game, 1, 62)]
    public static void GetTaskRewardHandlerDoEvent()
    {
        int result = getTaskRewardResult;

        if (ViewHUDLogic.Instance != null)
        {
            ViewHUDLogic.Instance.uiNode.taskGroup.GetComponent<Button>().interactable = true;
        }

        if (result == 0)
        {

            isRecordGet = true;

            if (instance != null)
            {
                // Returns the task dialog to the stored state before refreshing it, so the list
                // shows the post-claim data.
                instance.dialog.SetDialogState(dialogStateID);
                instance.RefreashDialog();
            }
          
            List<Iconlist> iconRewardList = new List<Iconlist>();
            List<int> countRewardList = new List<int>();

            // The reward lists are built only when no prizeInfo dialog is open. Otherwise they
            // stay empty and no popup is shown.
            if (!AUIManager.openedDialogs.ContainsKey("prizeInfo"))
            {
                for (int i = 0; i < fixedTaskRewardInfo.rewardList.Count; i++)
                {
                    string[] temps = fixedTaskRewardInfo.rewardList[i].Split(':');
                    string key = temps[0];
                    string valueString = temps[1];

                    if (valueString != "0")
                    {
                        iconRewardList.Add(ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Resourcestype>(key).iconId));
                        countRewardList.Add(int.Parse(valueString));
                    }
                }

                for (int i = 0; i < fixedTaskRewardInfo.itemReward.Count; i++)
                {
                    string[] temps = fixedTaskRewardInfo.itemReward[i].Split(':');
                    string keyType = temps[0];
                    string key = temps[1];
                    string valueString = temps[2];

                    if (valueString != "0")
                    {
                        string iconId = string.Empty;
                        // material and item keys take their icon from the Item row, and resource
                        // keys take it from the Resourcestype row.
                        switch (keyType)
                        {
                            case "material":
                            case "item":
                                Item itemTmp = ADataAtlasManager.GetDataWithTypeById<Item>(key);
                                iconId = itemTmp.iconId;
                                break;
                            case "resource":
                                Resourcestype resourceTypeTmp = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(key);
                                iconId = resourceTypeTmp.iconId;
                                break;
                        }
                        iconRewardList.Add(ADataAtlasManager.GetDataWithTypeById<Iconlist>(iconId));
                        countRewardList.Add(int.Parse(valueString));
                    }
                }
                for (int i = 0; i < fixedTaskRewardInfo.armyReward.Count; i++)
                {
                    string[] temps = fixedTaskRewardInfo.armyReward[i].Split(':');
                    string key = temps[0];
                    string valueString = temps[1];

                    if (valueString != "0")
                    {
                        iconRewardList.Add(ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Army>(key).id));
                        countRewardList.Add(int.Parse(valueString));
                    }
                }
            }

            // Shows the rewards in popups of at most four. The inner loop advances j, so 9 rewards
            // produce popups of 4, 4 and 1, and 0 rewards produce none.
            for (int j = 0; j < iconRewardList.Count;)
            {
                List<Iconlist> iconRewardTmp = new List<Iconlist>();
                List<int> countRewardTmp = new List<int>();

                for (int i = 0; i < 4; i++)
                {
                    if (j >= iconRewardList.Count)
                    {
                        break;
                    }

                    iconRewardTmp.Add(iconRewardList[j]);
                    countRewardTmp.Add(countRewardList[j]);

                    j++;
                }

                AUIManager.ShowRewardList(iconRewardTmp, countRewardTmp);
            }


            // If a next main mission exists, the HUD shows its description. Otherwise the HUD
            // switches to the finished state: all-completed text, a disabled task button and the
            // taskUncomplete icon.
            if (ANetModulesDataAtlas.missionList.mainMission != null)
            {
                SetMainTaskName(ViewHUDLogic.Instance.uiNode.taskDesc);
            }
            else
            {
                ViewHUDLogic.Instance.GetDataBind("task_text").Text.text = ZaldeVexTools.GetStringContentFormat("MainTaskAllCompleted");
                ViewHUDLogic.Instance.GetDataBind("hud_task_btn").GetComponent<Button>().enabled = false;
                ViewHUDLogic.Instance.GetDataBind("panel_taskeffect").gameObject.SetActive(true);
                ViewHUDLogic.Instance.GetDataBind("Panel_ok").gameObject.SetActive(false);
           
                    
             
            Iconlist iconCom = ADataAtlasManager.GetDataWithTypeById<Iconlist>("taskUncomplete");
            ViewHUDLogic.Instance.uiNode.taskGroup.GetComponent<MyImage>().sprite = AResource.LoadSpriteFromPrefab(iconCom.foldername, iconCom.uID);
                ViewHUDLogic.Instance.uiNode.taskRemind.SetActive(true);
            }
        }

        // Called for every reply, successful or not, so the guide can react to the claim result.
        BGuide.Instance.NetOperateDetect(result,GuideStep.step01,NetOperateType.getTaskReward);
    }

    /// <summary>
    /// Spawns one acquire effect for each reward in ViewTaskPrizeCellAdapter.rewardList, at the
    /// matching index of rewardPosition. Both lists are read by the same index.
    /// </summary>
    public void ShowTaskRewardDoober()
    {
        for (int i = 0; i < ViewTaskPrizeCellAdapter.rewardList.Count; i++)
        {
            Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ViewTaskPrizeCellAdapter.rewardList[i].item.iconId);
            AUIManager.CreateDooberForAcquire(iconlist, ZaldeVexConst.AcquireType.Item, ViewTaskPrizeCellAdapter.rewardPosition[i]);
        }
    }

    /// <summary>
    /// Same loop as ShowTaskRewardDoober: one acquire effect for each prize-cell reward at its
    /// stored position.
    /// </summary>
    public void ShowTaskRewardList()
    {
        for (int i = 0; i < ViewTaskPrizeCellAdapter.rewardList.Count; i++)
        {
            Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ViewTaskPrizeCellAdapter.rewardList[i].item.iconId);
            AUIManager.CreateDooberForAcquire(iconlist, ZaldeVexConst.AcquireType.Item, ViewTaskPrizeCellAdapter.rewardPosition[i]);
        }
    }

    public static void MoveCamera(string buildingID, bool isTask = false)
    {
        // Closes the task dialog first. The rest runs either at once or, from the world scene,
        // after the switch to the city.
        AUIManager.CloseDialog("task");

        Action switch2City = delegate
        {
            Transform tr = null;
            long databaseID = 0;

            // Takes the first building whose buildingID matches. If none is found, the player is
            // sent to a free build slot instead.
            foreach (BuildingInfo info in Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Values)
            {
                if (info.buildingID == buildingID)
                {
                    tr = info.buildTR;
                    databaseID = info.dataBaseId;
                    break;
                }
            }

            if (tr == null)
            {
                FindSlotAndBuild(buildingID, isTask);
            }
            else
            {
                CityMapManager.myScrollRect.StopMovement();
                // An existing building gets its module menu opened, with scroll inertia stopped
                // first.
                ButtonBuilding.DisplayModuleList(databaseID); // 兼容自动建造的场景，显示建筑功能菜单
            }

        };


        if (ASceneManager.Instance.isInWorld)
        {
            ASceneManager.Instance.Switch2CityFull(switch2City);
        }
        else
        {
            switch2City();
        }
    }

    //给建筑id，配找对应建筑ID，找到后需要过去
    public static void FindSlotAndBuild(string buildingID, bool isTask)
    {
        // Moves the city view to a free slot that can take the building, then opens the build view
        // with that building selected. If no slot fits, a tip dialogue naming the building is
        // shown instead.
        Transform targetArea = null;
        Basebuildingslot basebuildingslot = null;

        GameObject slotGameObject = null;

        // 寻找空的建造槽

        basebuildingslot = ZaldeVexTools.GetBuildableSlotWithBuildingID(buildingID);

        if (basebuildingslot == null)
        {
            string temp = ZaldeVexTools.GetStringContentFormat(ADataAtlasManager.GetDataWithTypeById<Building>(buildingID).buildingName);
            AGuide.Dialogue2("generalTips_talk", "guide_name_kali", "no_building_area", temp);
            return;
        }
        else
        {
            slotGameObject = Singleton<AHostDataBuffer>.Instance.GetSlotGO(basebuildingslot.id);
            targetArea = slotGameObject.transform;

            ADebug.Assert(targetArea != null, "Not found GameObject by areaId = {0}", buildingID);
        }

        Transform targetContentTransform;
        targetContentTransform = CityMapManager.myScrollRect.content;

        // Moves the content by the negative of the slot's world x and y, which puts the slot at
        // world x = 0, y = 0. For example, content at (2, 1) and slot at (5, 3) gives a target of
        // (-3, -2); the slot moves by (-5, -3) and ends at (0, 0).
        Vector3 targetVector3 = targetContentTransform.position;

        Vector3 slotPosition = targetArea.position;

        targetVector3.x -= slotPosition.x;
        targetVector3.y -= slotPosition.y;

        CityMapManager.myScrollRect.StopMovement();

        // For task-driven calls the guide is paused, and player input is blocked during the move.
        // The callback restores both after the same 0.5 seconds the tween takes.
        if (isTask)
        {
            AGuide.isPause = true;
        }

        ZaldeVexTools.SetPlayerInput(false);

        targetContentTransform.DOMove(targetVector3, 0.5f).SetEase(Ease.OutSine);

        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.5f).AppendCallback(delegate
        {
            // Records the target slot on CityMapManager before the build view opens.
            CityMapManager.currentSlotLimitation = basebuildingslot.buildLimitation;
            CityMapManager.currentSlotGameObject = slotGameObject;
            CityMapManager.currentSlotID = basebuildingslot.id;

            Dialog dialog = AUIManager.OpenDialog(@"default/Game/Prefabs/UIView/buildView", AUIManager.instance.uiCamera.gameObject);

            ListView listView = dialog.GetComponentInChildren<ListView>();

            TickScrollRect scrollRect = dialog.GetComponentInChildren<TickScrollRect>();

            scrollRect.velocity = new Vector2(0, 0.5f);

            ListViewAdapter listViewAdapter = listView.Adapter;

            // Falls back to index 0 when the building is not in the list. The list only scrolls
            // when the index is non-zero.
            int buildingIndex = 0;
            for (int i = 0; i < ViewBuildingItemsAdapter.buildingList.Count; i++)
            {
                if (ViewBuildingItemsAdapter.buildingList[i].id == buildingID)
                {
                    buildingIndex = i;
                    break;
                }
            }

            listViewAdapter.SelectItemWithIndex(buildingIndex);


            if (buildingIndex != 0)
            {
                listView.GotoIndex(buildingIndex);
            }

            if (isTask)
            {
                AGuide.isPause = false;
            }

            ZaldeVexTools.SetPlayerInput(true);
        }).Play();
    }

    /// <summary>
    /// Recounts the buildings, then compares the owned count with buildingCount. For example, with
    /// buildingCount 3, owning 2 leads to a free slot, while owning 3 or having no entry in the
    /// count dictionary opens the existing building's module list.
    /// </summary>
    public static void BuildSomeBuildings(string buildingId, int buildingCount)
    {
        ViewBuildingItemsAdapter.CalculateBuildingCount();
        int num = 0;

        if (ANetModulesDataAtlas.buildingNumDic.TryGetValue(buildingId, out num) && num < buildingCount)
        {
            FindSlotAndBuild(buildingId, true);
            return;
        }
        else
        {
            BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfo(buildingId); //获取所需建筑数据

            ShowModuleList(buildingInfo, null);
        }
    }

    public static void ShowModuleList(BuildingInfo buildingInfo, Action onStepComplete)
    {
        // Subscribes a wrapper that calls onStepComplete only when it is non-null, then simulates
        // a click on the building to open its menu.
        ButtonBuilding.onButtonBuildingInvoke += () => { if (onStepComplete != null) onStepComplete(); }; //当地块岗的模块菜单打开后的回调
        buildingInfo.buildTR.GetComponent<ButtonBuilding>().onClick.Invoke(); //打开对应建造菜单
    }

    public override void OnSpawn()
    {
        // Republishes this pooled view as the shared instance each time it is spawned.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Clears the shared instance so static callers that check it skip the view. The list flag
        // is also reset for the next spawn.
        instance = null;
        isFirstShowList = true;
    }
}
