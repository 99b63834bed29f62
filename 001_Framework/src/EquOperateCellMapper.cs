/*
 * List cell that binds the make button. IsBindOverrited returns false here too.
 */
using Framework;
using UnityEngine.UI;

/// <summary>
/// 装备信息格下的操作格：制造按钮
/// </summary>
public class EquOperateCellMapper : ListViewCell
{
    [UIBind("btn_make")]
    public Button btnMake;

    protected override bool IsBindOverrited
    {
        get { return false; }
    }
}
