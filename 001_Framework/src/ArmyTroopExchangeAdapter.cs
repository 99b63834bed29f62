/*
 * Fills a list view with one troop-select cell per troop group, hiding the add controls and
 * disabling groups busy in the world.
 */
using Framework;
using UnityEngine;

public class ArmyTroopExchangeAdapter : ListViewAdapter
{
    public override int GetCount()
    {
       return Singleton<ArmyTroopManager>.Instance.ArmyTroopDict.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        // Cell index 0 reads troop id 1, so ids must run 1..Count without gaps.
        TroopGroup troop = Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[(byte)(cellindex + 1)];
        ViewTroopSelectMapper cell = item.GetComponentSafe<ViewTroopSelectMapper>();
        cell.SetTroopSelectCell(troop, (troopId) =>
        {

        });

        //屏蔽添加按钮
        cell.GetDataBind("btn_click").gameObject.SetActive(false);
        //屏蔽下方文字
        cell.GetDataBind("add").gameObject.SetActive(false);
        //设置禁用，出征时此编组已经在世界中
        cell.SetDisablePanel(troop.BusyInWorld());
    }
}
