/*
 * Holds the parts of one attribute row in the card detail list: an icon, a name, a value and a
 * help button.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewCardDetailCellMapper : UIViewDataBind
{
	/// <summary>
	/// Read only when the help button is clicked, so the list adapter can set it for each row after
	/// Bind has run.
	/// </summary>
	public string helpStringId;

	public MyImage icon;

	public Text desc;

	public Text content;

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
		case "btn_help":
			dataBind.GetComponent<Button>().AddSingleListener(delegate
			{
				AUIManager.ShowHelpTip("generalTips_detail", ZaldeVexTools.GetStringContentFormat(helpStringId));
			});
			break;
		case "icon":
			icon = dataBind.GetComponent<MyImage>();
			break;
		case "property_name":
			desc = dataBind.GetComponent<Text>();
			break;
		case "property_value":
			content = dataBind.GetComponent<Text>();
			break;
		}
		yield break;
	}
}
