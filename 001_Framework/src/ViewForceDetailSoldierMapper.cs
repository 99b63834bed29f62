/*
 * Cell for one soldier row in the force list; open and close are the arrows that
 * ViewForceDetailLogic toggles when a row expands or collapses.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;

public class ViewForceDetailSoldierMapper : ListViewCell
{
	protected override bool IsBindOverrited {
		get { return false; }
	}

	[UIBindAttribute("class_icon")]
	public MyImage soldierIcon;
	[UIBindAttribute("soldierInCity_text")]
	public Text soldierName;
	[UIBindAttribute("soldierInCity")]
	public Text soldierCount;
	[UIBindAttribute("arrow_open")]
	public GameObject open;
	[UIBindAttribute("arrow_close")]
	public GameObject close;
}
