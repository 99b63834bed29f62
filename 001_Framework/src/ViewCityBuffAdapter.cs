/*
 * Lists every Citybuff record as a cell of the city buff dialog. Cells whose buff id has a running
 * timer in TimerManager show a countdown and a progress bar, driven by handlers attached to that
 * timer; the timer is also added to ViewCityBuffLogic.instance.timerList. A cell's button stores
 * the buff id in ViewCityBuffPropAdapter.citybuffId and then opens the prop dialog. OnDestroy
 * detaches the timer handlers that FillItemData added.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Framework;

public class ViewCityBuffAdapter : Framework.ListDataAdapter
{
    public List<Citybuff> citybuffList = new List<Citybuff>();
    /// <summary>
    /// Collects one unsubscribe action per pair of timer handlers attached in FillItemData.
    /// OnDestroy runs them all.
    /// </summary>
    System.Action onDestroyAction;

    public override void Initialize()
    {
        // Cleared first so that calling Initialize again does not list buffs twice.
        citybuffList.Clear();
        foreach (var x in ADataAtlasManager.GetDataWithType<Citybuff>())
        {
            citybuffList.Add(x.Value);
        }
    }

    public override int GetCount()
    {
        return citybuffList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewCityBuffCellMapper cellMapper = item.GetComponent<ViewCityBuffCellMapper>();

        // If any of these four references is missing, the cell is only logged and left unfilled.
        if (cellMapper.icon == null || cellMapper.buff_name == null || cellMapper.desc == null || cellMapper.pannelProcessBar == null)
        {
            Framework.ADebug.Log("some component is miss");
        }
        else
        {
            cellMapper.buff_name.text = RedAlertTools.GetStringContentSafe(citybuffList[cellindex].buffName);
            cellMapper.desc.text = RedAlertTools.GetStringContentSafe(citybuffList[cellindex].buffTip);
            Framework.ZaldeVexTools.SetImageSprite(cellMapper.icon, citybuffList[cellindex].buffIcon);

            Slider process = cellMapper.sliderProcessBar;
            Text time = cellMapper.time;

            // Hidden first, so only cells whose buff currently has a timer show the bar.
            cellMapper.pannelProcessBar.SetActive(false);

            if (TimerManager.timerMapper.ContainsKey(citybuffList[cellindex].id))
            {
                cellMapper.pannelProcessBar.SetActive(true);
                var timer = TimerManager.timerMapper[citybuffList[cellindex].id];

                ViewCityBuffLogic.instance.timerList.Add(timer);

                process.minValue = 0;
                // The slider runs from 0 to timer.last and its value is the elapsed time, so it
                // fills up. The text shows the remaining time, total minus elapsed.
                process.maxValue = timer.last;

                DoEveryFrameHandler newDoEveryFrameHandler = (elapsedSeconds, totalSeconds) =>
                {
                    time.text = Framework.RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
                    process.value = elapsedSeconds;
                };

                // When the timer finishes, the whole dialog is rebound, which rebuilds the list.
                DoTimerDone doTimerDone = () => ViewCityBuffLogic.instance.RefreashDialog();

                timer.doEveryFrame += newDoEveryFrameHandler;
                timer.doTimerDone += doTimerDone;

                // Every fill of a timed cell adds one more handler pair and one more matching
                // unsubscribe action.
                onDestroyAction += delegate ()
                {
                    timer.doEveryFrame -= newDoEveryFrameHandler;
                    timer.doTimerDone -= doTimerDone;
                };

                // Set at once from leftSeconds so the text is filled before the first per-frame
                // callback.
                time.text = Framework.RATime.SecondsAsFormattedString(timer.leftSeconds);
            }

            // A copy of the index, captured by the click handler.
            int temp = cellindex;

            // Clearing first leaves exactly one click handler after each fill.
            cellMapper.btnShowBuffPropList.onClick.RemoveAllListeners();
            cellMapper.btnShowBuffPropList.onClick.AddListener(() =>
            {
                // Must be set before the dialog opens, because ViewCityBuffPropAdapter.Initialize
                // reads this static id.
                ViewCityBuffPropAdapter.citybuffId = citybuffList[temp].id;

                View view = ADataAtlasManager.GetDataWithTypeById<View>("CityBuffPropView");

                Framework.Dialog dialog = Framework.AUIManager.OpenDialog(view.path + view.uID, null, null);
            });
        }
    }

    public void OnDestroy()
    {
        if (onDestroyAction != null)
        {
            onDestroyAction();
        }
    }
}
