/*
 * Drives a two-tab HUD, with one tab listing troops and one listing buildings, and shows the army
 * count summed over all troops. Bind stores the lists and toggles by key, and StartEnd hooks the
 * toggles so that switching to a tab rebuilds its list. An ArmyGroupChanged event rebuilds the
 * troop list until Destroy unhooks it. Setting toggleReverse before the view opens starts it on
 * the building tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Framework;

public class HudExpeditionAndBuildLogic : ViewUIDatabindLogic
{
    /// <summary>
    /// Set in Awake so that the static RefreshBuild can reach the open view.
    /// </summary>
    public static HudExpeditionAndBuildLogic instance;

    private AListView expeditionList;
    private AListView buildList;

    private ListViewAdapter expeditionAdapter;
    public HudBuildAdapter buildAdapter;

    private Toggle expeditionToggle;
    private Toggle buildToggle;

    /// <summary>
    /// Read once in StartEnd and then cleared, so it affects only the next opening.
    /// </summary>
    public static bool toggleReverse = false;

    private int totalArmyCount;

    void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        totalArmyCount = 0;

        using (var emulator = Framework.Singleton<ArmyTroopManager>.Instance.ArmyTroopDict.GetEnumerator())
        {
            while (emulator.MoveNext())
            {
                var troopGroup = emulator.Current.Value;
                // Sums ArmyCount over every troop group, including groups with no slots; the
                // zongbingli_num binding writes this number.
                totalArmyCount += troopGroup.ArmyCount;
            }
        }
    }

    public override void StartEnd()
    {
        // Listeners are attached before the reverse switch, so turning the build toggle on fires
        // its refresh.
        ToggleAddListener();
        if (toggleReverse)
            SetToggleReverse();

        toggleReverse = false;

        Framework.EventDispatcher.AddEventListener<int>("ArmyGroupChanged", Event_ArmyGroupChanged);
    }

    public override void Destroy()
    {
        Framework.EventDispatcher.RemoveEventListener<int>("ArmyGroupChanged", Event_ArmyGroupChanged);
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        // Keys not handled here leave their components unbound; each of the two list keys keeps
        // both the view and its adapter.
        switch (dataBind.key)
        {
            case "achieve_list_grid":
                expeditionList = dataBind.GetComponent<AListView>();
                expeditionAdapter = dataBind.GetComponent<ListViewAdapter>();

                break;

            case "achieve_list2_grid":
                buildList = dataBind.GetComponent<AListView>();
                buildAdapter = dataBind.GetComponent<HudBuildAdapter>();

                break;

            case "buduixiangqing":
                expeditionToggle = dataBind.GetComponent<Toggle>();

                break;

            case "Button_back":
                break;

            case "jidixiangqing":
                buildToggle = dataBind.GetComponent<Toggle>();

                break;

            case "jidixiangqing_Image":
                break;

            case "jidixiangqing_store":
                break;

            case "PageGroup":
                break;


            case "zongbingli":
                break;

            case "zongbingli_num":
                dataBind.GetComponent<Text>().text = this.totalArmyCount.ToString();
                break;

        }

        yield return 0f;
    }

    private void SetToggleReverse()
    {
        expeditionToggle.isOn = false;
        buildToggle.isOn = true;
    }

    private void ToggleAddListener()
    {
        expeditionToggle.onValueChanged.AddListener(delegate (bool isOn)
        {
            if (isOn)
            {
                _RefreshExpedition();
            }
        });

        buildToggle.onValueChanged.AddListener(delegate (bool isOn)
        {
            if (isOn)
            {
                _RefreshBuild();
            }
        });
    }

    private void _RefreshExpedition()
    {
        expeditionList.Adapter.Initialize();
        expeditionList.RefreshData();
    }

    private void _RefreshBuild()
    {
        buildList.Adapter.Initialize();
        buildList.RefreshData();
    }

    public static void RefreshBuild()
    {
        // Does nothing when no view has set instance.
        if (instance != null)
        {
            instance._RefreshBuild();
        }
    }

    private void Event_ArmyGroupChanged(int troopId)
    {
        // The troop id is ignored, and the whole troop list is rebuilt.
        _RefreshExpedition();
    }
}
