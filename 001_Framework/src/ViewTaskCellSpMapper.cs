/*
 * Task row cell for the special style, with the icon, arrow, progress bar, progress number and
 * text bound through UIBind keys.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 特殊的任务cell
/// </summary>
public class ViewTaskCellSpMapper : ListViewCell
{
    [UIBind("task_icon")]
    public MyImage taskIconSp; 

    [UIBind("task_arrow")]
    public MyImage taskArrow;

    [UIBind("task_progressBar")]
    public Slider taskProgressBar;

    [UIBind("num_progress")]
    public Text taskProgressNum;

    [UIBind("task_text")]
    public Text taskText;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
    public bool isDone = false;
}
