/*
 * Keeps its open instance in a static field, set in Awake and OnSpawn and cleared in OnDeSpawn, so
 * static timer callbacks can reach its widgets. Bind caches the time label and slider, gives the
 * prop list its adapter, and wires the use button. UpdateExpeditionEveryFrame and OnExpeditonEnd
 * act only when the timer's databaseId equals timerID, so timerID must name the march for the view
 * to update or close.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialog that speeds up a marching troop with props: shows the march's left time (its AccelerateExpedition timer)
/// and the props of ViewAccelerateExpeditionAdapter; closes when the march ends.
/// </summary>
public class ViewAccelerateExpeditionLogic : UIViewDataBind
{
    private static ViewAccelerateExpeditionLogic instance;
    //the troop data base id of the march (the GameTimer's databaseId)
    public static string timerID;

    public static ViewAccelerateExpeditionLogic Instance
    {
        get { return instance; }
    }

    private Text timeText;
    private Slider timeSlider;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "time":
                timeText = dataBind.Text;
                break;
            case "time_progressBar":
                timeSlider = dataBind.GetComponent<Slider>();
                break;
            case "prop_list":
                ListView listView = dataBind.GetComponentInChildren<ListView>();
                listView.Adapter = listView.gameObject.AddComponentSafe<ViewAccelerateExpeditionAdapter>();
                break;
            case "btn_use":
                Button button = dataBind.GetComponent<Button>();
                // Bind can run again on a reused dialog; clearing first keeps a single listener,
                // so one click sends one request.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    // Nothing is sent until the adapter has both a selected item and a troop.
                    if (ViewAccelerateExpeditionAdapter.selectedItem != null && ViewAccelerateExpeditionAdapter.worldExpeditionTroop != null)
                    {
                        // Uses one of the selected item on the troop's database id.
                        ViewGeneraUseLogic.SendUseItemMessage(ViewAccelerateExpeditionAdapter.selectedItem.id, 1, 0, ViewAccelerateExpeditionAdapter.worldExpeditionTroop.troopDataBaseId);
                    }
                });
                break;
        }
        yield break;
    }

    public static bool UpdateExpeditionEveryFrame(GameTimer timer)
    {
        // Timers for other marches, or calls made while no dialog is open, are ignored.
        if (instance == null || timer.databaseId != timerID)
        {
            return false;
        }
        if (instance.timeText != null)
        {
            instance.timeText.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
        }
        if (instance.timeSlider != null)
        {
            // Example: 30 s left and 90 s elapsed give a maximum of 120 and a value of 90, so the
            // bar shows three quarters done.
            instance.timeSlider.maxValue = timer.leftSeconds + timer.elapsedSeconds;
            instance.timeSlider.value = timer.elapsedSeconds;
        }
        // Returns false in every case, including after updating the view.
        return false;
    }

    public static void OnExpeditonEnd(GameTimer timer)
    {
        if (instance != null && timer.databaseId == timerID)
        {
            // Closes the dialog only when the march that ended is the one shown.
            AUIManager.CloseDialog(instance.dialog);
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
        // Cleared after the base teardown, so the static callbacks stop touching a despawned
        // dialog.
        instance = null;
    }
}
