/*
 * Builds the list rows for a resource-point scouting report. Initialize splits each line of the
 * view's spyReport.content on '|' and turns each tag into one or more CellWrapper rows, each
 * carrying a prefab index and a token array. It then reorders the rows so the resource block sits
 * at the top and the level-too-low tip at the end. The ListViewAdapter overrides serve that list,
 * map the 999 marker to prefab 2 and hand each token array to the cell's FillDataFromSouce.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 资源点adapter
/// </summary>
public class ViewInvestigationResourcePointReportAdapter : ListViewAdapter
{
    public class CellWrapper
    {
        /// <summary>
        /// cell类型，序号对应预制体列表序号
        /// 2是标题预制体，999是等级不够预制体
        /// </summary>
        public int cellPrefabIndex;
        public string[] cellSourceData;
    }
    /// <summary>
    /// Built once in Initialize; GetCount, GetCellPrefabIndex and FillItemData all index into it.
    /// </summary>
    public List<CellWrapper> realInvestigationReportList = new List<CellWrapper>();
    public ViewInvestigationReportLogic investigationReportInstance;
    public override void Initialize()
    {
        // Reads the view singleton, so the report view must be spawned and its spyReport parsed
        // before the adapter initializes.
        investigationReportInstance = ViewInvestigationReportLogic.Instance;
        foreach (string str in investigationReportInstance.spyReport.content)
        {
            string[] content = str.Split('|');
            switch (content[0])
            {
                case "SPY_LEVEL_INSUFFICIENT_TIP":
                    CellWrapper cell0 = new CellWrapper();
                    cell0.cellPrefabIndex = 999;
                    cell0.cellSourceData = content;
                    realInvestigationReportList.Add(cell0);
                    break;
                // The three rows are inserted at 0, 1 and 2 instead of appended: prefab 3, then
                // the title, then prefab 4, all with the same tokens. This puts the block at the
                // top whatever order the lines arrive in; a second such line would push the first
                // block down.
                case "SPY_RESOURCE_BASE_VALUE":
                    //标题跟上方的分开
                    CellWrapper cellTitle = new CellWrapper();
                    cellTitle.cellPrefabIndex = 3;
                    cellTitle.cellSourceData = content;
                    realInvestigationReportList.Insert(0, cellTitle);

                    CellWrapper cell00 = new CellWrapper();
                    cell00.cellPrefabIndex = 2;
                    cell00.cellSourceData = content;
                    realInvestigationReportList.Insert(1, cell00);

                    //资源点总量部分
                    CellWrapper cellTotal = new CellWrapper();
                    cellTotal.cellPrefabIndex = 4;
                    cellTotal.cellSourceData = content;
                    realInvestigationReportList.Insert(2, cellTotal);
                    break;
                case "SPY_CITY_ARMY_R":
                    // A bare tag with no values adds nothing; otherwise this tag gets only a title
                    // row and no detail row.
                    if (content.Length > 1)
                    {
                        cell00 = new CellWrapper();
                        cell00.cellPrefabIndex = 2;
                        cell00.cellSourceData = content;
                        realInvestigationReportList.Add(cell00);
                    }
                    break;
                case "SPY_CITY_ARMY_NR":
                case "SPY_CITY_ARMY_NP":
                case "SPY_NPC_BASE_GENERAL_MONTER":
                    if (content.Length > 1)
                    {
                        cell00 = new CellWrapper();
                        cell00.cellPrefabIndex = 2;
                        cell00.cellSourceData = content;
                        realInvestigationReportList.Add(cell00);

                        CellWrapper cell = new CellWrapper();
                        cell.cellPrefabIndex = 0;
                        cell.cellSourceData = content;
                        realInvestigationReportList.Add(cell);
                        
                    }
                    break;
                case "SPY_CITY_GARRISON_ARMY_R":
                case "SPY_CITY_GARRISON_ARMY_R_LEADER":
                    CellWrapper cellGarB = new CellWrapper();
                    cellGarB.cellPrefabIndex = 2;
                    cellGarB.cellSourceData = content;
                    realInvestigationReportList.Add(cellGarB);
                    // Cuts the values into groups of four, each becoming a five-token row [tag,
                    // v1, v2, v3, v4]; the value count must be a multiple of four, or content[i +
                    // 3] throws IndexOutOfRangeException.
                    for (int i = 1; i < content.Length; i += 4)
                    {
                        CellWrapper cellGar = new CellWrapper();
                        string[] singleGarStr = new string[5];
                        singleGarStr[0] = content[0];
                        singleGarStr[1] = content[i];
                        singleGarStr[2] = content[i + 1];
                        singleGarStr[3] = content[i + 2];
                        singleGarStr[4] = content[i + 3];
                        cellGar.cellPrefabIndex = 0;
                        cellGar.cellSourceData = singleGarStr;
                        realInvestigationReportList.Add(cellGar);
                    }
                    break;
                case "SPY_CITY_GARRISON_ARMY_NR":
                case "SPY_CITY_GARRISON_ARMY_NR_LEADER":
                case "SPY_CITY_GARRISON_ARMY_NP":
                case "SPY_CITY_GARRISON_ARMY_NP_LEADER":
                    CellWrapper cell000 = new CellWrapper();
                    cell000.cellPrefabIndex = 2;
                    cell000.cellSourceData = content;
                    realInvestigationReportList.Add(cell000);
                    // Records are six tokens starting with a type, and consecutive records of the
                    // same type merge into one row. e.g. [tag, A-record, A-record, B-record] gives
                    // rows [tag, A-record, A-record] and [tag, B-record]. The value count must be
                    // a multiple of six.
                    for (int i = 1; i < content.Length; )
                    {
                        List<string> singleGar = new List<string>();
                        singleGar.Add(content[0]);
                        string type = content[i];
                        while (i < content.Length && content[i] == type)
                        {
                            singleGar.Add(content[i]);
                            singleGar.Add(content[i+1]);
                            singleGar.Add(content[i+2]);
                            singleGar.Add(content[i+3]);
                            singleGar.Add(content[i+4]);
                            singleGar.Add(content[i+5]);
                            i += 6;
                        }
                        CellWrapper cellGar = new CellWrapper();
                        cellGar.cellPrefabIndex = 0;
                        cellGar.cellSourceData = singleGar.ToArray() ;
                        realInvestigationReportList.Add(cellGar);
                        
                    }
                    break;
                    
                default:
                    break; 
                    
            }
        }
        // Moves the first level-too-low row to the end. It is appended before removal, so index
        // still points at the original entry when RemoveAt runs; only the first such row moves.
        bool isHasLevelInsuf = false;
        int index = 0;
        for (; index < realInvestigationReportList.Count; index++)
        {
            if (realInvestigationReportList[index].cellPrefabIndex == 999)
            {
                realInvestigationReportList.Add(realInvestigationReportList[index]);
                isHasLevelInsuf = true;
                break;
            }
        }
        if (isHasLevelInsuf)
        {
            this.realInvestigationReportList.RemoveAt(index);
        }
    }

    public override int GetCount()
    {
        return realInvestigationReportList.Count;
    }

    public override int GetCellPrefabIndex(int index)
    {
        // The 999 marker exists only for the reordering in Initialize; the list itself receives 2.
        if (realInvestigationReportList[index].cellPrefabIndex == 999)
        {
            return 2;
        }
        return realInvestigationReportList[index].cellPrefabIndex;
    }
    public override void FillItemData(GameObject item, int cellindex)
    {
        // The row's token array goes to the cell unchanged; which tokens the cell expects depends
        // on the prefab.
        UIViewDataBind cellUIBind = item.GetComponent<UIViewDataBind>();
        cellUIBind.FillDataFromSouce(realInvestigationReportList[cellindex].cellSourceData);
    }
}
