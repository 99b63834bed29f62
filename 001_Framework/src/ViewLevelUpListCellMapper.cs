/*
 * One level-up condition cell. UIBind fields attach its panels, icons, tags and texts by key.
 * BindModule adds click handlers to four button keys, and these copy the cell's resIndex, id and
 * state, or a building id, into static fields of other views. ViewLevelUpListAdapter fills those
 * fields before a click reads them.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewLevelUpListCellMapper : ListViewCell
{
    /// <summary>
    /// Database id of the queued building, set for build-queue rows and read by btn_speedup.
    /// </summary>
    public long id;
    /// <summary>
    /// "LEVEL", "CREATE" or "REMOVE", taken from the queue timer's type.
    /// </summary>
    public string state;

    [UIBind("Panel_worker")]
    public Transform work;

    [UIBind("Panel_building")]
    public Transform build;

    [UIBind("Panel_res")]
    public Transform res;

    [UIBind("Panel_4")]
    public Transform power;

    [UIBind("Panel_item")]
    public Transform item;

    [UIBind("need_build_icon")]
    public MyImage buildIcon; public string itemId;

    [UIBind("res_icon")]
    public MyImage resIcon;

    [UIBind("item_icon")]
    public MyImage itemIcon;

    [UIBind("workBuildingIcon")]
    public MyImage workBuildingIcon;

    [UIBind("tag_build")]
    public Image tagBuild;

    /// <summary>
    /// Bound under "tag_food" but used as the tag for every resource row, whatever the resource
    /// type.
    /// </summary>
    [UIBind("tag_food")]
    public Image tagRes;

    [UIBind("tag_metal")]
    public Image tagPower;

    [UIBind("tag_item")]
    public Image tagItem;

    [UIBind("text_build_building")]
    public Text workBuilding;

    [UIBind("text_need_buildname")]
    public Text needBuildName;

    [UIBind("time_build_building")]
    public Text buildingTime;

    [UIBind("text_need_foodnum")]
    public Text resNum;

    [UIBind("text_need_powernum")]
    public Text powerNum;

    [UIBind("text_need_itemnum")]
    public Text itemNum;

    /// <summary>
    /// Shop tab for a short resource (0 food, 1 metal, 2 oil, 3 alloy). It is set only when that
    /// resource is short.
    /// </summary>
    public int resIndex;

    protected override bool IsBindOverrited { get { return false; } }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_get_food":

                // Each handler reads the fields when clicked, so it uses the values from the last
                // FillItemData call. Keys other than these four get no listener.
                button.onClick.AddListener(
                  () =>
                  {
                      ViewResPropsMainLogic.toggleIndex = resIndex;
                      ZaldeVexTools.SendEventRecord(ZaldeVexTools.EventRecordType.building_upgrade_auto_jump);
                  });
                break;

            case "btn_jump":
                // Copies ViewLevelUpLogic.preBuildingID when clicked, which holds the building of
                // the last missing prerequisite the adapter filled.
                button.onClick.AddListener(() => { ViewLevelUpLogic.TurnToBuildingID = ViewLevelUpLogic.preBuildingID; });
                break;

            case "btn_jump2":
                button.onClick.AddListener(() => { ViewLevelUpLogic.TurnToBuildingID = "PowerPlant"; });
                break;

            case "btn_speedup":
                button.onClick.AddListener(() =>
                {
                    // Hands over the queued building's id together with its timer type from this
                    // cell.
                    ViewLevelUpLogic.instance.QueueBuildingId = id;
                    ViewLevelUpLogic.OtherBuildingState = state;
                });
                break;
        }
    }
}
