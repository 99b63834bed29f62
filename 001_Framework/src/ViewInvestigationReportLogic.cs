/*
 * Shows a march-map scouting report: the view parses a SpyReport from JSON, binds its date, time
 * and text widgets, then either gives the report list an adapter chosen by spy type or writes a
 * single title and description itself. When ViewMonsterListAdapter is live, the report comes from
 * the reportsDict entry selected in AChatManager. Otherwise it comes from the report string
 * clicked in chat, and the lock, share and delete buttons are disabled. The static instance
 * exposes the parsed report, and the two ListViewCell classes below read it through Instance to
 * fill resource rows and section titles from split source arrays.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
//行军地图侦查报告界面
public class ViewInvestigationReportLogic : UIViewDataBind 
{
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn; list cells and adapters read the current
    /// report through it, so they work only while a report view is spawned.
    /// </summary>
    static ViewInvestigationReportLogic instance;
    public UINode uiNode;

    /// <summary>
    /// Replaced wholesale in StartBegin; the initializer only keeps the field non-null before that.
    /// </summary>
    public SpyReport spyReport = new SpyReport();
    /// <summary>
    /// Formatted as "yyyy/MM/dd HH:mm" in StartBegin, then split on the space in Bind, so text_date
    /// gets the "yyyy/MM/dd" part and text_time gets the "HH:mm" part.
    /// </summary>
    string dateTime;
    ViewInvestigationReportLogic()
    {
        
    }

    public static ViewInvestigationReportLogic Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Holds the widgets cached by Bind; StartEnd and FillScouted dereference them, so a key
    /// missing from the prefab leaves a null that throws NullReferenceException there.
    /// </summary>
    public class UINode
    {
        /// <summary>
        /// 报告内容用的列表
        /// </summary>
        public ListViewDiff listviewInstance;
        /// <summary>
        /// 报告日期
        /// </summary>
        public Text date;
        /// <summary>
        /// 报告时间
        /// </summary>
        public Text time;
        /// <summary>
        /// 侦查者头像
        /// </summary>
        public MyImage scoutMan;
        /// <summary>
        /// 描述侦查的谁
        /// </summary>
        public Text scoutedTitle;
        /// <summary>
        /// 描述侦查内容
        /// </summary>
        public Text scoutedContent;
    }

    /// <summary>
    /// Registers the singleton and allocates a fresh uiNode before handing over to the base class.
    /// </summary>
    public override void Awake()
    {
        instance = this;
        uiNode = new UINode();
        base.Awake();
    }

    /// <summary>
    /// Picks the report source. A live ViewMonsterListAdapter means the entry under
    /// AChatManager.currentReportId is parsed; otherwise the chat-clicked report string is parsed
    /// and the report actions are switched off.
    /// </summary>
    public override void  StartBegin()
    {
        if (ViewMonsterListAdapter.instance != null)
        {
            // msgText holds the report JSON, which LitJson maps into SpyReport.
            spyReport = LitJson.JsonMapper.ToObject<SpyReport>(ViewMonsterListAdapter.reportsDict[AChatManager.currentReportId].msgText);
        }
        else
        {
            spyReport = LitJson.JsonMapper.ToObject<SpyReport>(ViewMailLogic.currentClickReportInChat);
            // In the chat path the lock, share and delete buttons are disabled, matching
            // SetLockSprite and StartEnd, which touch reportsDict only in the report-list path.
            GetDataBind("btn_locking").GetComponent<Button>().enabled = false;
            GetDataBind("btn_share").GetComponent<Button>().enabled = false;
            GetDataBind("btn_delete").GetComponent<Button>().enabled = false;
        }

        // spyReport.time is a server timestamp string; long.Parse throws on a non-numeric value,
        // and the result is converted to client time before formatting.
        dateTime = ZaldeVexTools.ServerTime2ClientTime(long.Parse(spyReport.time)).ToString("yyyy/MM/dd HH:mm");
    }

    /// <summary>
    /// Called per data-bind key; caches each widget in uiNode and writes the date and time text at
    /// once. It needs dateTime from StartBegin, otherwise Split throws on null. Keys not listed are
    /// ignored.
    /// </summary>
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "text_date":
                uiNode.date = dataBind.GetComponent<Text>();
                uiNode.date.text = dateTime.Split(' ')[0];
                break;
            case "text_time":
                uiNode.time = dataBind.GetComponent<Text>();
                uiNode.time.text = dateTime.Split(' ')[1];
                break;
            case "report_pic":
                // Only cached; nothing in this class sets its image.
                uiNode.scoutMan = dataBind.GetComponent<MyImage>();
                
                break;
            case "report_list":
                // GetComponentInChildren checks the bound object itself and then its descendants;
                // StartEnd adds the adapter component to the found list's GameObject.
                uiNode.listviewInstance = dataBind.GetComponentInChildren<ListViewDiff>();
                
                break;
            case "name_city":
                uiNode.scoutedTitle = dataBind.GetComponent<Text>();
                break;
            case "text_info_city":
                uiNode.scoutedContent = dataBind.GetComponent<Text>();
                break;
            default:
                break;
        }
        yield break;
    }

    /// <summary>
    /// Chooses how the body is drawn from spyType. Type 0 (city), 1 and 10 (fortress), 2 (resource
    /// point) and 3 (NPC city) each get an adapter component added to the list object. Any other
    /// type skips the list and fills the single title/content pair through FillScouted. Then, only
    /// in the report-list path, it clears the unread marker, marks the report read and syncs the
    /// lock icons.
    /// </summary>
    public override void StartEnd()
    {

        if (spyReport.spyType == 0)
        {
            uiNode.listviewInstance.Adapter =
           uiNode.listviewInstance.gameObject.AddComponent<ViewInvestigationCityReportAdapter>();
        }
        else if (spyReport.spyType == 2)
        {
            uiNode.listviewInstance.Adapter =
           uiNode.listviewInstance.gameObject.AddComponent<ViewInvestigationResourcePointReportAdapter>();
        }
        else if (spyReport.spyType == 1)
        {
            uiNode.listviewInstance.Adapter =
           uiNode.listviewInstance.gameObject.AddComponent<ViewInvestigationFortressReportAdapter>();
        }
        else if (spyReport.spyType == 3)
        {
            uiNode.listviewInstance.Adapter =
           uiNode.listviewInstance.gameObject.AddComponent<ViewInvestigationNPCCityReportAdapter>();
        }
        else if (spyReport.spyType == 10)
        {
            uiNode.listviewInstance.Adapter =
           uiNode.listviewInstance.gameObject.AddComponent<ViewInvestigationFortressReportAdapter>();
        }
        else
        {
            FillScouted();
        }

        if (ViewMonsterListAdapter.instance != null)
        {
            
            // The cell mapper is optional; the read flag below is updated either way.
            if (AChatManager.currentReportCellMapper != null)
            {
                AChatManager.currentReportCellMapper.unreadTag.SetActive(false);
            }
            ChatInfo.Chat chat = ViewMonsterListAdapter.reportsDict[AChatManager.currentReportId];
            // The isRead guard makes the HUD unread count refresh only on the first open of a
            // report; reopening a read report changes nothing here.
            if (!chat.isRead)
            {
                chat.isRead = true;
                ViewHUDLogic.RefreshMailUnreadNum(true);
            }

            
        }
        // Called in both paths, but SetLockSprite acts only when ViewMonsterListAdapter is live.
        SetLockSprite();
      
    }
    /// <summary>
    /// Reached only for spy types that StartEnd gives no adapter, i.e. not 0, 1, 2, 3 or 10. Picks
    /// a title tag and a content tag from spyType, looks both up in the Stringcontent table and
    /// fills scoutedTitle and scoutedContent. e.g. spyType 4 with spyResult 1 gives
    /// "InvReport_city" and "inv_info_city_fail"; spyType 9 falls through to the
    /// alliance-affiliation tags.
    /// </summary>
    void FillScouted()
    {
        // These starting values are overwritten by every branch below.
        string scoutedTitleTag = "InvReport_city";
        string scoutedContentTag = "inv_info_city";

        if (spyReport.spyType == 4)
        {
            scoutedTitleTag = "InvReport_city";
            if (spyReport.spyResult == 1)
            {
                scoutedContentTag = "inv_info_city_fail";
            }
            else
            {
                scoutedContentTag = "inv_info_city";
            }
        }
        else if (spyReport.spyType == 5)
        {
            scoutedTitleTag = "InvReport_Garrison";
            scoutedContentTag = "inv_info_Garrison";
        }
        else if (spyReport.spyType == 6)
        {
            scoutedTitleTag = "InvReport_resPoint";
            scoutedContentTag = "inv_info_resPoint";
        }
        else if (spyReport.spyType == 11)
        {
            scoutedTitleTag = "InvReport_GarrisonLocation";
            scoutedContentTag = "inv_info_GarrisonLocation";
        }
        else if (spyReport.spyType == 14)
        {
            scoutedTitleTag = "InvReport_barracks";
            scoutedContentTag = "inv_info_barracks";
        }
        else
        {
            scoutedTitleTag = "InvReport_AllianceAffiliationCity";
            scoutedContentTag = "inv_info_AllianceAffiliationCity";
        }



        // Types below 7 (4, 5 and 6 can reach here) plus 11 and 14 take a plain title and a
        // content template with one {0} for the role name. All remaining types use the NPC branch,
        // whose templates also receive the NPC name.
        if (spyReport.spyType < 7 || spyReport.spyType == 11 || spyReport.spyType == 14)
        {
            // 玩家城市，州府，资源点，关卡， 行营坐标, 军营
            string defaultStr = "default";
            Stringcontent scoutedTitleStringContent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(scoutedTitleTag);
            // The assert only reports a missing table row; execution continues and the text falls
            // back to "default".
            ADebug.Assert(scoutedTitleStringContent != null, "策划未填表");
			uiNode.scoutedTitle.text = scoutedTitleStringContent != null ? scoutedTitleStringContent.content : defaultStr;

            Stringcontent scoutedContentStringContent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(scoutedContentTag);
            ADebug.Assert(scoutedContentStringContent != null, "策划未填表");
            string roleName = "";
            // With a non-zero unionId the name is prefixed as "[shortName] unionName "; unionId 0
            // skips the prefix.
            if (spyReport.aimRole.info.unionId != 0)
                roleName += "[" + spyReport.aimRole.info.unionShortName + "] " + spyReport.aimRole.info.unionName + " " ;
            
            // Only the player name goes through MergeColorLabel; the alliance prefix is appended
            // as plain text.
            roleName += L2RUtils.MergeColorLabel("2a006aff",spyReport.aimRole.info.name);

            // Activated before writing, so the text shows even if its GameObject was inactive.
            uiNode.scoutedContent.transform.gameObject.SetActive(true);
            uiNode.scoutedContent.text = scoutedContentStringContent != null ? string.Format(scoutedContentStringContent.content, roleName) : defaultStr;
        }
        else
        {
            // NPC城市 
			string defaultStr = "default";
            string npcName = string.Empty;
			Npccity fortresscity = ADataAtlasManager.GetDataWithTypeById<Npccity>(npcName);
            npcName = fortresscity != null ? RedAlertTools.GetStringContentSafe(fortresscity.cityname) : npcName;
            Stringcontent scoutedTitleStringContent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(scoutedTitleTag);
            ADebug.Assert(scoutedTitleStringContent != null, "策划未填表");
            // Unlike the player branch, the title here is a template and receives npcName as {0}.
            uiNode.scoutedTitle.text = scoutedTitleStringContent != null ? string.Format(scoutedTitleStringContent.content, npcName) : defaultStr;

            Stringcontent scoutedContentStringContent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(scoutedContentTag);
            ADebug.Assert(scoutedContentStringContent != null, "策划未填表");

            string roleName = "";
            if (spyReport.aimRole.info.unionId != 0)
                roleName += "[" + spyReport.aimRole.info.unionName + "]";


            roleName += spyReport.aimRole.info.name;
            

            uiNode.scoutedContent.transform.gameObject.SetActive(true);
            // The content template receives roleName as {0} and npcName as {1}. Here the alliance
            // prefix is "[unionName]" with no short name and no trailing space, and the player
            // name is not colour-wrapped.
            uiNode.scoutedContent.text = scoutedContentStringContent != null ? string.Format(scoutedContentStringContent.content, roleName, npcName) : defaultStr;

        }   
    }

    /// <summary>
    /// 刷新是否有锁的图标，联盟邮件不需要显示
    /// </summary>
    public void SetLockSprite()
    {
        // Only the report-list path has a reportsDict entry to read; in the chat path both lock
        // panels stay as they are.
        if (ViewMonsterListAdapter.instance != null)
        {
            ChatInfo.Chat chat = ViewMonsterListAdapter.reportsDict[AChatManager.currentReportId];
            // Exactly one of the two panels ends up active, chosen by chat.isLock.
            instance.GetDataBind("panel_locking").gameObject.SetActive(chat.isLock);
            instance.GetDataBind("panel_unlock").gameObject.SetActive(!chat.isLock);
            if (AChatManager.currentReportCellMapper != null)
            {
                // Mirrors the lock state onto the list cell, so the list and this view show the
                // same state.
                AChatManager.currentReportCellMapper.lockTag.SetActive(chat.isLock);
            }
        }
        
        
    }

    /// <summary>
    /// Pooled views re-register on spawn, because OnDeSpawn clears the static reference.
    /// </summary>
    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    /// <summary>
    /// Instance stays valid while base.OnDeSpawn runs and is cleared only after it.
    /// </summary>
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}

/// <summary>
/// List cell for the resource block. It fills the owned and not-collected amounts of food, oil,
/// metal and alloy from the row's token array, but only when the target's people.type is 0.
/// </summary>
public class ViewInvestigationReportResourceMapper : ListViewCell
{
    /// <summary>
    /// 粮食数量
    /// </summary>
    [UIBind("own_num_1")]
    public Text foodCount;
    /// <summary>
    /// 燃油数量
    /// </summary>
    [UIBind("own_num_2")]
    public Text oilCount;
    /// <summary>
    /// 钢铁数量
    /// </summary>
    [UIBind("own_num_3")]
    public Text metalCount;
    /// <summary>
    /// 合金数量
    /// </summary>
    [UIBind("own_num_4")]
    public Text alloyCount;


    /// <summary>
    /// 红星粮食特殊矿
    /// </summary>
    [UIBind("notCharge_num_1")]
    public Text notCollectedFoodCount;
    /// <summary>
    /// 红星燃油特殊矿
    /// </summary>
    [UIBind("notCharge_num_2")]
    public Text notCollectedOilCount;
    /// <summary>
    /// 红星钢铁特殊矿
    /// </summary>
    [UIBind("notCharge_num_3")]
    public Text notCollectedMetalCount;
    /// <summary>
    /// 红星合金特殊矿
    /// </summary>
    [UIBind("notCharge_num_4")]
    public Text notCollectedAlloyCount;

    /// <summary>
    /// Cached from the view in StartBegin; FillDataFromSouce dereferences it, so StartBegin must
    /// run first.
    /// </summary>
    SpyReport spyReport;
    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
    public override void  StartBegin()
    {
        spyReport = ViewInvestigationReportLogic.Instance.spyReport;
    }
    /// <summary>
    /// Each of the four loops scans for its resource name and reads the next two tokens: first the
    /// owned amount, then the not-collected amount. e.g. [..., "food", "1234567", "890", ...] gives
    /// "1,234,567" and "890" under a culture that groups with commas. Only the first match counts.
    /// A missing name leaves that text unchanged, and a name in the last two slots throws
    /// IndexOutOfRangeException.
    /// </summary>
    public override void FillDataFromSouce(string[] sourceList)
    {
        FightReport.People people = spyReport.aimRole;
        // For any other people.type, nothing is filled.
        if (people.type == 0)
        {
            for (int i = 0; i < sourceList.Length; i++)
            {
                if (sourceList[i].Equals("food"))
                {
                    // decimal.Parse accepts fractional values and "#,##0" rounds them, e.g. "12.6"
                    // shows as "13"; a non-numeric token throws FormatException.
                    this.foodCount.text = decimal.Parse(sourceList[i + 1]).ToString("#,##0");

                    notCollectedFoodCount.text = decimal.Parse(sourceList[i + 2]).ToString("#,##0");
                    break;
                }
            }

            for (int i = 0; i < sourceList.Length; i++)
            {
                if (sourceList[i].Equals("metal"))
                {
                    this.metalCount.text = decimal.Parse(sourceList[i + 1]).ToString("#,##0");
                    notCollectedMetalCount.text = decimal.Parse(sourceList[i + 2]).ToString("#,##0");

                    break;
                }
            }
    
            for (int i = 0; i < sourceList.Length; i++)
            {
                if (sourceList[i].Equals("oil"))
                {
                    this.oilCount.text = decimal.Parse(sourceList[i + 1]).ToString("#,##0");
                    notCollectedOilCount.text = decimal.Parse(sourceList[i + 2]).ToString("#,##0");

                    break;
                }
            }

            for (int i = 0; i < sourceList.Length; i++)
            {
                if (sourceList[i].Equals("alloy"))
                {
                    this.alloyCount.text = decimal.Parse(sourceList[i + 1]).ToString("#,##0");
                    notCollectedAlloyCount.text = decimal.Parse(sourceList[i + 2]).ToString("#,##0");


                    break;
                }
            }

        }
        else
        {

        }
        
    }

}

/// <summary>
/// List cell for section headers. It switches on the tag in sourceList[0], sets the localized title
/// and derives the count shown after it from the remaining tokens; the radar-level tag turns the
/// cell into a tip instead.
/// </summary>
public class ViewInvestigationReportTitleMapper : ListViewCell
{
    /// <summary>
    /// 标题
    /// </summary>
    [UIBind("name_def")]
    public Text cellTitleName;

    /// <summary>
    /// 标题里的提示
    /// </summary>
    [UIBind("text_tips")]
    public Text cellTip;

    /// <summary>
    /// 标题后的个数
    /// </summary>
    [UIBind("num_def")]
    public Text cellTitleCount;

    /// <summary>
    /// Used only by the army cases, which pick a title by spyType.
    /// </summary>
    SpyReport spyReport;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
    public override void  StartBegin()
    {
        spyReport = ViewInvestigationReportLogic.Instance.spyReport;
    }

    public override void FillDataFromSouce(string[] sourceList)
    {
        switch (sourceList[0])
        {
            case "SPY_CITY_DEFENCE_VALUE":
                cellTitleName.text = ZaldeVexTools.GetStringContentFormat("city_defense");
				// The placeholders are swapped, so ["SPY_CITY_DEFENCE_VALUE", "5000", "3200"]
				// shows "3200/5000".
				cellTitleCount.text = string.Format("{1}/{0}", sourceList[1], sourceList[2]);
                break;
            case "SPY_CITY_TECHCENTER_LEVEL":
                cellTitleName.text = ZaldeVexTools.GetStringContentFormat("tech_center");
                // Reads the second value, not sourceList[1].
                cellTitleCount.text = string.Format("Lv{0}", sourceList[2]);
                break;
            case "SPY_CITY_DEFENCE_INSTALLATION_R":
                cellTitleName.text = ZaldeVexTools.GetStringContentFormat("city_defense_count");
                // Requires an "approximate" Stringcontent row, because .content is read without a
                // null check; the same holds for every approximate count below.
                cellTitleCount.text = string.Format("{0}{1}", ADataAtlasManager.GetDataWithTypeById<Stringcontent>("approximate").content,sourceList[1]);
                break;
            case "SPY_CITY_DEFENCE_INSTALLATION_NR":
                cellTitleName.text = ZaldeVexTools.GetStringContentFormat("city_defense_count");
                int count1 = 0;
                // Tokens after the tag form pairs, and the second of each pair is summed, e.g.
                // [tag, "a", "3", "b", "4"] gives 7.
                for (int i = 1; i < sourceList.Length; i++)
                {
                    if (i % 2 == 0)
                    {
                        count1 += int.Parse(sourceList[i]);
                    }
                }
                cellTitleCount.text = string.Format("{0}{1}",ADataAtlasManager.GetDataWithTypeById<Stringcontent>("approximate").content,count1);
                break;
            case "SPY_CITY_DEFENCE_INSTALLATION_NP":
                cellTitleName.text = ZaldeVexTools.GetStringContentFormat("city_defense_count");
                int count2 = 0;
                for (int i = 1; i < sourceList.Length; i++)
                {
                    if (i % 2 == 0)
                    {
                        count2 += int.Parse(sourceList[i]);
                    }
                }
                cellTitleCount.text = string.Format("{0}", count2);
                break;
            case "SPY_RESOURCE_BASE_VALUE":
                cellTitleName.text = ZaldeVexTools.GetStringContentFormat("resource_details");
                cellTitleCount.text = "";
                break;
            case "SPY_CITY_ARMY_R":
                // Titles are set only for spyType 2 and 0; for other types cellTitleName keeps its
                // existing text.
                if (spyReport.spyType == 2)
                {
                    if (spyReport.aimRole.info.uid == 0)
                    {
                        cellTitleName.text = ZaldeVexTools.GetStringContentFormat("atlas_troopsselect");
                    }
                    else
                    {
                        cellTitleName.text = ZaldeVexTools.GetStringContentFormat("atlas_troopsselect");
                    }
                    
                }
                else if (spyReport.spyType == 0)
                {
                    cellTitleName.text = ZaldeVexTools.GetStringContentFormat("force_info");
                }
                
                cellTitleCount.text = string.Format("{0}{1}",ADataAtlasManager.GetDataWithTypeById<Stringcontent>("approximate").content,sourceList[1]);
                break;

            case "SPY_CITY_ARMY_NR":
                if (spyReport.spyType == 2)
                {
                    if (spyReport.aimRole.info.uid == 0)
                    {
                        cellTitleName.text = ZaldeVexTools.GetStringContentFormat("atlas_troopsselect");
                    }
                    else
                    {
                        cellTitleName.text = ZaldeVexTools.GetStringContentFormat("atlas_troopsselect");
                    }

                }
                else if (spyReport.spyType == 0)
                {
                    cellTitleName.text = ZaldeVexTools.GetStringContentFormat("force_info");
                }
                int count3 = 0;
                // Tokens after the tag form triples, and the third of each is summed, e.g. [tag,
                // x, y, "10", x, y, "20"] gives 30.
                for (int i = 1; i < sourceList.Length; i++)
                {
                    if (i % 3 == 0)
                    {
                        count3 += int.Parse(sourceList[i]);
                    }
                }
                cellTitleCount.text = string.Format("{0}{1}", ADataAtlasManager.GetDataWithTypeById<Stringcontent>("approximate").content, count3);
                break;
            case "SPY_CITY_ARMY_NP":
                if (spyReport.spyType == 2)
                {
                    if (spyReport.aimRole.info.uid == 0)
                    {
                        cellTitleName.text = ZaldeVexTools.GetStringContentFormat("atlas_troopsselect");
                    }
                    else
                    {
                        cellTitleName.text = ZaldeVexTools.GetStringContentFormat("atlas_troopsselect");
                    }

                }
                else if (spyReport.spyType == 0)
                {
                    cellTitleName.text = ZaldeVexTools.GetStringContentFormat("force_info");
                }
                int count4 = 0;
                for (int i = 1; i < sourceList.Length; i++)
                {
                    if (i % 3 == 0)
                    {
                        count4 += int.Parse(sourceList[i]);
                    }
                }
                cellTitleCount.text = string.Format("{0}", count4);
                break;
            case "SPY_CITY_GARRISON_ARMY_R":
            case "SPY_CITY_GARRISON_ARMY_R_LEADER":
                cellTitleName.text = ZaldeVexTools.GetStringContentFormat("garrison");
                int count5 = 0;
                // Sums every fourth token. For the five-token garrison rows the resource-point
                // adapter builds, [tag, a, b, c, d], this is just d.
                for (int i = 1; i < sourceList.Length; i++)
                {
                    if (i % 4 == 0)
                    {
                        count5 += int.Parse(sourceList[i]);
                    }
                }
                cellTitleCount.text = string.Format("{0}{1}", ADataAtlasManager.GetDataWithTypeById<Stringcontent>("approximate").content, count5);
                break;
            case "SPY_CITY_GARRISON_ARMY_NR":
            case "SPY_CITY_GARRISON_ARMY_NR_LEADER":
                cellTitleName.text = ZaldeVexTools.GetStringContentFormat("garrison");
                int count6 = 0;
                // Records are six tokens long, and the last token of each is summed.
                for (int i = 1; i < sourceList.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        count6 += int.Parse(sourceList[i]);
                    }
                }
                cellTitleCount.text = string.Format("{0}{1}", ADataAtlasManager.GetDataWithTypeById<Stringcontent>("approximate").content, count6);
                break;
            case "SPY_CITY_GARRISON_ARMY_NP":
            case "SPY_CITY_GARRISON_ARMY_NP_LEADER":
                cellTitleName.text = ZaldeVexTools.GetStringContentFormat("garrison");
                int count7 = 0;
                for (int i = 1; i < sourceList.Length; i++)
                {
                    if (i % 6 == 0)
                    {
                        count7 += int.Parse(sourceList[i]);
                    }
                }
                cellTitleCount.text = string.Format("{0}", count7);
                break;
            case "SPY_NPC_BASE_MONTER":
                cellTitleName.text = ZaldeVexTools.GetStringContentFormat("eliteDefendersNum");
                    // Takes the token four from the end, e.g. an array of length 9 reads
                    // sourceList[5].
                    cellTitleCount.text = string.Format("{0}",int.Parse(sourceList[sourceList.Length-4]));
                    break;
            case "SPY_NPC_BASE_GENERAL_MONTER":
                cellTitleName.text = ZaldeVexTools.GetStringContentFormat("normalDefendersNum");
                cellTitleCount.text = string.Format("{0}", sourceList[1]);
                break;
            case "SPY_LEVEL_INSUFFICIENT_TIP":
                // Shows the tip row, which is cellTip's parent, and hides the title name and
                // count.
                cellTip.transform.parent.gameObject.SetActive(true);
                cellTip.text = ZaldeVexTools.GetStringContentFormat("rader_low");
                cellTitleName.gameObject.SetActive(false);
                cellTitleCount.gameObject.SetActive(false);
                break;
            case "SPY_CITY_DEFENCE_BUILDING_R":
            case "SPY_CITY_DEFENCE_BUILDING_P":
                cellTitleName.text = ZaldeVexTools.GetStringContentFormat("defence_building");
                cellTitleCount.text = "";
                break;
            default:

                break;
        }
                                    
    }
}
