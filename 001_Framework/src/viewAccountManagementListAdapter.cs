/*
 * Feeds the account list from currentFBInfo's roles, sorted by fight value in descending order.
 * When canCreate is 1, an extra create-new cell is added at the front.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class ViewAccountManagementListAdapter : ListViewAdapter{

	public static ViewAccountManagementListAdapter instance;
	private List<AcconutInfo> AcconutsInfo=new List<AcconutInfo>();
	public override int GetCellPrefabIndex(int index)
	{
		return 0;
	}

	public override int GetCount()
	{
		if (ViewAccountManagementLogic.currentFBInfo.canCreate == 1) {
			return AcconutsInfo.Count+1;
		} else {
			return AcconutsInfo.Count;
		}
	}

	public override void FillItemData(GameObject item, int cellindex)
	{
		ViewAccountManagementListCellMapper info = item.GetComponent<ViewAccountManagementListCellMapper> ();
		if (ViewAccountManagementLogic.currentFBInfo.canCreate == 1) {
			// With the create slot at index 0, role rows shift by one, so cell 3 shows role 2.
			if (cellindex == 0) {
				info.FillData (null);
			} else {
				info.FillData (AcconutsInfo[cellindex - 1]);
			}
		} else {
			info.FillData (AcconutsInfo[cellindex]);
		}
	}

	public override void Initialize()
	{
		instance = this;
		aListview = GetComponent<AListView>();
		// The list is taken by reference, so the sort below reorders currentFBInfo.roleInfos
		// itself. Any exception thrown while sorting is swallowed.
		AcconutsInfo  = ViewAccountManagementLogic.currentFBInfo.roleInfos;
		try
		{
			AcconutsInfo.Sort((AcconutInfo a1,AcconutInfo a2) => {
				return (int)(a2.fightInfo - a1.fightInfo);});
		}
		catch
		{
			
		}
	}
}
