/*
 * Drives the seven-day rush reward panel. It takes the RushSevenDay entry from the shared activity
 * detail map and sets the title. For each of the seven days it shows one of three state widgets,
 * chosen by that day's reward state. Gift buttons publish the chosen day's reward data into static
 * fields of other views when clicked. The current day's countdown comes from a shared TimerManager
 * timer: its per-frame and completion events are hooked in StartEnd and unhooked in Destroy, and
 * completion re-requests the activity details and tears this view down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewActivity7DaysRushLogic : UIViewDataBind
{
    /// <summary>
    /// Points at the live view; set in Awake and OnSpawn, cleared in OnDeSpawn, and used by
    /// RefreshData.
    /// </summary>
    public static ViewActivity7DaysRushLogic instance;

    RushSevenDayInfo rushSevenDayInfo = new RushSevenDayInfo();
    /// <summary>
    /// Raised when the timer expires to mark that the seven-day data was re-requested; nothing here
    /// resets it.
    /// </summary>
    public static bool isRefresh7DaysRushData = false;

    private Text timerText;
    private Timer timer;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        // Replaces the placeholder instance with the shared entry; the cast throws if the entry is
        // of another type.
        rushSevenDayInfo = (RushSevenDayInfo)ANetModulesDataAtlas.activityInfo.activityDetailInfoMapper["RushSevenDay"];
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        // Button keys are one-based and reward indexes zero-based, so btn_giftbag3 maps to entry
        // 2.
        switch (dataBind.key)
        {
            case "btn_giftbag1":
                SetReward(0, button);
                break;

            case "btn_giftbag2":
                SetReward(1, button);
                break;

            case "btn_giftbag3":
                SetReward(2, button);
                break;

            case "btn_giftbag4":
                SetReward(3, button);
                break;

            case "btn_giftbag5":
                SetReward(4, button);
                break;

            case "btn_giftbag6":
                SetReward(5, button);
                break;

            case "btn_giftbag7":
                SetReward(6, button);
                break;
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "icon1":

                break;

            case "icon2":

                break;

            case "icon3":

                break;

            case "icon4":

                break;

            case "icon5":

                break;

            case "icon6":

                break;

            case "icon7":

                break;

            case "iconbg1":

                break;

            case "iconbg2":

                break;

            case "iconbg3":

                break;

            case "iconbg4":

                break;

            case "iconbg5":

                break;

            case "iconbg6":

                break;

            case "iconbg7":

                break;

            case "iconselect1":

                break;

            case "iconselect2":

                break;

            case "iconselect3":

                break;

            case "iconselect4":

                break;

            case "iconselect5":

                break;

            case "iconselect6":

                break;

            case "iconselect7":

                break;

            case "Panel_goldbtn":

                break;

            case "store_list":

                break;

            case "title":
                // Only the title key sets content; the other keys leave their elements as they
                // are.
                dataBind.Text.text = rushSevenDayInfo.name;
                break;
        }

        yield break;
    }


    public override void StartEnd()
    {
        // Assumes the reward list holds at least seven entries; a shorter list throws here.
        for (int i = 0; i < 7; i++)
        {
            string[] rewardList = rushSevenDayInfo.rushSevenDayRewardList[i].reward.Split(',');

            // Each state leaves exactly one of the three day widgets active: received shows the
            // selected mark, canReceive the ready panel, and any other state the day label.
            if (rushSevenDayInfo.rushSevenDayRewardList[i].rewardState == RewardState.received)
            {
                GetDataBind("iconselect" + (i + 1)).gameObject.SetActive(true);
                GetDataBind("text_day" + (i + 1)).gameObject.SetActive(false);
                GetDataBind("panl_ready" + (i + 1)).gameObject.SetActive(false);
            }
            else if (rushSevenDayInfo.rushSevenDayRewardList[i].rewardState == RewardState.canReceive)
            {
                GetDataBind("iconselect" + (i + 1)).gameObject.SetActive(false);
                GetDataBind("text_day" + (i + 1)).gameObject.SetActive(false);
                GetDataBind("panl_ready" + (i + 1)).gameObject.SetActive(true);
            }
            else
            {
                GetDataBind("iconselect" + (i + 1)).gameObject.SetActive(false);
                GetDataBind("text_day" + (i + 1)).gameObject.SetActive(true);
                GetDataBind("panl_ready" + (i + 1)).gameObject.SetActive(false);
            }

            // dayIndex is one-based: with dayIndex 3 only i == 2 (text_time3) shows the countdown,
            // and only while a timer of that type exists.
            if (i == rushSevenDayInfo.dayIndex - 1 && TimerManager.timerMapper.ContainsKey(rushSevenDayInfo.timer.type))
            {
                GetDataBind("text_time" + (i + 1)).gameObject.SetActive(true);
            }
            else
            {
                GetDataBind("text_time" + (i + 1)).gameObject.SetActive(false);
            }
        }

        DataBind time = GetDataBind("text_time" + rushSevenDayInfo.dayIndex);
        // Cached so SetTimer can write to it every frame without a lookup.
        timerText = time.GetComponent<Text>();

        if (TimerManager.timerMapper.ContainsKey(rushSevenDayInfo.timer.type))
        {
            timer = TimerManager.timerMapper[rushSevenDayInfo.timer.type];
        }
        else
        {
            timer = null;
        }

        if (timer != null)
        {
            // Removing before adding keeps a single subscription when StartEnd runs again through
            // RefreshDialog.
            timer.doEveryFrame -= SetTimer;
            timer.doTimerDone -= RefreshData;
            timer.doEveryFrame += SetTimer;
            timer.doTimerDone += RefreshData;
        }            
    }

    private void SetReward(int index, Button btn)
    {
        string[] rewardList = rushSevenDayInfo.rushSevenDayRewardList[index].reward.Split(',');
        int temp = index;
        // The listener reads rushSevenDayInfo at click time, so a later StartBegin changes what it
        // publishes, but the split rewards were fixed when the button was bound.
        btn.onClick.AddListener(() =>
        {
            ViewActivityCenterLogic.rewardList = rushSevenDayInfo.rushSevenDayRewardList[temp].reward;
            ViewTaskPrizeLogic.activityRushRewardIndex = temp;
            // True only for canReceive, so received and not-yet-reached days open the prize view
            // as not claimable.
            ViewTaskPrizeLogic.isPrizeReady = rushSevenDayInfo.rushSevenDayRewardList[temp].rewardState == RewardState.canReceive;
            ViewTaskPrizeCellAdapter.rewards = new List<string>(rewardList);
        });
    }

    private void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        // Remaining time is truncated to whole seconds: total 3600 and elapsed 10.4 leave 3589.6,
        // shown as 3589.
        timerText.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
    }

    public override void Destroy()
    {
        // Unhooks from the shared timer so it stops calling into this view once it is gone.
        if (timer != null)
        {
            timer.doEveryFrame -= SetTimer;
            timer.doTimerDone -= RefreshData;
        }
        

        base.Destroy();
    }

    public void RefreshDialog()
    {
        // Replays the setup order (reload data, rebind every element, then redo widget states and
        // timer hooks), then refreshes the personal race list view.
        StartBegin();
        RefreshDataBind();
        StartEnd();
        ListViewForActivityPersonalRaceInfo.instance.RefreshData();
    }

    public void RefreshData()
    {
        // Runs as the timer's completion handler: flags the refresh, re-requests details for the
        // selected activity and destroys the current instance.
        isRefresh7DaysRushData = true;
        ViewActivityCenterLogic.GetActivityDetailInfo(ViewActivityCenterAdapter.activityId);
        instance.Destroy();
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
