/*
 * Holds a list cell's four lost-resource count texts and four percentage images, each field tagged
 * with the UIBind key of the child element it maps to.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewFightReportLoseResCellMapper : ListViewCell
{
	[UIBind("lostRes_num_1")]
	public Text foodNum;

	[UIBind("lostRes_num_2")]
	public Text oilNum;

	[UIBind("lostRes_num_3")]
	public Text metalNum;

	[UIBind("lostRes_num_4")]
	public Text alloyNum;

	[UIBind("percentage_1")]
	public Image foodPercent;

	[UIBind("percentage_2")]
	public Image oilPercent;

	[UIBind("percentage_3")]
	public Image metalPercent;

	[UIBind("percentage_4")]
	public Image alloyPercent;

	protected override bool IsBindOverrited
	{
		get
		{
			return false;
		}
	}
}
