/*
 * Holds the parts of a standard confirmation dialog as UIBind fields: text, time, confirm button,
 * button label, cost and cost panel. timeDesc and icon carry no UIBind attribute. The static
 * instance is set in StartBegin and OnSpawn and cleared in OnDeSpawn.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;


public class ViewSecondConfirmMapper : UIViewDataBind
{
	public static ViewSecondConfirmMapper instance;
	//确认框内容
	[UIBind("confirm_text")]
	public Text info;
	//时间，用于数值类型标准二次确认框
	public Text timeDesc;
	[UIBind("time")]
	public Text time;
	//确认按钮，对应点击方法
	[UIBind("btn_accelerate")]
	public Button confirmBtn;
	//按钮描述，如使用，加速
	[UIBind("btn_accelerate_text")]
	public Text funcDesc;
	//消耗物品图标
	public Image icon;	
	[UIBind("prize_accelerate")]
	public Text value;
	//消耗物品显示面板
	[UIBind("panel_gold")]
	public GameObject panelGold;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

	// 逻辑初始化调用
	public override void StartBegin ()
	{
		instance = this;
	}
	
	// 逻辑初始化调用
	public override void OnSpawn ()
	{
		instance = this;
		base.OnSpawn ();
	}
	
	public override void OnDeSpawn ()
	{
		base.OnDeSpawn ();
		instance = null;
	}

}
