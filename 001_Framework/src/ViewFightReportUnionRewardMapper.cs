/*
 * Maps a list cell's two Text fields to the child elements keyed "num1" and "num2".
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewFightReportUnionRewardMapper : ListViewCell
{
	[UIBind("num1")]
	public Text num1;

	[UIBind("num2")]
	public Text num2;

	protected override bool IsBindOverrited
	{
		get
		{
			return false;
		}
	}
}
