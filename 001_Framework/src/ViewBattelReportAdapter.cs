/*
 * Lists the battle report mails for the mail view's battle tab. Initialize keeps the chats of
 * report type 5 whose parsed report is a no-war report or is not against a monster, then shows or
 * hides the empty-tab hint through SetTextPanel. FillItemData resets each cell and fills in the
 * time, the read and lock tags, a victory, fail or draw title and the enemy name. It then sets the
 * batch toggle and buttons from the mail view's batch mode and the shared selection list.
 */
using System.Collections.Generic;
using Framework;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 邮件界面的战报页：玩家之间的战斗报告（reportType 5，打野怪的战报在怪物战报页）
/// </summary>
public class ViewBattelReportAdapter : ListViewAdapter
{
    public static ViewBattelReportAdapter instance;
    public static ScrollRect scrollRect;
    public List<ChatInfo.Chat> battleReports = new List<ChatInfo.Chat>();
    public static List<ChatInfo.Chat> SelectReportsDict = new List<ChatInfo.Chat>();

    public override int GetCount()
    {
        return battleReports.Count;
    }

    public override void Initialize()
    {
        instance = this;
        aListview = GetComponent<AListView>();
        // A freshly built list starts with select-all off.
        ViewMailLogic.isSelectAll = false;
        scrollRect = transform.parent.GetComponent<ScrollRect>();
        battleReports.Clear();
        foreach (ChatInfo.Chat chat in AChatManager.ReportInfo.chatMsgs)
        {
            if (chat.reportType != 5)
            {
                continue;
            }
            BattleReport report = JsonMapper.ToObject<BattleReport>(chat.msgText);
            if (report.isNoWar || !report.isMonster)
            {
                battleReports.Add(chat);
            }
        }
        SetTextPanel();
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewReportCellMapper mapper = item.GetComponent<ViewReportCellMapper>();
        // Cells are reused, so Restoration and SetPanelFalse clear whatever another mail type
        // turned on before only the fight panel is shown.
        mapper.Restoration();
        mapper.chatInfo = battleReports[cellindex];
        mapper.time.text = ZaldeVexTools.ServerTime2ClientTime(mapper.chatInfo.time).ToString("MM/dd \n HH:mm");
        mapper.unreadTag.SetActive(!mapper.chatInfo.isRead);
        mapper.lockTag.SetActive(mapper.chatInfo.isLock);
        mapper.SetPanelFalse();
        mapper.panelFightReportMail.SetActive(true);
        mapper.currentBtn = mapper.panelFightReportMail.GetComponentInChildren<Button>();
        ZaldeVexTools.SetImageSprite(mapper.iconBg, "mailIconBg_fight");
        ZaldeVexTools.SetImageSprite(mapper.icon, "mailIcon_fight");
        BattleReport report = JsonMapper.ToObject<BattleReport>(mapper.chatInfo.msgText);
        // getResult 1 gives victory, 2 gives fail, and any other value gives draw.
        string titleId = report.getResult == 1 ? "victory" : report.getResult == 2 ? "fail" : "draw";
        mapper.title.gameObject.SetActive(true);
        mapper.title.text = ZaldeVexTools.GetStringContentFormat(titleId);
        mapper.desc.text = string.Format(ZaldeVexTools.GetStringContentFormat("fightWith"), report.GetEnemy().n);

        // In batch mode the toggle shows and the cell's button and scroll are disabled, so a tap
        // selects the mail instead of opening the report.
        bool batch = ViewMailLogic.instance != null && ViewMailLogic.instance.isBatchMode;
        mapper.togglePanel.SetActive(batch);
        mapper.currentBtn.enabled = !batch;
        mapper.scroll.enabled = !batch;
        mapper.toggle.isOn = SelectReportsDict.Contains(mapper.chatInfo);
        VHScrollRect scroll = item.GetComponentInChildren<VHScrollRect>();
        if (scroll != null)
        {
            // Links the cell's inner scroll to the tab's ScrollRect, which Initialize found on the
            // list's parent.
            scroll.parentScroll = scrollRect;
        }
    }

    public static void SetTextPanel()
    {
        if (instance == null || ViewMailLogic.instance == null)
        {
            return;
        }
        ViewMailLogic.instance.textPanel.SetActive(instance.battleReports.Count == 0);
        if (instance.battleReports.Count == 0)
        {
            ViewMailLogic.instance.textPanelText.text = ZaldeVexTools.GetStringContentFormat("mail_nonews_hint3");
        }
    }
}
