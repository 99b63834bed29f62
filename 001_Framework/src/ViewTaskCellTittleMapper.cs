/*
 * Title row cell whose text is bound through the UIBind key "title".
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 任务标题cell
/// </summary>
public class ViewTaskCellTittleMapper : ListViewCell
{
    [UIBind("title")]
    public Text title;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
    public bool isDone = false;
}
