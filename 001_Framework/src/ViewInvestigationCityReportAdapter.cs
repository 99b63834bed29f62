using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// The spy report of a player's city (ViewInvestigationReportLogic, spyType 0): each "KEY|data..." line of the report
/// becomes a title cell (prefab 2) and, when it has data, a content cell: resources (prefab 4), armies and garrisons
/// (prefab 0, one per garrison); the "level too low" tip (SPY_LEVEL_INSUFFICIENT_TIP) comes last.
/// </summary>
public class ViewInvestigationCityReportAdapter : ListViewAdapter
{
    public class CellWrapper
    {
        //index of the cell prefab: 0 content, 2 title, 4 resources
        public int cellPrefabIndex;
        public string[] cellSourceData;
    }

    public List<CellWrapper> realInvestigationReportList = new List<CellWrapper>();
    public ViewInvestigationReportLogic investigationReportInstance;

    protected void AddCell(int prefabIndex, string[] data)
    {
        CellWrapper cell = new CellWrapper();
        cell.cellPrefabIndex = prefabIndex;
        cell.cellSourceData = data;
        realInvestigationReportList.Add(cell);
    }

    /// <summary>
    /// Whether a report line is shown by this report.
    /// </summary>
    protected virtual bool IsShown(string key)
    {
        return true;
    }

    public override void Initialize()
    {
        realInvestigationReportList.Clear();
        investigationReportInstance = ViewInvestigationReportLogic.Instance;
        string[] levelTip = null;
        foreach (string str in investigationReportInstance.spyReport.content)
        {
            string[] content = str.Split('|');
            string key = content[0];
            if (key == "SPY_LEVEL_INSUFFICIENT_TIP")
            {
                levelTip = content;
                continue;
            }
            if (!IsShown(key))
            {
                continue;
            }
            AddCell(2, content);
            if (content.Length <= 1)
            {
                continue;
            }
            if (key.StartsWith("SPY_CITY_RESOURCE"))
            {
                AddCell(4, content);
            }
            else if (key.StartsWith("SPY_CITY_GARRISON_ARMY"))
            {
                //garrisons: four fields each (player, army, count, level)
                for (int i = 1; i + 3 < content.Length; i += 4)
                {
                    AddCell(0, new string[] { key, content[i], content[i + 1], content[i + 2], content[i + 3] });
                }
            }
            else
            {
                AddCell(0, content);
            }
        }
        if (levelTip != null)
        {
            AddCell(2, levelTip);
        }
    }

    public override int GetCount()
    {
        return realInvestigationReportList.Count;
    }

    public override int GetCellPrefabIndex(int index)
    {
        return realInvestigationReportList[index].cellPrefabIndex;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        UIViewDataBind cellUIBind = item.GetComponent<UIViewDataBind>();
        cellUIBind.FillDataFromSouce(realInvestigationReportList[cellindex].cellSourceData);
    }
}
