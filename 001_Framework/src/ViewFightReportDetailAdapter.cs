/*
 * Declares a fight report detail list adapter that numbers five cell kinds 0 to 4 as constants,
 * keeps a public list of round strings, and takes prefab indices from the base adapter.
 */
using Framework;
using UnityEngine;
using System.Collections.Generic;

public class ViewFightReportDetailAdapter : ListViewAdapter
{
    private const int DorA = 0;
    private const int roundCell = 1;
    private const int roundInfo = 2;
    private const int soldierCell = 3;
    private const int titleCell = 4;

    public List<string> roundList = new List<string>();

    public override int GetCellPrefabIndex(int index)
    {

        return base.GetCellPrefabIndex(index);
    }

    public override void Initialize()
    {
    }
}
