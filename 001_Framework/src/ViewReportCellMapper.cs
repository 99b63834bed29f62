/*
 * Binds the UI pieces of one mail or report row and tracks its selection. When the cell wakes,
 * data-bind keys fill its text, image and panel fields, and the list adapters later write row data
 * into them for whichever row the cell shows. The row's buttons record the current message id and
 * this cell in AChatManager's static fields when clicked. The row's toggle adds or removes the
 * cell's chatInfo in one static selection list, chosen by which view is open. StartBegin must run
 * before Restoration, because Restoration uses the grid rect that StartBegin finds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using System;
using LitJson;


public class ViewReportCellMapper : ListViewCell
{
    public Text title;
    public Text desc;
    public MyImage icon;
    public MyImage iconBg;
    public Text time;
    public GameObject unreadTag;
    public GameObject lockTag;
    public GameObject panelAllianceInvitationMail;
    public GameObject panelInvestigationReportMail;
    public GameObject panelFightReportMail;
    public GameObject panelSystemReportMail;
    public GameObject imagePackage;
    public GameObject togglePanel;

    public Button currentBtn;
    public VHScrollRect scroll;
    public Toggle toggle;
    private RectTransform gridRect;

    /// <summary>
    /// Adapters replace this on every fill, and the click and toggle handlers read it only when
    /// they fire, so they always act on the row the recycled cell shows at that moment.
    /// </summary>
    public ChatInfo.Chat chatInfo = new ChatInfo.Chat();

    /// <summary>
    /// Hides all four type panels so a reused cell does not keep the panel from its previous row;
    /// the adapters then turn on the one panel that matches the row's report type.
    /// </summary>
    public void SetPanelFalse()
    {
        panelAllianceInvitationMail.SetActive(false);
        panelInvestigationReportMail.SetActive(false);
        panelFightReportMail.SetActive(false);
        panelSystemReportMail.SetActive(false);

    }

    public override void StartBegin()
    {
        // Searches the whole hierarchy below this cell for a child named "grid"; Restoration
        // relies on this cached rect.
        gridRect = ZaldeVexTools.FindDeepChild(transform, "grid").GetComponent<RectTransform>();
    }

    /// <summary>
    /// Puts the grid back at zero inset from the reading-start edge while keeping its current
    /// width: the right edge when the localizer reports right-to-left, otherwise the left edge.
    /// </summary>
    public void Restoration()
    {
        if (Singleton<ALocalizeManager>.Instance.IsRtl)
        {
            gridRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, gridRect.sizeDelta.x);
        }
        else
        {
            gridRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, gridRect.sizeDelta.x);
        }
    }

    protected override bool IsBindOnAwake { get { return true; } }
    protected override bool IsBindOverrited { get { return false; } }
    /// <summary>
    /// All six button keys share one listener, and any other key gets no listener here.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_info1":
            case "btn_info2":
            case "btn_info3":
            case "btn_info4":
            case "btn_info5":
            case "btn_delete":
                
                button.onClick.AddListener(() =>
                {
                    // The message id and cell are stored in shared static fields, so a later click
                    // on another row overwrites them.
                    AChatManager.currentReportId = chatInfo.msgId;
                    AChatManager.currentReportCellMapper = this;
                });
                break;
        }
    }
    /// <summary>
    /// Stores each bound object under its key's field; the four keys with empty cases are accepted
    /// without storing anything.
    /// </summary>
    public override void BindOnAwake(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "Panel_toggle":
                togglePanel = dataBind.gameObject;
                break;
            case "cell_toggle":
                toggle = dataBind.GetComponent<Toggle>();
                // Checking adds chatInfo to a selection list and unchecking removes it, with
                // Contains checks so the list never holds the same chat twice and removing a
                // missing one does nothing.
                toggle.onValueChanged.AddListener((bool isON) =>
                {
                    if (isON)
                    {
                        // An open monster list takes priority over the mail tabs; otherwise the
                        // system tab wins over the fight-report tab, and if neither is on, nothing
                        // changes.
                        if (ViewMonsterListAdapter.instance != null)
                        {
                            if (!ViewMonsterListAdapter.SelectReportsDict.Contains(chatInfo))
                            {
                                ViewMonsterListAdapter.SelectReportsDict.Add(chatInfo);
                            }
                        }
                        else
                        {
                            if (ViewMailLogic.instance != null)
                            {
                                if (ViewMailLogic.instance.systemToggle.isOn)
                                {
                                    if (!ViewSystemListAdapter.SelectReportsDict.Contains(chatInfo))
                                    {
                                        ViewSystemListAdapter.SelectReportsDict.Add(chatInfo);
                                    }
                                }
                                else if (ViewMailLogic.instance.fightReportToggle.isOn)
                                {
                                    if (!ViewBattelReportAdapter.SelectReportsDict.Contains(chatInfo))
                                    {
                                        ViewBattelReportAdapter.SelectReportsDict.Add(chatInfo);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Removal repeats the same priority at the time of unchecking, so if the
                        // open view changed after checking, the current view's list is the one it
                        // removes from.
                        if (ViewMonsterListAdapter.instance != null)
                        {
                            if (ViewMonsterListAdapter.SelectReportsDict.Contains(chatInfo))
                            {
                                ViewMonsterListAdapter.SelectReportsDict.Remove(chatInfo);
                            }
                        }
                        else
                        {
                            if (ViewMailLogic.instance != null)
                            {
                                if (ViewMailLogic.instance.systemToggle.isOn)
                                {
                                    if (ViewSystemListAdapter.SelectReportsDict.Contains(chatInfo))
                                    {
                                        ViewSystemListAdapter.SelectReportsDict.Remove(chatInfo);
                                    }
                                }
                                else if (ViewMailLogic.instance.fightReportToggle.isOn)
                                {
                                    if (ViewBattelReportAdapter.SelectReportsDict.Contains(chatInfo))
                                    {
                                        ViewBattelReportAdapter.SelectReportsDict.Remove(chatInfo);
                                    }
                                }
                            }
                        }

                    }
                });
                break;
            case "cell_scroll":
                scroll = dataBind.GetComponent<VHScrollRect>();
                break;
            case "image_package"://附件奖励
                imagePackage = dataBind.gameObject;
                break;
            case "image_collect":
                lockTag = dataBind.gameObject;
                break;
            case "mail_content":
                desc = dataBind.GetComponent<Text>();
                break;
            case "mail_time":
                time = dataBind.GetComponent<Text>();
                break;
            case "mail_Title":
                title = dataBind.GetComponent<Text>();
                break;
            case "mail_typeIcon":
                icon = dataBind.GetComponent<MyImage>();
                break;
            case "mail_typeIconbg":
                iconBg = dataBind.GetComponent<MyImage>();
                break;
            case "mail_UnreadTag":
                unreadTag = dataBind.gameObject;
                break;
            case "panel_AllianceInvitationMail":
                panelAllianceInvitationMail = dataBind.gameObject;
                break;
            case "Panel_deleteBtn":
                break;
            case "panel_EnemyMail":
                break;
            case "panel_FightReportMail":
                panelFightReportMail = dataBind.gameObject;
                break;
            case "Panel_info":
                break;
            case "panel_InvestigationReportMail":
                panelInvestigationReportMail = dataBind.gameObject;
                break;
            case "panel_MoveCityMail":
                break;
            case "panel_SystemMail":
                panelSystemReportMail = dataBind.gameObject;
                break;
            
        }

    }
}
