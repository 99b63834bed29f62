/*
 * Builds a list of report mails, either battles against monsters or scout reports, from the chat
 * manager's report messages, and fills each list cell from one of them. Initialize picks the
 * reports by the static ViewMailLogic.currentClickReport string and stores them in order in
 * reports. The list view then calls GetCount and FillItemData for each cell it shows; FillItemData
 * parses the JSON body and sets the title, text and icons, and matches the batch-mode toggles to
 * the shared selection list. The static instance and scrollRect, set by Initialize, let the static
 * SetTextPanel and each cell's nested horizontal scroll reach this adapter. InsertAtIndex adds one
 * message and lays the list out again, except in batch mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Framework;

public class ViewMonsterListAdapter : Framework.ListViewAdapter {

	/// <summary>
	/// The count is read from reports, so the list's size follows whatever Initialize and
	/// InsertAtIndex have put there.
	/// </summary>
	public override int GetCount()//listView获得列表个数 
	{
		return reports.Count;
	}
	/// <summary>
	/// Set in Initialize, so the adapter initialized last is the one used; SetTextPanel does
	/// nothing while this is null.
	/// </summary>
	public static ViewMonsterListAdapter instance;
	/// <summary>
	/// The ScrollRect on this object's parent, which each cell's VHScrollRect gets as its
	/// parentScroll in FillItemData.
	/// </summary>
	public static ScrollRect scrollRect;
	public override void FillItemData(GameObject item, int cellindex)
	{
        ViewReportCellMapper cellMapper = item.GetComponent<ViewReportCellMapper>();
        // Cells are reused between rows, so Restoration here and SetPanelFalse below clear the
        // previous row's state before anything is filled in.
        cellMapper.Restoration();
        cellMapper.chatInfo = reports[cellindex];
        // The server time is converted to client time and shown as year/month/day hour:minute.
        cellMapper.time.text = ZaldeVexTools.ServerTime2ClientTime(cellMapper.chatInfo.time).ToString("yyyy/MM/dd HH:mm");
        // The default icon; a scout report replaces it with the detective icon.
        ZaldeVexTools.SetImageSprite(cellMapper.icon, "mailIcon_Jungling");
        cellMapper.unreadTag.SetActive( !cellMapper.chatInfo.isRead);
        cellMapper.lockTag.SetActive(cellMapper.chatInfo.isLock);
        cellMapper.SetPanelFalse();
       switch (cellMapper.chatInfo.reportType)
        {
            case 4:
                {
                    cellMapper.panelInvestigationReportMail.SetActive(true);
                    cellMapper.currentBtn = cellMapper.panelInvestigationReportMail.GetComponentInChildren<Button>();
                    ZaldeVexTools.SetImageSprite(cellMapper.iconBg, "mailIconBg_fight");
                    var spyReport = JsonMapper.ToObject<SpyReport>(cellMapper.chatInfo.msgText);
                    var titleString = "";
                    var nameKey = spyReport.aimRole.info.name;
                    // For spyType 2, a target with uid 0 gets "_name" appended so the key matches
                    // a localized string entry, e.g. name "abc" becomes key "abc_name".
                    if (spyReport.spyType == 2)
                    {
                        if (spyReport.aimRole.info.uid == 0)
                        {
                            nameKey = nameKey + "_name"; //野人存在多语言
                        }
                    }
                    else if (spyReport.spyType == 3)//野人
                    {
                        // For spyType 3 the name is an Npccity id, and it is replaced by that
                        // city's cityname, which is then looked up as a string key below.
                        var sceneObject = ADataAtlasManager.GetDataWithTypeById<Npccity>(nameKey);
                        ADebug.Assert(sceneObject != null, "");
                        nameKey = sceneObject.cityname;
                    }
                    // When no Stringcontent entry matches, the raw key stays as the name that is
                    // shown.
                    var strCon = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(nameKey);
                    if (strCon != null)
                    {
                        nameKey = strCon.content;
                    }

                    // Spy types 0, 1, 2, 3 and 10 are titled by spyResult (0 fail, 1 win) and read
                    // as "you scouted X"; a spyResult other than 0 or 1 leaves titleString empty.
                    // Any other spy type is shown as a scout done on this player by X.
                    if (spyReport.spyType == 0 || spyReport.spyType == 1 || spyReport.spyType == 2 || spyReport.spyType == 3 || spyReport.spyType == 10)
                    {
                        if (spyReport.spyResult == 0)
                        {
                            titleString = "InvReport_fail";
                        }
                        else if (spyReport.spyResult == 1)
                        {
                            titleString = "InvReport_win";
                        }
                        cellMapper.desc.text = string.Format(ZaldeVexTools.GetStringContentFormat("youDetecteWho"), nameKey);
                    }
                    else
                    {
                        titleString = "InvReportFromOther";
                        cellMapper.desc.text = string.Format(ZaldeVexTools.GetStringContentFormat("InvBy"), nameKey);
                    }
                    ZaldeVexTools.SetImageSprite(cellMapper.icon, "mailIcon_detective");
                    cellMapper.title.gameObject.SetActive(true);
                    cellMapper.title.text = ZaldeVexTools.GetStringContentFormat(titleString);
                    cellMapper.imagePackage.SetActive(false);
                    break;
                }
            case 5:
                {
                    cellMapper.panelFightReportMail.SetActive(true);
                    cellMapper.currentBtn = cellMapper.panelFightReportMail.GetComponentInChildren<Button>();
                    ZaldeVexTools.SetImageSprite(cellMapper.iconBg, "mailIconBg_fight");
                    var report = JsonMapper.ToObject<BattleReport>(cellMapper.chatInfo.msgText);
                    var enemyStr = "";
                    // A monster's name n is looked up in the Monster table and localized; if that
                    // lookup finds nothing, or the enemy is not a monster, the raw n is shown.
                    if (report.isMonster)
                    {
                        var mons = ADataAtlasManager.GetDataWithTypeById<Monster>(report.GetEnemy().n);
                        if (mons != null)
                        {
                            enemyStr = ZaldeVexTools.GetStringContentFormat(mons.name);
                        }
                        else
                        {
                            enemyStr = report.GetEnemy().n;
                        }
                    }
                    else
                    {
                        enemyStr = report.GetEnemy().n;
                    }
                    // Result 2 shows "fail" in a blue-grey colour, result 1 shows "victory" and
                    // result 3 shows "draw", both in the same orange-red; other values do not set
                    // the title here.
                    switch (report.getResult)
                    {
                        case 2:
                            {
                                cellMapper.title.gameObject.SetActive(true);
                                cellMapper.title.text = L2RUtils.MergeColorLabel("3D5C82FF", ZaldeVexTools.GetStringContentFormat("fail"));
                                break;
                            }
                        case 1:
                            {
                                cellMapper.title.gameObject.SetActive(true);
                                cellMapper.title.text = L2RUtils.MergeColorLabel("D24000FF", ZaldeVexTools.GetStringContentFormat("victory"));
                                break;
                            }
                        case 3:
                            {
                                cellMapper.title.gameObject.SetActive(true);
                                cellMapper.title.text = L2RUtils.MergeColorLabel("D24000FF", ZaldeVexTools.GetStringContentFormat("draw"));
                                break;
                            }
                    }
                    cellMapper.desc.text = string.Format(ADataAtlasManager.GetDataWithTypeById<Stringcontent>("fightWith").content, enemyStr);
                    break;
                }
            default:
                {
                    break;
                }
        }
        #region 批量处理
        // In batch mode the toggle is shown and the cell's button and scroll are turned off, so a
        // tap selects the row instead of opening or swiping it. currentBtn is set only in the type
        // 4 and type 5 branches.
        if (ViewMailListViewLogic.instance.isBatchMode)
        {
            cellMapper.togglePanel.SetActive(true);
            cellMapper.currentBtn.enabled = false;
            cellMapper.scroll.enabled = false;
        }
        else
        {
            cellMapper.togglePanel.SetActive(false);
            cellMapper.currentBtn.enabled = true;
            cellMapper.scroll.enabled = true;
        }
        // The toggle is set from the shared selection list every time, so a reused cell never
        // keeps the previous row's check mark.
        if (SelectReportsDict.Contains(cellMapper.chatInfo))
        {
            cellMapper.toggle.isOn = true;
        }
        else
        {
            cellMapper.toggle.isOn = false;
        }

        #endregion
        VHScrollRect itemScroll = item.GetComponentInChildren<VHScrollRect>();
        // The nested horizontal scroll is linked to the outer list's ScrollRect and limited to
        // horizontal movement.
        itemScroll.parentScroll = scrollRect;
        itemScroll.isVertical = false;
        // The message id is mapped to its chat only when its cell is filled, and a later fill with
        // the same msgId overwrites the earlier one.
        reportsDict[reports[cellindex].msgId] = reports[cellindex];
    }

    /// <summary>
    /// 将消息插入到当前列表
    /// </summary>
    public void InsertAtIndex(int index, ChatInfo.Chat chatInfo)
    {
        if (!ViewMailListViewLogic.instance.isBatchMode)//批量操作过程当中不允许插入，可能破坏UI状态
        {
            // The index must be between 0 and reports.Count, or List.Insert throws.
            reports.Insert(index, chatInfo);
            // Cell positions are worked out again so that the new row and every row after it move
            // down.
            aListview.CalculateSizeAndCellPos(false);
            // Called so the empty-list hint is hidden once the list has an entry.
            SetTextPanel();
        }
    }

    //--------------------------------------------------------------------
	public List<ChatInfo.Chat> reports = new List<ChatInfo.Chat>();
	public SpyReport spyReport = new SpyReport();
	/// <summary>
	/// Static and cleared in Initialize; holds msgId-to-chat entries for the cells that
	/// FillItemData has filled.
	/// </summary>
	public static Dictionary<long, ChatInfo.Chat> reportsDict = new Dictionary<long, ChatInfo.Chat>();
	/// <summary>
	/// The reports chosen in batch mode; it is static, so the selection is shared by every instance
	/// of this adapter.
	/// </summary>
	public static List<ChatInfo.Chat> SelectReportsDict = new List<ChatInfo.Chat>();
	public override void Initialize()
	{
        instance = this;
        aListview = GetComponent<AListView>();
        scrollRect = transform.parent.GetComponent<ScrollRect>();
        // Both collections are cleared before filling, so running Initialize again rebuilds the
        // list instead of adding to it.
        reportsDict.Clear();
        reports.Clear();

        foreach (var chatInfo in AChatManager.ReportInfo.chatMsgs)
        {
            // "MOSTER" keeps battle reports (type 5) that are against a monster and not flagged
            // isNoWar; "SCOUT" keeps type 4 reports. Any other value leaves reports empty.
            if (ViewMailLogic.currentClickReport == "MOSTER")
            {
                if (chatInfo.reportType == 5)//战报类型
                {
                    //战斗报告相关
                    BattleReport battleReport = JsonMapper.ToObject<BattleReport>(chatInfo.msgText);
                    if (!battleReport.isNoWar && battleReport.isMonster)
                    {
                        reports.Add(chatInfo);
                    }
                }
            }
            else if (ViewMailLogic.currentClickReport == "SCOUT")
            {
                if (chatInfo.reportType == 4)
                {
                    reports.Add(chatInfo);
                }
            }
        }
        // Run after filtering so that an empty result shows the hint for the current report kind.
        SetTextPanel();
    }

    public static void SetTextPanel()
    {
        if (instance != null)
        {
            // An empty list shows the hint panel, with hint 4 for the monster list and hint 5 for
            // every other kind; a non-empty list hides the panel.
            if (instance.reports.Count == 0)
            {
                ViewMailListViewLogic.instance.textPanel.SetActive(true);
                if (ViewMailLogic.currentClickReport == "MOSTER")
                {
                    ViewMailListViewLogic.instance.textPanelText.text = ZaldeVexTools.GetStringContentFormat("mail_nonews_hint4");
                }
                else
                {
                    ViewMailListViewLogic.instance.textPanelText.text = ZaldeVexTools.GetStringContentFormat("mail_nonews_hint5");
                }
            }
            else
            {
                ViewMailListViewLogic.instance.textPanel.SetActive(false);
            }
        }
    }
}
