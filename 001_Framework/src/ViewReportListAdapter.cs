/*
 * Fills a list view with the messages of report type 4 taken from AChatManager.ReportInfo. For
 * each reused cell, it sets the time and unread tag, parses the message's JSON into a SpyReport,
 * and builds the icon, a success or failure title and a description naming the target. Initialize
 * must run first: it sets the static instance and parent scroll rect, clears the static cell map
 * and rebuilds the report list.
 */
using Framework;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ViewReportListAdapter : ListViewAdapter
{

    public List<ChatInfo.Chat> reports = new List<ChatInfo.Chat>();
    /// <summary>
    /// Maps each msgId to the cell last filled with it; because cells are reused, one cell can stay
    /// listed under several ids.
    /// </summary>
    public static Dictionary<long,ViewReportCellMapper> reportsDict = new Dictionary<long, ViewReportCellMapper>();
    /// <summary>
    /// Overwritten by every type-4 fill, so it holds the report parsed last.
    /// </summary>
    public SpyReport spyReport = new SpyReport();
    public static ViewReportListAdapter instance;
    public static TickScrollRect scrollRect;
    public override int GetCount()
    {        
        return reports.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewReportCellMapper mapper = item.GetComponent<ViewReportCellMapper>();
        mapper.chatInfo = reports[cellindex];
        mapper.time.text = ZaldeVexTools.ServerTime2ClientTime(mapper.chatInfo.time).ToString("yyyy/MM/dd HH:mm");
        mapper.unreadTag.SetActive(!mapper.chatInfo.isRead);
        switch (mapper.chatInfo.reportType)
        {
            case 4:
                if (mapper.chatInfo.isRead)
                {
                    mapper.unreadTag.SetActive(false);
                }
                mapper.panelInvestigationReportMail.SetActive(true);
                spyReport = JsonMapper.ToObject<SpyReport>(mapper.chatInfo.msgText);
                Iconlist list = ADataAtlasManager.GetDataWithTypeById<Iconlist>("mailIcon_detective");                
                string type = "";
                // A spyResult of 0 picks the failure title key and 1 picks the success key.
                if (spyReport.spyResult == 0)
                {
                    type = "InvReport_fail";
                }
                else if (spyReport.spyResult == 1)
                {
                    type = "InvReport_win";
                }
                mapper.icon.sprite = AResource.LoadSpriteFromPrefab(list.foldername, list.uID);
                mapper.title.gameObject.SetActive(true);
                mapper.title.text = RedAlertTools.GetStringContentSafe(type);
                mapper.imagePackage.SetActive(false);
                string who = "";
                // A uid of 0 is handled by reading info.name as a Monster table id and then
                // looking up that monster's name in the string table; otherwise the name is shown
                // as given.
                if (spyReport.aimRole.info.uid == 0)
                {
                    Stringcontent content = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(ADataAtlasManager.GetDataWithTypeById<Monster>(spyReport.aimRole.info.name).name);
                    who = content.content;
                }
                else
                {
                    who = spyReport.aimRole.info.name;
                }
                mapper.desc.text = string.Format(ADataAtlasManager.GetDataWithTypeById<Stringcontent>("youDetecteWho").content,who);
                break;
        }

        VHScrollRect scroll = item.GetComponentInChildren<VHScrollRect>();
        // Links the row's inner scroll to the list's scroll rect cached in Initialize.
        scroll.parentScroll = scrollRect;
        reportsDict[reports[cellindex].msgId] = mapper;
    }

    /// <summary>
    /// Keeps the data list and the list view in step; index must lie between 0 and the current
    /// count.
    /// </summary>
    public void InsertAtIndex(int index, ChatInfo.Chat chatInfo)
    {
        reports.Insert(index, chatInfo);
        listview.InsertAtIndex(index, chatInfo);
    }

    public override void Initialize()
    {
        instance = this;
        scrollRect = transform.parent.GetComponent<TickScrollRect>();
        // Clearing the static map drops cells left over from an earlier use of the list.
        reportsDict.Clear();
        reports.Clear();
        foreach (ChatInfo.Chat b in AChatManager.ReportInfo.chatMsgs)
        {
            if (b.reportType == 4) //侦察战报
            {
                reports.Add(b);
            }
        }
    }
}
