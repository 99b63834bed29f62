/*
 * Holds the UI references of one level-up list row, bound by key through UIBind, and forwards
 * clicks on the get button to clickCell, which the adapter resets on each fill.
 */
using Framework;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ViewResearchTechLevelUpCellMapper : ListViewCell
{
    [UIBind("need_icon")] public MyImage icon;
    [UIBind("desc")] public Text desc;
    [UIBind("time_researching")] public Text timeResearching;
    [UIBind("panel_time")] public GameObject panelTime;
    [UIBind("panel_get")] public GameObject panelGet;
    [UIBind("panel_speedUp")] public GameObject panelSpeedUp;
    [UIBind("btn_get_food")] public Button BtnGet;
    [UIBind("btn_speedup")] public Button BtnSpeedUp;
    [UIBind("tag")] public MyImage tagImg;
    public System.Action clickCell;
    protected override bool IsBindOverrited { get { return false; } }
    public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button)
    {
        switch (dataBind.key)
        {
            case "btn_get_food":
                BtnGet = button;
                // The listener reads clickCell at click time, so replacing clickCell changes the
                // action without adding listeners. A null clickCell does nothing.
                button.onClick.AddListener(delegate
                {
                    if(clickCell != null)
                    {
                        clickCell();
                    }
                });
                break;
            default:
                break;
        }
    }
}
