/*
 * Drives the panel for hiring the special build queue: a cost prompt and, while the queue is in
 * use, a countdown. Awake registers static per-frame and end callbacks for BuildQueueBuy timers.
 * OnBuildQueueChanged runs from StartEnd and on each build queue notification while the view is
 * enabled. It picks the prompt and, when the "QUEUE" entry has a linker, starts a "SpecialQueue"
 * timer from that linker's start, now and last values. The static callbacks reach the Text fields
 * through _instance.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewHUDHireLogic : UIViewDataBind
{
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn; the static timer callbacks do nothing
    /// while it is null.
    /// </summary>
    private static ViewHUDHireLogic _instance = null;

    public Text userTip;
    public Text leftTime;

    ViewHUDHireLogic()
    {
    }

    public static ViewHUDHireLogic Instance
    {
        get { return _instance; }
    }

    public override void Awake()
    {
        _instance = this;
        base.Awake();
        GameTimerManager.AddFrameDelegateFunc(GameTimerType.BuildQueueBuy, CountdownFunc);
        GameTimerManager.AddEndDelegateFunc(GameTimerType.BuildQueueBuy, OnEndFunc);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Subscribed only while enabled and removed in OnDisable.
        ANotifications.OnBuildQueueChangedHandler += OnBuildQueueChanged;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        ANotifications.OnBuildQueueChangedHandler -= OnBuildQueueChanged;
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "prompt_text":
                // OnBuildQueueChanged writes to userTip and leftTime, so the "prompt_text" and
                // "time" keys must be bound before it runs.
                userTip = dataBind.GetComponent<Text>();
                break;

            case "time":
                leftTime = dataBind.GetComponent<Text>();
                break;

            case "prize_buy":
                dataBind.Text.text = GameConfig.specialBuildQueueCost.ToString();
                break;
        }

        yield break;
    }

    public override void StartEnd()
    {
        //需要额外刷新， 因为也许走到这个页面 建筑队列就已经有了特殊队列信息了， 而报菜所花的钱与原有的不同
        OnBuildQueueChanged();
    }

    public void OnBuildQueueChanged()
    {
        ViewHUDLogic hudLogic = ViewHUDLogic.Instance;        
        // A null linker on the "QUEUE" entry means the special queue is not active; the entry
        // itself must exist in buildQueueDic.
        if (hudLogic.buildQueueDic["QUEUE"].buildQueueLinker == null)
        {
            // 未启用
            string str = RedAlertTools.GetStringContentSafe("hire_text");
            userTip.text = string.Format(str, GameConfig.specialBuildQueueCost);

            // The countdown row is leftTime's parent, hidden while the queue is idle.
            leftTime.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // 使用中
            string str = RedAlertTools.GetStringContentSafe("hire_text_2");
            userTip.text = string.Format(str, GameConfig.specialBuildQueueCost);

            leftTime.transform.parent.gameObject.SetActive(true);
            BuildQueueData queueData = hudLogic.buildQueueDic["QUEUE"].buildQueueLinker;
            // Copies the queue's timing into a new timer of type BuildQueueBuy, so the callbacks
            // registered in Awake drive the countdown.
            BuildingTimer timer = new BuildingTimer();
            timer.start = queueData.start;
            timer.now = queueData.now;
            timer.last = queueData.last;
            timer.isEnd = false;

            GameTimerManager.Add("SpecialQueue", timer, GameTimerType.BuildQueueBuy );
        }
    }

    public static bool CountdownFunc(GameTimer timer)
    {
        if (Instance != null)
        {
            Instance.leftTime.transform.parent.gameObject.SetActive(true);
            // leftSeconds is truncated to whole seconds before formatting.
            Instance.leftTime.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
        }
        return false;
    }

    public static void OnEndFunc(GameTimer timer)
    {
        // 策划需求，队列结束后界面不关闭
        if (Instance != null)
        {
            // Only the countdown row is hidden; the view stays open.
            Instance.leftTime.transform.parent.gameObject.SetActive(false);
        }
    }

    public override void OnSpawn()
    {
        _instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        _instance = null;
    }
}
