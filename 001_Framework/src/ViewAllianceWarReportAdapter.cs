/*
 * Feeds alliance battle reports to a list view. Each visible cell's mapper gets the report at its
 * index and refills its bindings, and the count comes from the same list.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;

public class ViewAllianceWarReportAdapter : ListViewAdapter 
{
	public List<UnionBattleReport> battleReportList;
	
	public override void Initialize ()
	{
		battleReportList = UnionInfo.battleReportList;
	}
	
	public override void FillItemData(GameObject item, int cellindex)
	{
		ViewAllianceWarReportCellMapper mapper = item.GetComponent<ViewAllianceWarReportCellMapper>();
		mapper.battleReport = battleReportList[cellindex];
		mapper.FillDataBind ();
	}
	
	public override int GetCount()
	{		
		return battleReportList.Count;
	}
}
