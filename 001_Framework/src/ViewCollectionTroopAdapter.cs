/*
 * List adapter showing the troops of the current world object's leader troop. GetCount reloads the
 * list from live data on every call and FillItemData indexes into that list, so cell indices are
 * valid only up to the count returned by the latest GetCount. Enabling the adapter asks the owning
 * list view to refresh.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class ViewCollectionTroopAdapter : ListViewAdapter
{
    public List<Troop> collectionSoldierList = new List<Troop>();
    protected void OnEnable()
    {
        ViewWorldDescriptionLogic.Instance.GetListViewInstance().RefreshData();
    }
    public override int GetCount()
    {
        // With no leader troop the previous list is kept. That list starts empty, giving a count
        // of 0 on first use.
        WorldTroop worldTroop = ANetModulesDataAtlas.currentWorldObject.GetLeaderTroop();
        if(worldTroop != null)
        {
            // Assigns the army's list by reference, so cells read the live troop objects.
            collectionSoldierList = worldTroop.playerArmy.troopList;
        }
        return collectionSoldierList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewSoldierProductCellInfoMapper cellInfo = item.GetComponent<ViewSoldierProductCellInfoMapper>();
        cellInfo.FillSoldier(collectionSoldierList[cellindex]);
    }
}
