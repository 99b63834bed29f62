/*
 * Binds one buff row's left (previous level) and right (current level) icon, name and value, along
 * with the up arrow and left panel, to UI elements by name through UIBind.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewVipListCellListCellMapper : ListViewCell {
	[UIBind("Property_icon_l")]
	public MyImage icon1;
	[UIBind("Property_icon_r")]
	public MyImage icon2;
	[UIBind("Property_info_left")]
	public Text name1;
	[UIBind("Property_info_right")]
	public Text name2;
	[UIBind("Property_add_left")]
	public Text value1;
	[UIBind("Property_add_right")]
	public Text value2;
	[UIBind("tag_arrow")]
	public GameObject arraw;
	[UIBind("Panel_left")]
	public MyImage leftPanel;
	protected override bool IsBindOverrited {
		get {
			return false;
		}
	}
}
