/*
 * Controls the alliance task view. It requests task data on start, then reacts to UnionTask events
 * by filling the task list once, refreshing it on later updates, and switching between the task
 * panel and the empty panel. The collect-all button is greyed and left without a listener when no
 * prize is available, and prize-count events rebind it to keep it in step. A static Instance, set
 * on Awake and on spawn and cleared on despawn, lets the static timer callbacks reach the live
 * list. Through it they update the countdown or hide the timer panel of the cell whose ID matches
 * the timer.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;
using System;

public class ViewAllianceTaskLogic : UIViewDataBind
{
    /// <summary>
    /// The last awakened or spawned view. It is null after despawn, and then the timer callbacks do
    /// nothing.
    /// </summary>
    private static ViewAllianceTaskLogic instance = null;
    public static ViewAllianceTaskLogic Instance
    {
        get { return instance; }
    }

    public GameObject taskPanel = null;
    public GameObject noTaskPanel = null;
    public SimpleListView listViewInstance = null;

    /// <summary>
    /// True until the first task update attaches the adapter and fills the list.
    /// </summary>
    public bool isFirst = true;

    public Button collectAllButton = null;

    private ViewAllianceTaskLogic() { }

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Handlers are added on enable and removed on disable, so a disabled view receives no task
        // events.
        UnionTask.OnUnionTaskUpdate += OnUnionTaskUpdate;
        UnionTask.OnUnionTaskAvailablePrizeCountUpdate += OnUnionTaskAvailablePrizeCountUpdate;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        UnionTask.OnUnionTaskUpdate -= OnUnionTaskUpdate;
        UnionTask.OnUnionTaskAvailablePrizeCountUpdate -= OnUnionTaskAvailablePrizeCountUpdate;
    }

	public void Start()
	{
        // Requests the task list; the reply comes back through OnUnionTaskUpdate.
        UnionTask.SendUnionTaskMessage((int)UnionTask.Action.GET_INFO, "", 0);
	}

    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "Panel_city":
                taskPanel = dataBind.gameObject;
                break;
            case "panel_noitem":
                noTaskPanel = dataBind.gameObject;
                break;
            case "store_list":
                listViewInstance = dataBind.transform.FindChild("Grid").GetComponent<SimpleListView>();
                break;
            case "btn_Akeytoget":
                collectAllButton = dataBind.GetComponent<Button>();
                // A count of 0 greys the button and leaves it with no listener. Otherwise a click
                // claims every prize, sending id "0" and index 100.
                if (UnionTask.availablePrizeCount != 0)
                {
                    collectAllButton.GetComponent<MyImage>().SetGray(false);
                    collectAllButton.onClick.RemoveAllListeners();
                    collectAllButton.onClick.AddListener(delegate {
                        UnionTask.SendUnionTaskMessage((int)UnionTask.Action.GOT_PRIZE, "0", 100);
                    });
                }
                else
                {
                    collectAllButton.GetComponent<MyImage>().SetGray(true);
                    collectAllButton.onClick.RemoveAllListeners();
                }
                break;
            default: break;
        }
        yield break;
    }

    public void RefreshPanel()
    {
        if (UnionTask.unionTasks.Count > 0)
        {
            taskPanel.SetActive(true);
            noTaskPanel.SetActive(false);
        }
        else
        {

            taskPanel.SetActive(false);
            noTaskPanel.SetActive(true);
        }
    }

    void OnUnionTaskUpdate()
    {
        if (isFirst)
        {
            // The adapter is taken from the list's own object and set only once; later updates
            // just refresh the existing cells.
            listViewInstance.SetAdapter(listViewInstance.gameObject.GetComponent<ViewAllianceTaskAdapter>());
            listViewInstance.Fill(null);
            isFirst = false;
        }
        else
            listViewInstance.Refresh(null);
        RefreshPanel();
    }

    void OnUnionTaskAvailablePrizeCountUpdate()
    {
        // Reruns Bind for the collect-all button so its grey state and listener follow the new
        // count.
        RefreshDataBind("btn_Akeytoget");
    }

    public static bool UpdateEveryFrame(GameTimer timer)
    {
        if (Instance != null)
        {
            SimpleListView list = Instance.listViewInstance;
            if (list != null)
            {
                // Checks only the list's direct children; every cell whose ID equals the timer's
                // databaseId gets the new time.
                for (int i = 0; i < list.transform.childCount; i++)
                {
                    Transform temp = list.transform.GetChild(i);
                    ViewAllianceTaskCell cell = temp.GetComponent<ViewAllianceTaskCell>();
                    if (cell != null)
                    {
                        if (cell.GetID() == timer.databaseId)
                        {
                            cell.SetReadyTime(RATime.SecondsAsFormattedString((int)timer.leftSeconds));
                        }
                    }
                }
            }
        }

        return false;
    }

    public static void OnEnd(GameTimer timer)
    {
        if (Instance != null)
        {
            SimpleListView list = Instance.listViewInstance;
            if (list != null)
            {
                for (int i = 0; i < list.transform.childCount; i++)
                {
                    Transform temp = list.transform.GetChild(i);
                    ViewAllianceTaskCell cell = temp.GetComponent<ViewAllianceTaskCell>();
                    if (cell != null)
                    {
                        if (cell.GetID() == timer.databaseId)
                        {
                            cell.SetReadyTimePanelActive(false);
                        }
                    }
                }
            }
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
