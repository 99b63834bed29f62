/*
 * Binds the icon, time text and slider of a building's progress bar to their named child nodes.
 */
using Framework;
using UnityEngine.UI;

/// <summary>
/// 城内建筑头顶的进度条（如在线奖励倒计时）：图标、剩余时间、进度
/// </summary>
public class ProgressMapper : UIViewDataBind
{
    [UIBind("progress_icon")]
    public MyImage icon;
    [UIBind("progress_time")]
    public Text timeText;
    [UIBind("progress_slider")]
    public Slider slider;
}
