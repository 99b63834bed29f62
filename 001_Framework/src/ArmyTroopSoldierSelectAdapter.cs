/*
 * Feeds the owned-army list to a ListView for the soldier picker. SetDataSource must be called
 * before the list asks for a count. Each filled item gets its army id and the click callback, and
 * the army already in the slot is shown in its unload state.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class ArmyTroopSoldierSelectAdapter : ListViewAdapter
{
    #region UI字段

    #endregion

    #region 属性
    public string ArmyId { get; private set; }
    #endregion

    #region 变量
    private List<Cards> _DataSource;
    private Action<string> _OnCellClick;
    #endregion


    #region 构造方法
    public void SetDataSource(string armyId, List<Cards> source, Action<string> cellClick)
    {
        ArmyId = armyId;
        _DataSource = source;
        _OnCellClick = cellClick;
    }
    #endregion

    #region 事件监听器

    public override int GetCount()
    {
        return _DataSource.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        string armyId = _DataSource[cellindex].army.id;
        ArmyTroopSoldierSelectCell cell = item.GetComponentSafe<ArmyTroopSoldierSelectCell>();
        cell.UpdateUI(armyId);
        if (ArmyId.Equals(armyId))
            cell.ShowUnload();
        cell.OnCellClick = _OnCellClick;
    }
    #endregion

    #region 功能函数
    #region 界面刷新

    #endregion
    #endregion
}
