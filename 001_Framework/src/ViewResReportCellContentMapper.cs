/*
 * Holds the icon, icon background, name and amount text of one resource-report content row, bound
 * to the view by key.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewResReportCellContentMapper : ListViewCell
{
	[UIBindAttribute("resIcon")]
	public Image icon;
	[UIBindAttribute("resIconbg")]
	public Image bg;
	[UIBindAttribute("text_resName")]
	public Text resName;
	[UIBindAttribute("text_resNum")]
	public Text resNum;
	protected override bool IsBindOverrited {
		get {
			return false;
		}
	}


}
