/*
 * One row of the claim list, with its player name, gold amount and best tag bound by key through
 * UIBind.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewRedPacketRecordMapper : ListViewCell
{
	[UIBind("playername")]
	public Text userName;

	[UIBind("getgoldnum")]
	public Text goldNum;

	[UIBind("besttag")]
	public GameObject bestTag;

	protected override bool IsBindOverrited{ get { return false; } }
}
