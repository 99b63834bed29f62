/*
 * Sets up the alliance battle report view. The aid_list element gets a new report adapter that is
 * pointed at UnionInfo.battleReportList and attached as the list's adapter.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewAllianceWarReportLogic : UIViewDataBind
{
	public override System.Collections.Generic.IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key)
		{
		case "btn_gold":
			dataBind.GetComponent<Button>();
			break;
		case "aid_list":
			ListView listView = dataBind.GetComponent<ListView>();
			ViewAllianceWarReportAdapter reportListAdapter= listView.gameObject.AddComponent<ViewAllianceWarReportAdapter>();
			reportListAdapter.battleReportList = UnionInfo.battleReportList;
			listView.Adapter = reportListAdapter;
			break;
		}
		
		yield break;
	}

}
