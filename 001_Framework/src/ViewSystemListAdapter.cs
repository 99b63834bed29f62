/*
 * Fills the mail list view with report types 3, 2, 7 and 10 taken from AChatManager.ReportInfo.
 * Each fill resets a reused ViewReportCellMapper's layout and panels, then shows and fills the
 * panel for the row's type. After that it applies batch-mode state and restores the row's toggle
 * from the static SelectReportsDict. SetTextPanel shows an empty-mailbox hint when the list has no
 * entries. Initialize sets the static instance, scroll rect and lists, and should run before any
 * fill or insert.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ViewSystemListAdapter : ListViewAdapter
{
    public static ViewSystemListAdapter instance;
    public List<ChatInfo.Chat> SystemReports = new List<ChatInfo.Chat>();
    public static Dictionary<long, ChatInfo.Chat> reportsDict = new Dictionary<long, ChatInfo.Chat>();
    public static ScrollRect scrollRect;
    /// <summary>
    /// Holds the chats checked in batch mode; ViewReportCellMapper's toggle handler adds and
    /// removes entries here while the system tab is on, and Initialize does not clear it.
    /// </summary>
    public static List<ChatInfo.Chat> SelectReportsDict = new List<ChatInfo.Chat>();

    public override int GetCellPrefabIndex(int index)
    {
        // Every row uses the first cell prefab.
        return 0;
    }

    public override int GetCount()
    {
        return SystemReports.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewReportCellMapper mapper = item.GetComponent<ViewReportCellMapper>();
        // Restoration and SetPanelFalse run before the switch, so no layout or panel from the
        // cell's previous row shows through.
        mapper.Restoration();
        mapper.chatInfo = SystemReports[cellindex];
        mapper.time.text = ZaldeVexTools.ServerTime2ClientTime(mapper.chatInfo.time).ToString("MM/dd \n HH:mm");
        mapper.unreadTag.SetActive(!mapper.chatInfo.isRead);
        mapper.lockTag.SetActive(mapper.chatInfo.isLock);
        mapper.SetPanelFalse();
        switch (mapper.chatInfo.reportType)
        {
            // msgText is parsed as a JSON object whose unionName, wrapped in square brackets, is
            // put into the localized invitation text, and whose unionIcon picks the flag icon.
            case 3: //个人联盟邀请
                ZaldeVexTools.SetImageSprite(mapper.iconBg, "mailIconBg_flag");
                mapper.panelAllianceInvitationMail.SetActive(true);
                mapper.currentBtn = mapper.panelAllianceInvitationMail.GetComponentInChildren<Button>();
                var unionInvitationInfo = SimpleMyJson.Parse(mapper.chatInfo.msgText) as SimpleMyJson.JsonNodeObject;
                mapper.title.gameObject.SetActive(true);
                mapper.title.text = RedAlertTools.GetStringContentSafe("Alliance_from");
                mapper.imagePackage.SetActive(false);//联盟邀请邮件
                mapper.desc.text = ZaldeVexTools.GetNormalString(mapper.desc, string.Format(ADataAtlasManager.GetDataWithTypeById<Stringcontent>("Alliance_invitation_content").content, "[" + unionInvitationInfo.asDict()["unionName"].AsString() + "]"),600);
                mapper.time.text = ZaldeVexTools.ServerTime2ClientTime(mapper.chatInfo.time).ToString("MM/dd \n HH:mm");
                Iconlist iconDist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(unionInvitationInfo.asDict()["unionIcon"].AsString());
                ZaldeVexTools.SetImageSprite(mapper.icon, iconDist);
                break;

            // The normal title is hidden and the alliance title bind is shown instead.
            case 2://联盟公告
                ZaldeVexTools.SetImageSprite(mapper.iconBg, "mailIconBg_flag");
                mapper.panelSystemReportMail.SetActive(true);
                mapper.currentBtn = mapper.panelSystemReportMail.GetComponentInChildren<Button>();
                mapper.title.gameObject.SetActive(false);
                mapper.GetDataBind("panel_title_alliance").gameObject.SetActive(true);
                mapper.imagePackage.SetActive(false);//联盟公告邮件
                UnionNotice unionNotice = JsonMapper.ToObject<UnionNotice>(mapper.chatInfo.msgText);
                // A notice type of 0 treats title as a string-table key; any other type shows
                // title as literal text.
                mapper.desc.text = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("title_writemail").content + ":" + (unionNotice.type == 0 ? ADataAtlasManager.GetDataWithTypeById<Stringcontent>(unionNotice.title).content : unionNotice.title);
                mapper.time.text = ZaldeVexTools.ServerTime2ClientTime(mapper.chatInfo.time).ToString("MM/dd \n HH:mm");
                // When the notice belongs to the player's own alliance, the alliance's current
                // flag is used instead of the icon name stored in the notice.
                if (ANetModulesDataAtlas.userInfo.unionId == unionNotice.unionId)
                {
                    iconDist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(UnionInfo.UserUnion.flagIcon);
                }
                else
                {
                    iconDist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(unionNotice.iconName);
                }
                ZaldeVexTools.SetImageSprite(mapper.icon, iconDist);
                break;
            case 7:
                ZaldeVexTools.SetImageSprite(mapper.iconBg, "mailIconBg_flag");
                mapper.panelSystemReportMail.SetActive(true);
                mapper.currentBtn = mapper.panelSystemReportMail.GetComponentInChildren<Button>();
                mapper.GetDataBind("panel_title_alliance").gameObject.SetActive(false);
                mapper.imagePackage.SetActive(false);//系统消息
                mapper.title.gameObject.SetActive(true);
                // The title is looked up from chatInfo.title with its leading whitespace removed,
                // and the description is left blank.
                mapper.title.text = ZaldeVexTools.GetStringContentFormat(mapper.chatInfo.title).TrimStart();
                mapper.desc.text = string.Empty;
                mapper.time.text = ZaldeVexTools.ServerTime2ClientTime(mapper.chatInfo.time).ToString("MM/dd \n HH:mm");
                ZaldeVexTools.SetImageSprite(mapper.icon, "mailIcon_system");
                break;
            // Type 10 rows are listed but no panel is filled, so all four type panels stay hidden
            // after SetPanelFalse.
            case 10:
                break;
        }

        // Batch mode shows the selection toggle and disables the row's button and inner scroll;
        // normal mode does the reverse.
        if (ViewMailLogic.instance.isBatchMode)
        {
            mapper.togglePanel.SetActive(true);
            mapper.currentBtn.enabled = false;
            mapper.scroll.enabled = false;
        }
        else
        {
            mapper.togglePanel.SetActive(false);
            mapper.currentBtn.enabled = true;
            mapper.scroll.enabled = true;
        }
        // Setting isOn fires the toggle's change handler only when the value actually changes;
        // that handler's Contains checks keep it from adding a second copy of an already-selected
        // chat.
        if (SelectReportsDict.Contains(mapper.chatInfo))
        {
            mapper.toggle.isOn = true;
        }
        else
        {
            mapper.toggle.isOn = false;
        }
        VHScrollRect scroll = item.GetComponentInChildren<VHScrollRect>();
        if (scroll != null)
        {
            scroll.parentScroll = scrollRect; 
        }
        // Stores the chat itself by msgId, unlike the report adapter, which stores the cell.
        reportsDict[SystemReports[cellindex].msgId] = SystemReports[cellindex];
    }

    /// <summary>
    /// In batch mode the new message is not added to the list at all; otherwise it is inserted,
    /// cell sizes and positions are recomputed, and the empty hint is refreshed.
    /// </summary>
    public void InsertAtIndex(int index, ChatInfo.Chat chatInfo)
    {
        if (!ViewMailLogic.instance.isBatchMode)
        {
            SystemReports.Insert(index, chatInfo);
            aListview.CalculateSizeAndCellPos(false);
            SetTextPanel();
        }
    }

    public override void Initialize()
    {
        instance = this;
        aListview = GetComponent<AListView>();
        // Opening the list resets the select-all flag, while any entries already in
        // SelectReportsDict are kept.
        ViewMailLogic.isSelectAll = false;
        scrollRect = transform.parent.GetComponent<ScrollRect>();
        reportsDict.Clear();
        SystemReports.Clear();
        foreach (ChatInfo.Chat b in AChatManager.ReportInfo.chatMsgs)
        {
            if (b.reportType == 3 || b.reportType == 2 || b.reportType == 7 || b.reportType == 10) //邮件信息
            {               
                SystemReports.Add(b);
            }
        }
        SetTextPanel();
    }

    public static void SetTextPanel()
    {
        // Does nothing unless the list exists and its parent is active; an empty list shows the
        // no-mail hint, and any other count hides it.
        if (instance != null && instance.transform.parent.gameObject.activeSelf)
        {
            if (instance.SystemReports.Count == 0)
            {
                ViewMailLogic.instance.textPanel.SetActive(true);
                ViewMailLogic.instance.textPanelText.text = ZaldeVexTools.GetStringContentFormat("mail_nonews_hint2");
            }
            else
            {
                ViewMailLogic.instance.textPanel.SetActive(false);
            }
        }
    }
}
