/*
 * Drives a city-buff panel whose widgets are filled from the buff chosen in
 * ViewCityBuffPropAdapter.citybuffId and from that buff's Timer in TimerManager.timerMapper. The
 * resource buttons only queue an action that presets ViewResPropsMainLogic.toggleIndex. The
 * progress, time and panel bindings wait frame by frame until the adapter has set a buff id, then
 * read its timer. The time text binding subscribes SetTimer and RefreshTimer to that timer and
 * Destroy removes both, so every re-bind has to be preceded by Destroy, as RefreashDialog does, or
 * the handlers pile up. The static instance points at the spawned view and is cleared on despawn.
 */
using UnityEngine;
using Framework;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ViewCityBuffPropLogic : UIViewDataBind
{
    /// <summary>
    /// Set in both StartBegin and OnSpawn and nulled in OnDeSpawn, so outside callers must check it
    /// for null before calling RefreashDialog.
    /// </summary>
    public static ViewCityBuffPropLogic instance;
    /// <summary>
    /// Static, so SetTimer always writes to the widgets captured by the most recent Bind, whichever
    /// view instance the timer calls back into.
    /// </summary>
    private static Text buffPropUseTimer;
    public static Slider buffPropUseProgress;

    int userLevel = 1;
    /// <summary>
    /// Each add-resource key appends one action to actionInModuleBegin that sets the resource tab
    /// index: food 0, metal 1, oil 2, alloy 3. Any other key adds nothing.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_addfood":
                actionInModuleBegin += () => { ViewResPropsMainLogic.toggleIndex = 0; };
                break;
            case "btn_addmetal":
                actionInModuleBegin += () => { ViewResPropsMainLogic.toggleIndex = 1; };
                break;
            case "btn_addoil":
                actionInModuleBegin += () => { ViewResPropsMainLogic.toggleIndex = 2; };
                break;
            case "btn_addalloy":
                actionInModuleBegin += () => { ViewResPropsMainLogic.toggleIndex = 3; };
                break;
            default:
                break;
        }
    }
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // The first bind attaches a new adapter. Later binds find the existing one and
            // re-initialise and refresh it, so the list reflects the current buff data without
            // adding a second component.
            case "buffProp_list":
                ListView _list = dataBind.GetComponentInChildren<ListView>();
                if (_list.gameObject.GetComponent<ViewCityBuffPropAdapter>() == null)
                {
                    _list.Adapter = _list.gameObject.AddComponent<ViewCityBuffPropAdapter>();
                }
                else
                {
                    _list.Adapter.Initialize();
                    _list.RefreshData();
                }
                break;
            case "buffTime_progressBar":
                // The slider is captured before the wait so SetTimer has a target as soon as the
                // timer starts calling back.
                buffPropUseProgress = dataBind.GetComponent<Slider>();
                // Yielding 0 suspends for one step per pass until the list adapter has chosen a
                // buff id.
                while (ViewCityBuffPropAdapter.citybuffId == null)
                    yield return 0;

                // With no running timer for the buff, the slider range is left as it was. maxValue
                // is the timer's last value and SetTimer writes elapsed seconds into value, so
                // with last 3600 and 900 s elapsed the bar is a quarter full.
                if (TimerManager.timerMapper.ContainsKey(ViewCityBuffPropAdapter.citybuffId))
                {
                    buffPropUseProgress.minValue = 0;
                    buffPropUseProgress.maxValue = TimerManager.timerMapper[ViewCityBuffPropAdapter.citybuffId].last;
                }
                break;
            case "buff_time":
                buffPropUseTimer = dataBind.GetComponent<Text>();
                while (ViewCityBuffPropAdapter.citybuffId == null)
                    yield return 0;

                if (TimerManager.timerMapper.ContainsKey(ViewCityBuffPropAdapter.citybuffId))
                {
                    Timer _buffTimer = TimerManager.timerMapper[ViewCityBuffPropAdapter.citybuffId];
                    // These handlers stay attached until Destroy removes them; binding again
                    // without Destroy would make each frame update run twice.
                    _buffTimer.doEveryFrame += SetTimer;
                    _buffTimer.doTimerDone += RefreshTimer;
                    // The label is filled from leftSeconds straight away, so it shows a value
                    // before the first per-frame callback arrives.
                    buffPropUseTimer.text = string.Format(ZaldeVexTools.GetStringContentFormat("over"), RATime.SecondsAsFormattedString(_buffTimer.leftSeconds));

                }
                break;
            case "buff_prompt":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(ADataAtlasManager.GetDataWithTypeById<Citybuff>(ViewCityBuffPropAdapter.citybuffId).buffTip);
                break;
            case "panel_time":
                while (ViewCityBuffPropAdapter.citybuffId == null)
                    yield return 0;

                // The whole time panel is shown only while a timer for the chosen buff exists in
                // the mapper.
                if (TimerManager.timerMapper.ContainsKey(ViewCityBuffPropAdapter.citybuffId))
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                    dataBind.gameObject.SetActive(false);

                break;
            case "title":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(ADataAtlasManager.GetDataWithTypeById<Citybuff>(ViewCityBuffPropAdapter.citybuffId).buffName);
                break;
            default:
                break;
        }
    }
    public override void StartBegin()
    {
        instance = this;
        userLevel = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].GetCityCenter().level;
    }
    /// <summary>
    /// Remaining time is total minus elapsed, truncated to whole seconds: total 600 and elapsed
    /// 120.7 give 479.3, shown as 479 s.
    /// </summary>
    void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        buffPropUseTimer.text = string.Format(ZaldeVexTools.GetStringContentFormat("over"), RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds)));
        buffPropUseProgress.value = elapsedSeconds;
    }
    /// <summary>
    /// Called once when the buff timer completes, hiding the time panel that panel_time showed.
    /// </summary>
    void RefreshTimer()
    {
        GetDataBind("panel_time").gameObject.SetActive(false);
    }
    /// <summary>
    /// Destroy runs first to detach the old timer handlers, so the re-bind in RefreshDataBind
    /// attaches exactly one pair again.
    /// </summary>
    public void RefreashDialog()
    {
        Destroy();
        RefreshDataBind();
    }
    public override void Destroy()
    {
        // The buff's timer may already be gone from the mapper, for example after completion; in
        // that case there is nothing to detach.
        if (TimerManager.timerMapper.ContainsKey(ViewCityBuffPropAdapter.citybuffId))
        {
            TimerManager.timerMapper[ViewCityBuffPropAdapter.citybuffId].doEveryFrame -= SetTimer;
            TimerManager.timerMapper[ViewCityBuffPropAdapter.citybuffId].doTimerDone -= RefreshTimer;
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
