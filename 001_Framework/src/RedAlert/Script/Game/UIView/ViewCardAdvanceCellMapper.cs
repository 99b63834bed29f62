/*
 * Collects, through Bind, one advance-view row's icon, arrow panel and three text fields by their
 * data-bind keys, and ignores any other key.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

namespace RedAlert.Script.Game.UIView
{
	internal class ViewCardAdvanceCellMapper : UIViewDataBind
	{
		public MyImage icon;

		public Text desc;

		public Text content;

		public Text upNum;

		public GameObject upPanel;

		/// <summary>
		/// Each call handles one key, so a field stays null if its key never arrives.
		/// </summary>
		public override IEnumerator<float> Bind(DataBind dataBind)
		{
			switch (dataBind.key)
			{
			case "icon":
				icon = dataBind.GetComponent<MyImage>();
				break;
			case "panel_arrow":
				upPanel = dataBind.gameObject;
				break;
			case "property_name":
				desc = dataBind.GetComponent<Text>();
				break;
			case "property_value":
				content = dataBind.GetComponent<Text>();
				break;
			case "property_value2":
				upNum = dataBind.GetComponent<Text>();
				break;
			}
			yield break;
		}
	}
}
