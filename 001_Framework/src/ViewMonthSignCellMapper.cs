/*
 * Holds the UI parts of one monthly sign-in cell, each field filled by its UIBind name: icon,
 * background, amount, button, highlight frame, signed mark, VIP tag and level, face value and the
 * two multiplier tags. ViewMonthSignAdapter reads and sets them for every cell.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewMonthSignCellMapper : ListViewCell
{
	[UIBind("cell_bg")]
	public MyImage cellBG;
	
	//图标
	[UIBind("cell_icon")]
	public MyImage cellIcon;
	
	//数量
	[UIBind("cell_num")]
	public Text cellNum;
	
	//选择框
	[UIBind("btn_cell")]
	public Button cellBtn;
	
	//选择框
	[UIBind("cell_select")]
	public GameObject select;

	//选择框
	[UIBind("cell_signOK")]
	public GameObject signed;

	//特殊标记，预留字段
	[UIBind("cell_tag")]
	public GameObject cellTag;

	//稀有物品背景框
	[UIBind("cell_valuable")]
	public GameObject valuable;

	//道具价值
	[UIBind("face_value")]
	public Text faceValue;

	//vip限制特权
	[UIBind("vip_num")]
	public Text cellVipLevel;

	//iamge_multiple2
	[UIBind("iamge_multiple2")]
	public GameObject cellTag2;

	//iamge_multiple3
	[UIBind("iamge_multiple3")]
	public GameObject cellTag3;

	protected override bool IsBindOverrited {
		get {
			return false;
		}
	}
}
