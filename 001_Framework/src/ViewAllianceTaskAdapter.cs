/*
 * Feeds the alliance task list: one cell per entry in UnionTask.unionTasks, each filled with its
 * task, its index and this adapter's GameObject.
 */
using UnityEngine;
using Framework;

public class ViewAllianceTaskAdapter : SimpleListViewAdapter
{
	public override int GetCellCount ()
	{
		return UnionTask.unionTasks.Count;
	}
	
	public override void FillCell (GameObject cell, int cellIndex)
	{
		ViewAllianceTaskCell mTaskCell = cell.GetComponent<ViewAllianceTaskCell>();
		mTaskCell.FillData(UnionTask.unionTasks[cellIndex],cellIndex, gameObject);
	}
}
