/*
 * List cell holding the open and close arrow objects bound through UIBind. IsBindOverrited returns
 * false.
 */
using Framework;
using UnityEngine;

/// <summary>
/// 装备制造列表里的一件装备的信息格：展开/收起标记（其下有操作格 EquOperateCellMapper）
/// </summary>
public class EquInfoCellMapper : ListViewCell
{
    [UIBind("arrow_open")]
    public GameObject open;
    [UIBind("arrow_close")]
    public GameObject close;

    protected override bool IsBindOverrited
    {
        get { return false; }
    }
}
