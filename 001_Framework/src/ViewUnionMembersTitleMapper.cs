/*
 * Holds UI references for a union member group title cell: the icon, name, count and the open and
 * close arrows, bound by UIBind keys. The cell's own Button is fetched in StartBegin.
 */
using Framework;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ViewUnionMembersTitleMapper : ListViewCell
{

	[UIBind ("class_icon")]
	public MyImage titleIcon;
	[UIBind ("class_name")]
	public Text titleName;
	[UIBind ("class_num")]
	public Text titleCount;
	[UIBind ("arrow_open")]
	public GameObject open;
	[UIBind ("arrow_close")]
	public GameObject close;
	public Button switchButton;

	protected override bool IsBindOverrited {
		get { return false; }
	}

	public override void StartBegin ()
	{
		switchButton = GetComponent<Button> ();
	}
}
