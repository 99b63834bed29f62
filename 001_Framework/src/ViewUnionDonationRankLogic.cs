/*
 * Controls the donation ranking view with day, week and history tabs. Bind attaches a rank adapter
 * to each tab's Grid and marks each list stale; an adapter rebuilds only while its flag is set.
 * StartEnd registers one daily countdown timer keyed by today's date. Countdown writes the time
 * left to the refresh label, and OnCountdownEnd replaces the finished timer with a new one.
 * Instance is null while the view is despawned, which Countdown checks for.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewUnionDonationRankLogic : UIViewDataBind
{
  private static ViewUnionDonationRankLogic instance;
  public Text refreshTime;
  public ListView listViewDay;
  public ListView listViewWeek;
  public ListView listViewHistory;
  public bool needRefreshDay;
  public bool needRefreshWeek;
  public bool needRefreshHistory;
  public Toggle toggleHistory;
  public static string dateTimerID;

  private ViewUnionDonationRankLogic() { }
  public static ViewUnionDonationRankLogic Instance
  {
    get
    {
      return instance;
    }
  }

  public override void Awake()
  {
    instance = this;
    base.Awake();
  }

  public override void OnEnable()
  {
    base.OnEnable();
    UnionInfo.OnUserUnionInfoDataUpdate += OnUnionMemberChange;
  }

  public override void OnDisable()
  {
    base.OnDisable();
    UnionInfo.OnUserUnionInfoDataUpdate -= OnUnionMemberChange;
  }

  public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
  {
    switch (dataBind.key)
    {
      case "toggle_history":
        toggleHistory = dataBind.GetComponent<Toggle>();
        break;

      case "time_reload":
        refreshTime = dataBind.GetComponent<Text>();
        break;

      case "day_list":
        listViewDay = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
        // If the Grid is active, AddComponent runs the adapter's OnEnable at once, before the flag
        // below is set, so the explicit RefreshList call is what first fills the day list.
        ViewUnionDonationRankDayAdapter dayAdapter = listViewDay.gameObject.AddComponent<ViewUnionDonationRankDayAdapter>();
        listViewDay.Adapter = dayAdapter;
        needRefreshDay = true;
        dayAdapter.RefreshList();
        listViewDay.transform.parent.gameObject.SetActive(true);
        break;

      case "week_list":
        listViewWeek = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
        ViewUnionDonationRankWeekAdapter weekAdapter = listViewWeek.gameObject.AddComponent<ViewUnionDonationRankWeekAdapter>();
        listViewWeek.Adapter = weekAdapter;
        needRefreshWeek = true;
        break;

      case "history_list":
        listViewHistory = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
        ViewUnionDonationRankHistoryAdapter rankAdapter = listViewHistory.gameObject.AddComponent<ViewUnionDonationRankHistoryAdapter>();
        listViewHistory.Adapter = rankAdapter;
        // The history list is only marked stale here; its adapter rebuilds in OnEnable the next
        // time it is enabled.
        needRefreshHistory = true;
        break;
    }
    yield break;
  }

  public override void StartEnd()
  {
    // If a UnionDonation timer with the stored dateTimerID already exists, nothing below runs, so
    // the timer is created only once per date id.
    if (GameTimerManager.TimerDicByType.ContainsKey(GameTimerType.UnionDonation))
    {
      if (GameTimerManager.TimerDicByType[GameTimerType.UnionDonation].ContainsKey(dateTimerID))
      {
        return;
      }
    }

    dateTimerID = System.DateTime.Today.ToString();
    BuildingTimer dailyTimer = new BuildingTimer();
    dailyTimer.start = dailyTimer.now = Global.serverTimeJava;
    // Seconds left until midnight: at 18:00 server time, 64800 seconds have passed, so last =
    // 86400 - 64800 = 21600.
    dailyTimer.last = 24 * 60 * 60 - (long)(Global.serverTime - System.DateTime.Today).TotalSeconds;
    GameTimerManager.Add(dateTimerID, dailyTimer, GameTimerType.UnionDonation, null);

    toggleHistory.onValueChanged.RemoveAllListeners();
    // The refresh-time label is hidden while the history tab is on and shown otherwise, matching
    // OnUnionMemberChange.
    toggleHistory.onValueChanged.AddListener((bool isOn) =>
    {
      if (isOn)
      {
        refreshTime.transform.parent.gameObject.SetActive(false);
      }
      else
      {
        refreshTime.transform.parent.gameObject.SetActive(true);
      }
    });
  }

  /// <summary>
  /// Marks all three lists stale but rebuilds only the first active one, checking day, then week,
  /// then history.
  /// </summary>
  private void OnUnionMemberChange()
  {
    needRefreshHistory = needRefreshWeek = needRefreshDay = true;
    if (listViewDay.gameObject.activeInHierarchy)
    {
      ViewUnionDonationRankDayAdapter dayAdapter = (ViewUnionDonationRankDayAdapter)listViewDay.Adapter;
      dayAdapter.RefreshList();
      refreshTime.transform.parent.gameObject.SetActive(true);
    }
    else if (listViewWeek.gameObject.activeInHierarchy)
    {
      ViewUnionDonationRankWeekAdapter weekAdapter = (ViewUnionDonationRankWeekAdapter)listViewWeek.Adapter;
      weekAdapter.RefreshList();
      refreshTime.transform.parent.gameObject.SetActive(true);
    }
    else if (listViewHistory.gameObject.activeInHierarchy)
    {
      ViewUnionDonationRankHistoryAdapter rankAdapter = (ViewUnionDonationRankHistoryAdapter)listViewHistory.Adapter;
      rankAdapter.RefreshList();
      refreshTime.transform.parent.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Timer tick callback that always returns false. The day tab shows the timer's seconds left; the
  /// week tab adds the time from today's start to this week's Sunday.
  /// </summary>
  public static bool Countdown(GameTimer timer)
  {
    if (Instance != null)
    {
      if (Instance.listViewDay.gameObject.activeInHierarchy)
      {
        Instance.refreshTime.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);

      }
      else if (Instance.listViewWeek.gameObject.activeInHierarchy)
      {
        int leftTime = (int)timer.leftSeconds;

        System.DateTime nowDataTime = System.DateTime.Today;

        // Shifts DayOfWeek so Monday is 0 and Sunday is 6. On a Wednesday (3), weekDay is 2,
        // Sunday is 4 days ahead and 345600 seconds are added; on a Sunday nothing is added.
        int weekDay = ((int)nowDataTime.DayOfWeek + 6) % 7;
        System.DateTime monday = nowDataTime.AddDays(-weekDay);
        System.DateTime sunday = monday.AddDays(6.0);
        leftTime += (int)(sunday - nowDataTime).TotalSeconds;
        Instance.refreshTime.text = RATime.SecondsAsFormattedString(leftTime);
      }
    }
    return false;
  }

  /// <summary>
  /// Replaces the finished timer with a full 24-hour one. The stored id is parsed back to a date:
  /// if today differs from it, the new id is today, otherwise tomorrow, so the new key never equals
  /// the one just removed.
  /// </summary>
  public static void OnCountdownEnd(GameTimer timer)
  {
    GameTimerManager.Remove(GameTimerType.UnionDonation, dateTimerID);
    BuildingTimer dailyTimer = new BuildingTimer();
    dailyTimer.start = dailyTimer.now = 0;
    dailyTimer.last = 24 * 60 * 60;
    System.DateTime lastTime = System.DateTime.Parse(dateTimerID);
    System.DateTime nowTime = System.DateTime.Today;
    if (nowTime != lastTime)
    {
      dateTimerID = nowTime.ToString();
    }
    else
    {
      dateTimerID = nowTime.AddDays(1.0).ToString();
    }
    GameTimerManager.Add(dateTimerID, dailyTimer, GameTimerType.UnionDonation, null);
  }

  /// <summary>
  /// Instance is set again when the pooled view is reused and cleared on despawn.
  /// </summary>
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
