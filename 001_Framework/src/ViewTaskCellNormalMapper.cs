/*
 * Task row cell for the normal style, with the icon and name bound through UIBind keys
 * "task_icon_normal" and "task_name".
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 普通的任务cell
/// </summary>
public class ViewTaskCellNormalMapper : ListViewCell
{
    [UIBind("task_icon_normal")]
    public MyImage taskIconNormal; 

    [UIBind("task_name")]
    public Text taskName;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    public bool isDone = false;
}
