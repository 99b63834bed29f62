/*
 * Supplies the garrison list for a world object: one header cell, followed by one cell per
 * garrisoned troop from ANetModulesDataAtlas.currentWorldObject, chosen by the current expedition
 * type. The header shows the tile coordinates and an action tip. Troop cells show the owner's name
 * and icon, whether the troop is the player's own, and its soldiers.
 */
using Framework;
using System.Collections.Generic;

public class ViewGarrisonTroopsAdapter : ListViewAdapter
{
    private List<WorldTroop> garrisonList = new List<WorldTroop>();

    public string troopType = string.Empty;

    public override void Initialize()
    {
        this.garrisonList = ANetModulesDataAtlas.currentWorldObject.GetGarrisonInfoListZhuFang(ViewConfirmExpeditionLogic.expeditionType);
    }

    public override int GetCount()
    {
        // The extra cell is the header at index 0, so an empty garrison still yields one cell and
        // troop i sits at cell i + 1.
        return this.garrisonList.Count + 1;
    }

    public override void FillItemData(UnityEngine.GameObject item, int cellindex)
    {
        ViewGarrisonTroopsMapper component = item.GetComponent<ViewGarrisonTroopsMapper>();
        if (cellindex == 0)
        {
            component.panelAdd.SetActive(true);
            component.panelMy.SetActive(false);
            component.panelThey.SetActive(false);
            component.panelEmpty.SetActive(false);
            component.garrisonInfo = null;
            UnityEngine.Vector2 tilePos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
            // Coordinates are truncated toward zero, so a tile at (12.7, 30.2) shows "12,30".
            component.coordinate.text = string.Format("{0},{1}", (int) tilePos.x, (int) tilePos.y);
            // Expedition types other than these three leave the tip text as it was.
            if (ViewConfirmExpeditionLogic.expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Collect)
            {
                component.clickTips.text = ZaldeVexTools.GetStringContentFormat("click_Mita");
                return;
            }
            if (ViewConfirmExpeditionLogic.expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Train)
            {
                component.clickTips.text = ZaldeVexTools.GetStringContentFormat("click_training");
                return;
            }
            if (ViewConfirmExpeditionLogic.expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Garrison)
            {
                component.clickTips.text = ZaldeVexTools.GetStringContentFormat("clickGarrison");
                return;
            }
        }
        else
        {
            component.garrisonInfo = this.garrisonList[cellindex - 1];
            component.playerName.text = component.garrisonInfo.playerArmy.playerInfo.playerName;
            component.avatar.transform.parent.gameObject.SetActive(true);
            // iconId is parsed as a byte, so it must be a number from 0 to 255 or byte.Parse
            // throws.
            ZaldeVexTools.GetHeadIcon(component.avatar, byte.Parse(component.garrisonInfo.playerArmy.playerInfo.iconId), (byte) component.garrisonInfo.playerArmy.playerInfo.iconType, string.Empty);
            // Own troops are told apart by matching joyId with the current user's.
            if (component.garrisonInfo.playerArmy.playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
            {
                component.panelMy.SetActive(true);
                component.panelThey.SetActive(false);
            }
            else
            {
                component.panelMy.SetActive(false);
                component.panelThey.SetActive(true);
            }
            List<Troop> list = this.garrisonList[cellindex - 1].playerArmy.troopList;
            component.FillSoldiers(list);
        }
    }
}
