using System.Collections.Generic;
using Framework;
using LitJson;
using UnityEngine;

/// <summary>
/// 资源报告列表（ViewResourceReportLogic 的 report_list）：每封资源报告（reportType 8）一个标题格，其后每种带回的资源一格
/// </summary>
public class ViewResReportListAdapter : ListViewAdapter
{
    /// <summary>
    /// These values serve as both cell kind and prefab index: title cells use prefab 0 and content
    /// cells use prefab 1.
    /// </summary>
    private const int TITLE = 0;
    private const int CONTENT = 1;

    List<ResourceReport> reports = new List<ResourceReport>();
    //  每格：种类、所属报告、资源 id 与数量
    List<int> cellKinds = new List<int>();
    List<int> cellReports = new List<int>();
    List<string> cellResources = new List<string>();
    List<int> cellNums = new List<int>();

    public override int GetCount()
    {
        return cellKinds.Count;
    }

    public override int GetCellPrefabIndex(int index)
    {
        return cellKinds[index];
    }

    void AddCell(int kind, string resource, int num)
    {
        cellKinds.Add(kind);
        // Each cell points at the report added last, so a report must be added before its cells.
        cellReports.Add(reports.Count - 1);
        cellResources.Add(resource);
        cellNums.Add(num);
    }

    public override void Initialize()
    {
        reports.Clear();
        cellKinds.Clear();
        cellReports.Clear();
        cellResources.Clear();
        cellNums.Clear();
        //  新的在前
        List<ChatInfo.Chat> chats = AChatManager.ReportInfo.chatMsgs;
        // The loop walks the chats from the end, so the newest report's cells come first.
        for (int i = chats.Count - 1; i >= 0; i--)
        {
            if (chats[i].reportType != 8)
            {
                continue;
            }
            ResourceReport report = JsonMapper.ToObject<ResourceReport>(chats[i].msgText);
            reports.Add(report);
            AddCell(TITLE, null, 0);
            // Example: a report with two packages, one holding wood and food and one holding wood,
            // gives a title cell and three content cells; a resource found in two packages gets
            // one cell for each.
            foreach (Dictionary<string, int> package in report.packages.Values)
            {
                foreach (KeyValuePair<string, int> res in package)
                {
                    AddCell(CONTENT, res.Key, res.Value);
                }
            }
        }
        // The empty-text panel shows only when no report of type 8 was found.
        if (ViewResourceReportLogic.instance != null)
        {
            ViewResourceReportLogic.instance.textPanel.SetActive(reports.Count == 0);
        }
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ResourceReport report = reports[cellReports[cellindex]];
        if (cellKinds[cellindex] == TITLE)
        {
            ViewResReportCellTitleMapper title = item.GetComponent<ViewResReportCellTitleMapper>();
            title.positionVec = MapTool.Position2Coordinate(report.position);
            title.position.text = "X:" + title.positionVec.x + " Y:" + title.positionVec.y;
            // report.time is a server timestamp held as text; it is parsed to a long and converted
            // to client time before formatting.
            System.DateTime time = ZaldeVexTools.ServerTime2ClientTime(long.Parse(report.time));
            title.date.text = time.ToString("yyyy/MM/dd");
            title.time.text = time.ToString("HH:mm");
            title.level.text = "Lv." + report.level;
            Resourcefield field = ADataAtlasManager.GetDataWithTypeById<Resourcefield>(report.key);
            // A key that is missing from the Resourcefield table is shown as the raw key; resource
            // names below use the same fallback.
            title.text_name.text = field != null ? ZaldeVexTools.GetStringContentFormat(field.name, report.level) : report.key;
            return;
        }
        ViewResReportCellContentMapper content = item.GetComponent<ViewResReportCellContentMapper>();
        Resourcestype type = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(cellResources[cellindex]);
        content.resName.text = type != null ? ZaldeVexTools.GetStringContentFormat(type.name) : cellResources[cellindex];
        content.resNum.text = cellNums[cellindex].ToString();
        if (type != null)
        {
            ZaldeVexTools.SetImageSprite(content.icon, type.iconId);
        }
    }
}
