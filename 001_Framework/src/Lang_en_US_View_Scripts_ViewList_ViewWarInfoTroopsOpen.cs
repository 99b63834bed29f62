/*
 * Shows a list of troops, one row per troop, each paired with the Army record looked up by the
 * troop's armyFixedId. When a bind with key "troops_list" arrives, ViewWarInfoTroopsOpenMapper
 * adds a new ViewWarInfoTroopsOpenListAdapter to the bound ListView and hands it its troops list.
 * The adapter then fills each cell's ViewWarInfoTroopsOpenTroopsCellMapper with a troop and its
 * army data and refreshes the cell.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
public class ViewWarInfoTroopsOpenListAdapter : ListViewAdapter
{

	public override void FillItemData(GameObject item, int cellindex)
	{
		ViewWarInfoTroopsOpenTroopsCellMapper mapper = item.GetComponent<ViewWarInfoTroopsOpenTroopsCellMapper>();

		// A cell may arrive without a mapper, so one is added on first fill and found by
		// GetComponent on later fills.
		if (mapper == null)
		{
			mapper = item.AddComponent<ViewWarInfoTroopsOpenTroopsCellMapper>();
		}

		Troop troop = troopList[cellindex];

		mapper.troop = troop;

		Army armyInfo = ADataAtlasManager.GetDataWithTypeById<Army>(troop.armyFixedId);


		mapper.armyInfo = armyInfo;

		mapper.RefreshDataBind();
	}

	public List<Troop> troopList = new List<Troop>();

	public override int GetCount()
	{
		return troopList.Count;
	}
}

public class ViewWarInfoTroopsOpenMapper : ListViewCell
{
	public List<Troop> troops = new List<Troop>();

	public override IEnumerator<float> Bind(DataBind dataBind)
	{

		switch (dataBind.key)
		{
			case "troops_list":

				{ 

					listView = dataBind.GetComponent<ListView>();

					ViewWarInfoTroopsOpenListAdapter adapter = listView.gameObject.AddComponent<ViewWarInfoTroopsOpenListAdapter>();

					// The list reference is shared rather than copied, so the adapter reads
					// whatever the list holds when cells are filled.
					adapter.troopList = troops;

					listView.Adapter = adapter;

				}

				break;
		}



		yield break;
	}

	public override void StartEnd ()
	{
	}
}

public class ViewWarInfoTroopsOpenTroopsCellMapper : ListViewCell
{
	public Troop troop;

	public Army armyInfo;

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		yield break;
	}

	protected void SetSoliderLevel(DataBind dataBind, int viewLevel)
	{
	}
}
