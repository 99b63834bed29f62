/*
 * Daily task row cell, with each field bound through its UIBind key and read by
 * ViewTaskDailyAdapter.FillItemData. BindModule is an empty override, and the adapter attaches the
 * click listener to cellBtn on each fill.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ViewTaskDailyCellMapper : ListViewCell
{
    //  任务图标
    [UIBind("cell_icon")]
    public MyImage icon;
    //  角行小图标
    [UIBind("cell_icontips")]
    public MyImage iconCornor;
    //  奖励积分
    [UIBind("dailyTaskPoints")]
    public Text points;
    //  进度百分比
    [UIBind("dailyTaskProcessValue")]
    public Text processValue;
    //  未完成的面板
    [UIBind("Panel_notCompleted")]
    public GameObject panelUncompleted;
    //  已完成的面板
    [UIBind("Panel_completed")]
    public GameObject panelCompleted;
    //  进度条
    [UIBind("tag_progress")]
    public MyImage processImage;
    //  任务名称
    [UIBind("task_name")]
    public Text taskName;
    //  cell绑的button
    [UIBind("btn_cityTask")]
    public Button cellBtn;

    public Action cellClick;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
    /// <summary>
    /// Empty, so no button wiring happens here, and the click behaviour comes only from the
    /// listener the adapter adds to cellBtn.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
    }
}
