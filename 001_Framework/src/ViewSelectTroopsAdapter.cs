/*
 * Supplies the rows of the troop picker. Initialize first gathers the player's stationed troops of
 * every garrison type, then the player's expedition troops converted to WorldTroop, in that order.
 * GetCount reports one more cell than there are troops. FillItemData fills each troop cell with
 * showType 1, the army data and count for each row, and a selection flag, and gives the extra last
 * cell showType 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework;

public class ViewSelectTroopsAdapter : ListViewAdapter
{
    protected List<WorldTroop> amryList = new List<WorldTroop>();

    public override void Initialize()
    {
        List<WorldTroop> tmpInfoList = WorldTroop.GetMyStaticTroopsByType(WorldTroop.GarrisonInfoType.All, WorldTroop.SortType.None, 0, 0);
        for (int i = 0; i < tmpInfoList.Count; i++)
        {
            amryList.Add(tmpInfoList[i]);
        }

        List<WorldExpeditionTroop> myAtkTroops = WorldExpeditionTroop.GetSelfExpeditionInfoList();
        for (int i = 0; i < myAtkTroops.Count; i++)
        {
            WorldTroop t = myAtkTroops[i].CovertToWorldTroop();
            amryList.Add(t);
        }
    }

    /// <summary>
    /// 返回队列长度决定队列条数
    /// </summary>
    /// <returns>The count.</returns>
    public override int GetCount()
    {
        // The extra cell sits at the end: with 3 troops there are 4 cells, and index 3 takes the
        // showType 0 branch.
        return amryList.Count + 1;
    }

    /// <summary>
    /// 指定要显示的item里填写的数据
    /// </summary>
    /// <returns>The item data.</returns>
    /// <param name="item">Item.</param>
    /// <param name="cellindex">Cellindex.</param>
    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewSelectTroopsMapper mapper = item.GetComponent<ViewSelectTroopsMapper>();
        if (mapper == null)
        {
            mapper = item.AddComponent<ViewSelectTroopsMapper>();
        }

        if (cellindex < amryList.Count)
        {
            mapper.showType = 1;
            mapper.enableLevel = cellindex;
            WorldTroop tmpInfo = amryList[cellindex];
            mapper.garssionInfo = tmpInfo;
            // Cells are reused, so both dictionaries are cleared before refilling; Add throws
            // ArgumentException if two troops in one army share a row.
            mapper.armyInfoDic.Clear();
            mapper.armyCountDic.Clear();

            for (int i = 0; i < tmpInfo.playerArmy.troopList.Count; i++)
            {
                Troop troop = tmpInfo.playerArmy.troopList[i];

                int row = tmpInfo.playerArmy.troopList[i].row;

                Army army = ADataAtlasManager.GetDataWithTypeById<Army>(troop.armyFixedId);

                mapper.armyInfoDic.Add((ViewSelectTroopsMapper.PositionType)row, army);
                mapper.armyCountDic.Add((ViewSelectTroopsMapper.PositionType)row, troop.count);

                // The garrison state is the same on every pass of this loop, so each pass sets the
                // same flag.
                if (tmpInfo.GetState() == WorldTroop.GarrisonInfoType.ZhuZha)
                {

                    mapper.isSelect = true;
                }
                else
                {
                    mapper.isSelect = false;
                }

                //选中标记
                mapper.cellIndex = cellindex;
            }
        }
        else
        {
            mapper.showType = 0;
        }
        // Called once all mapper fields are set, so the bindings read the finished data.
        mapper.FillDataBind();
    }
} // class ViewSelectTroopsAdapter
