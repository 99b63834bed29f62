/*
 * Lays out the union technology donation list. Init groups the Alliancetechlevel table's tech ids
 * into five stages and keeps only those present in the union's scienceList. It then flattens them
 * into one cell list, putting a title marker before each stage's techs. GetCellType and FillCell
 * tell marker cells from tech cells by the "-1" prefix: marker cells get the stage name and icon,
 * and tech cells get their scienceList entry. Init also registers the per-second update for
 * donation cells.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Framework;

public class ViewUnionDonationAdapter : Framework.SimpleListViewAdapter
{
    /// <summary>
    /// Index 0 to 4 matches table stage 1 to 5. A marker's digit selects both the name and the
    /// icon.
    /// </summary>
    public string[] stageNames = new string[] { "Basic_AllianceTech_Name", "Middle_AllianceTech_Name", "Advanced_AllianceTech_Name", "Super_AllianceTech_Name", "Final_AllianceTech_Name"};
    public string[] stageIcons = new string[] { "allianceSkill_181", "allianceSkill_186", "allianceSkill_194", "allianceSkill_210", "allianceSkill_232"};
    /// <summary>
    /// One entry per cell. For example, if stage 0 has techs A and B and stage 1 has none, the list
    /// starts "-10", "A", "B", "-11".
    /// </summary>
    List<string> cellIndex2techID = new List<string>();
    /// <summary>
    /// Built once in Init, so techs the union gains later are not listed until Init runs again.
    /// </summary>
    List<string>[] technologyIndexes = new List<string>[5];

    public override void Init()
    {
        // Registers the shared update once per Init call.
        GameTimerManager.AddFrameDelegateFunc(GameTimerType.UnionScience, ViewUnionDonationCell.UpdateEverySecond);
        for (int i = 0; i < technologyIndexes.Length; i++)
        {
            technologyIndexes[i] = new List<string>();
        }
        List<string>[] originalTechnologyIndexes = new List<string>[5];
        for (int i = 0; i < originalTechnologyIndexes.Length; i++)
        {
            originalTechnologyIndexes[i] = new List<string>();
        }
        // Stage must be 1 to 5 to index the arrays. Contains drops repeated tech ids, which appear
        // once per level row, and order follows the dictionary's enumeration.
        Dictionary<string, DataBase> tempDic = ADataAtlasManager.GetOriginalDataWithType<Alliancetechlevel>();
		foreach( DataBase data in tempDic.Values)
        {
            Alliancetechlevel alliancetechlevel = (Alliancetechlevel)data;
            if (!originalTechnologyIndexes[alliancetechlevel.stage - 1].Contains(alliancetechlevel.techid))
            {
                originalTechnologyIndexes[alliancetechlevel.stage - 1].Add(alliancetechlevel.techid);
            }
        }
        for (int i = 0; i < originalTechnologyIndexes.Length; i++)
        {
            for (int j = 0; j < originalTechnologyIndexes[i].Count; j++)
            {
                string techid = originalTechnologyIndexes[i][j];
                int index;
                // Only membership matters here; the found index is not used.
                if (UnionUtility.ContainsID(UnionInfo.UserUnion.scienceList, techid, out index))
                {
                    technologyIndexes[i].Add(techid);
                }
            }
        }
        for (int i = 0; i < technologyIndexes.Length; i++)
        {
            // Markers are "-1" followed by the stage index, such as "-13" for the fourth stage.
            // This relies on real tech ids never starting with "-1".
            cellIndex2techID.Add("-1"+i.ToString());
            for (int j = 0; j < technologyIndexes[i].Count; j++)
            {
                cellIndex2techID.Add(technologyIndexes[i][j]);
            }
        }
    }

    public override int GetCellCount()
    {
        return cellIndex2techID.Count;
    }
    public override int GetCellType(int cellIndex)
    {
        // 0 is a stage title cell and 1 is a technology cell, using the same prefix test as
        // FillCell.
        if (cellIndex2techID[cellIndex].StartsWith("-1"))
            return 0;
        else
            return 1;
    }

    public override void FillCell(GameObject cell, int cellIndex)
    {
        if (cellIndex >= cellIndex2techID.Count)
            return;
        if (cellIndex2techID[cellIndex].StartsWith("-1"))
        {
            ViewUnionDonationTitleCell titleCell = cell.GetComponent<ViewUnionDonationTitleCell>();
            // Substring(2) drops the "-1" prefix: "-13" gives 3, which passes
            // "Super_AllianceTech_Name+allianceSkill_210" to the title cell.
            int i = int.Parse(cellIndex2techID[cellIndex].Substring(2));
            titleCell.FillData(stageNames[i]+"+"+stageIcons[i], cellIndex, this.gameObject);
        }
        else
        {
            ViewUnionDonationCell donationCell = cell.GetComponent<ViewUnionDonationCell>();
            int index = new int();
            // The tech is looked up again at fill time; if it is no longer in scienceList, the
            // cell is left unfilled.
            if (UnionUtility.ContainsID(UnionInfo.UserUnion.scienceList, cellIndex2techID[cellIndex], out index))
            {
                donationCell.FillData(UnionInfo.UserUnion.scienceList[index], cellIndex, this.gameObject);
            }
        }
    }
}
