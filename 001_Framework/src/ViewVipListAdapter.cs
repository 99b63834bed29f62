/*
 * Feeds the VIP level list. Each cell compares one level with the level below it, so there is one
 * cell fewer than there are Viplevel entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;
public class ViewVipListAdapter : ListViewAdapter {
	public static ViewVipListAdapter instance;
	public Viplevel		current;
	public Viplevel		previous;
	public Dictionary<string, Viplevel> vipLevelInfos;
	public override int GetCellPrefabIndex (int index)
	{
		return 0;
	}
	public override int GetCount ()
	{
		return vipLevelInfos.Count - 1;
	}
	public override void FillItemData (GameObject item, int cellindex)
	{
		ViewVipListCellMapper mapper = item.GetComponent<ViewVipListCellMapper> ();
		// Keys are level numbers as strings, so cell n pairs level n+2 with level n+1. With 5
		// levels, cells 0 to 3 show the pairs (2,1) through (5,4).
		current = vipLevelInfos [(cellindex + 2).ToString ()];
		previous = vipLevelInfos [(cellindex + 1).ToString ()];
		mapper.current = current;
		mapper.previous = previous;
		// The current and previous levels are set on the mapper before the inner adapter is
		// attached, because that adapter reads them from the mapper.
		ViewVipListCellListAdapter adapter = mapper.grid.AddComponentSafe<ViewVipListCellListAdapter> ();
		mapper.grid.GetComponent<ListView> ().Adapter = adapter;
	}
	public override void Initialize ()
	{

		instance = this;
		vipLevelInfos = ADataAtlasManager.GetDataWithType<Viplevel> ();
	}
}
