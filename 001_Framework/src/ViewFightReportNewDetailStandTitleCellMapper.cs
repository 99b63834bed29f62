/*
 * Stores the Text component of the element keyed "title" in standTitle once the binding enumerator
 * runs, and ignores every other key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewFightReportNewDetailStandTitleCellMapper : UIViewDataBind
{
	public Text standTitle;

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		string key = dataBind.key;
		if (key != null)
		{
			if (key == "title")
			{
				this.standTitle = dataBind.GetComponent<Text>();
			}
		}
		yield break;
	}
}
