/*
 * Drives the territory dialog, which has a level-filtered territory list and a resource-output
 * list. SendOpenRequest clears the manager and sends requests 230 and 229. Create opens the prefab
 * and raises the territory toggle's change event with true. SelectTerritory and SelectResources
 * build their lists once and return early if an adapter is already set.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;
using System.Collections.Generic;

/* 领土界面 */
public class ManorGroupView : UIViewDataBind     
{
    [UIBindAttribute("list_territory"), HideInInspector]
    public AListView _TeritoryList;
    [UIBindAttribute("toggle_territory"), HideInInspector]
    public Toggle _TeritoryToggle;
    [UIBindAttribute("list_res"), HideInInspector]
    public AListView _ResList;
    [UIBindAttribute("dropdown"), HideInInspector]
    public UpsideDownDropDown _DropDown;
    [UIBindAttribute("dropdown_item"), HideInInspector]
    public RectTransform _DropDownItem;

    private List<int> _LevelList = null;

    //点按钮才发送请求 领土资源
    public static void SendOpenRequest()
    {
        Framework.Singleton<LTManorManager>.Instance.Clear();
        ANetManager.SocketGameSend((writer) =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(230);
        }, null);
        // Unlike request 230, this request also sends an int 0 after its id.
        ANetManager.SocketGameSend((writer) =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(229);
            ((HighPerformanceNetStream)writer).WriteInt32(0);
        }, null);
    }

    /* 打开领土界面 */
    public static Dialog Create()
    {
        Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/PowerView");
        ManorGroupView manorGroupView = dialog.GetComponent<ManorGroupView>();
        //打开先显示领土
        manorGroupView._TeritoryToggle.onValueChanged.Invoke(true);
        return dialog;
    }

    public void SelectTerritory()
    {
        if (_TeritoryList.Adapter != null)
            return;

        // Option 0 is "all", so option i > 0 maps to _LevelList[i - 1]. For example, levels [1, 3]
        // give All, Lv.1 and Lv.3, and index 2 filters level 3.
        _LevelList = Framework.Singleton<LTManorManager>.Instance.GetManorLevelList();
        List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
        list.Add(new Dropdown.OptionData() { text = RedAlertTools.GetStringContentSafe("all2") });
        for (int i = 0; i < _LevelList.Count; ++i)
        {
            list.Add(new Dropdown.OptionData() { text = string.Format("Lv.{0}", _LevelList[i]) });
        }

        _DropDown.options.Clear();
        _DropDown.AddOptions(list);
        // Old listeners are removed first so that building the options again does not stack
        // handlers.
        _DropDown.onValueChanged.RemoveAllListeners();
        _DropDown.onValueChanged.AddListener((x) => DropDownValueChanged(x));
        // The template is sized to hold every option: the option count times the height of one
        // item.
        _DropDown.template.sizeDelta = new Vector2(_DropDown.template.sizeDelta.x, _DropDown.options.Count * _DropDownItem.rect.height);
        _DropDown.Show(0);
    }

    public void SelectResources()
    {
        if (_ResList.Adapter != null)
            return;
        _ResList.Adapter = _ResList.gameObject.AddComponentSafe<ResOutInfoListAdapter>();
    }

    private void DropDownValueChanged(int index)
    {
        // The list's manor data is set before the adapter is assigned to the list view, so the
        // list gets the chosen filter.
        ManorListAdapter adapter = _TeritoryList.gameObject.AddComponentSafe<ManorListAdapter>();
        if (0 == index)
            adapter.SetDataSource(Framework.Singleton<LTManorManager>.Instance.ManorInfoList);
        else
            adapter.SetDataSource(Framework.Singleton<LTManorManager>.Instance.GetManorListByLevel(_LevelList[index - 1]));

        _TeritoryList.Adapter = adapter;
    }
}
