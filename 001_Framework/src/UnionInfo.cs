/*
 * Keeps the client copy of the player's union and exchanges union messages with the game server.
 * Send methods write a protocol id, most often CS_UNION_UI followed by a sub-command byte, and
 * then their fields in a fixed order. Incoming messages go to [Net] handlers declared in pairs for
 * each protocol: the overload taking a NetStream parses into UserUnion or the static lists and
 * often stores a result in UnionParams, and the parameterless overload reads that stored state and
 * raises the matching static Action so views can refresh. UserUnion is the shared instance that
 * most reads, help-request logic and building bubbles work on. Leaving the union and ClearAllData
 * replace it with a new empty instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using DG.Tweening;

/// <summary>
/// Each instance describes one union. The static members are shared by all instances and hold the
/// list, search, battle and record data plus the callbacks that union views subscribe to.
/// </summary>
public class UnionInfo
{
    /// <summary>
    /// ReadUserUnionInfo copies this id onto userInfo.unionId. A user unionId of 0 is read as "not
    /// in a union" by GetUnionHelperNum and UpdateTargetPrefab, and ReadExitUnionHander sets it to
    /// 0.
    /// </summary>
    public long unionId;
	public string unionName;
    public string shortName;
    public int position;
    /// <summary>
    /// UpdateTargetPrefab turns this into a tile with MapTool.Position2Coordinate. A value of -1
    /// hides the target flag.
    /// </summary>
    public int target;
    /// <summary>
    /// After ReadFromNet this holds a language nickname, or the raw server text when that text is
    /// not a SystemLanguage name.
    /// </summary>
    public string language;
    public string flagIcon;
    public string notice;
    public string innerNotice;
    public long donation;
    public long fight;
    public int maxSize;
    /// <summary>
    /// An empty string means anyone may join (see isOpenRecruit). Otherwise it holds the condition
    /// expression written by SendModifyRecruitMessage, and ReadFromNet pulls the two limits below
    /// out of it.
    /// </summary>
    public string recruitCondition;
    public int recruitLimitLevel;
    public int recruitLimitFight;
    public int NPCCityLevel;
    public int UnionWarehouseLevel;


    /// <summary>
    /// Starts at -1, so an instance that has never read a snapshot has no valid level. ReadFromNet
    /// sets it from UnionParams.unionCurrentLevel.
    /// </summary>
    public int level = -1;
    public UnionGiftSet unionGiftSet = new UnionGiftSet();
    /// <summary>
    /// Each pair is a city id and an int read with it. ReadFromNet moves the main city, when
    /// present, to the front.
    /// </summary>
    public List<KeyValuePair<string, int>> occupiedCitys = new List<KeyValuePair<string, int>>();
    public string mainCityID;
    /// <summary>
    /// Kept in SortMember order after every full snapshot and after every incremental member
    /// change.
    /// </summary>
    public List<UnionMemberInfo> memberList = new List<UnionMemberInfo>();
    public List<UnionApplyInfo> applyInfoList = new List<UnionApplyInfo>();
    /// <summary>
    /// Holds every open help request in the union, including the player's own. Snapshots replace it
    /// and ReadHelperInfoFromNet edits it.
    /// </summary>
    public List<UnionHelperInfo> helperInfoList = new List<UnionHelperInfo>();
    /// <summary>
    /// The subset of helperInfoList posted by the local player. It is rebuilt from scratch on each
    /// UpdateHelperList call.
    /// </summary>
    public List<UnionHelperInfo> myselfHelperList = new List<UnionHelperInfo>();
    public List<UnionGoodsInfo> gotGoodsList = new List<UnionGoodsInfo>();
    public List<UnionScienceInfo> scienceList = new List<UnionScienceInfo>();
    /// <summary>
    /// Donation values per science id. ReadScienceDonationInfo overwrites the ids it receives and
    /// leaves all other ids as they were.
    /// </summary>
    public Dictionary<string, List<int>> scienceDonationDict = new Dictionary<string, List<int>>();
    /// <summary>
    /// Maps a rank number to its display title. Where the server marked the name as a table key,
    /// the title is already resolved through Stringcontent.
    /// </summary>
    public Dictionary<int, string> rankNameDic = new Dictionary<int, string>();               //职位名字
    public List<UnionRecord> unionBuyRecordList = new List<UnionRecord>();
    public List<UnionRecord> memberBuyRecordList = new List<UnionRecord>();
    public List<UnionMemberInfo> donationDayRankList = new List<UnionMemberInfo>();
    public List<UnionMemberInfo> donationWeekRankList = new List<UnionMemberInfo>();
    public List<UnionMemberInfo> donationHistoryRankList = new List<UnionMemberInfo>();
    /// <summary>
    /// Filled by the UNION_UI_UNION_LAND_INFO branch of ReadUnionUI. GetMainUnionLand searches it.
    /// </summary>
    public List<UnionLandInfo> unionLandList = new List<UnionLandInfo>();
    /// <summary>
    /// The world-map flag effect is instantiated once and afterwards only moved, shown or hidden.
    /// </summary>
    public static GameObject targetPrefab = null;

    /// <summary>
    /// Stays true until the first union info has been handled, so no level-up tip appears for the
    /// initial load. ClearAllData sets it back to true.
    /// </summary>
    public static bool firstReceive = true;

    /// <summary>
    /// Called once per own help request when UpdateHelperList runs with its flag set. Initialize
    /// installs an empty handler.
    /// </summary>
    public static System.Action<UnionHelperInfo> OnSelfBuildingHelperFunc;

    /// <summary>
    /// The local player's union. Exit and ClearAllData swap in a new instance, so any code that
    /// kept a reference to the old object still sees the old data.
    /// </summary>
    public static UnionInfo UserUnion = new UnionInfo();
    /// <summary>
    /// Recommended unions, merged by shortName across list replies, with the player's own union
    /// removed. GetUnion and SelectRecommendUnion search only this list.
    /// </summary>
    public static List<UnionBriefInfo> recommendUnionList = new List<UnionBriefInfo>();
    public static List<UnionBriefInfo> searchUnionResult = new List<UnionBriefInfo>();
    public static SearchedUnion searchedUnion = new SearchedUnion();
    public static List<UnionBattleInfo> battleInfoList = new List<UnionBattleInfo>();
    public static List<UnionBattleReport> battleReportList = new List<UnionBattleReport>();
    public static List<UnionBuilding> allUnionBuildingList = new List<UnionBuilding>();
    public static List<UnionRecord> unionNewsList = new List<UnionRecord>();
    public static List<UnionGoodsInfo> shopGoodsInfoList = new List<UnionGoodsInfo>();
    public static List<BriefUserInfo> userBriefList = new List<BriefUserInfo>();
    public static List<BriefUserInfo> searchBriefList = new List<BriefUserInfo>();

    /// <summary>
    /// Reset to zero by InvokeExitUnionCallBack and by ClearAllData.
    /// </summary>
    public static int UnionBattleNum = 0;
    public static List<long> unionNormalBattles = new List<long>();
    public static List<int> unionJiJieBattles = new List<int>();
    public static System.Action OnUnionListDataUpdate;
    public static System.Action OnSearchUnionListDataUpdate;
    public static System.Action OnUserUnionInfoDataUpdate;
    public static System.Action OnUnionMemberDataUpdate;
    public static System.Action<int> OnUnionGiftDataUpdate;
    public static System.Action OnUserUnionBattleInfoUpdate;
    public static System.Action OnHelpInfoDataUpdate;
    public static System.Action OnHelpRequestReceived;
    public static System.Action OnScienceInfoDataUpdate;
    public static System.Action OnScienceDonationDataUpdate;
    public static System.Action<List<UnionGoodsInfo>> OnGoodsInfoDataUpdate;
    public static System.Action OnUnionDataUpdate;
    public static System.Action OnEnterUnionFunc;
    public static System.Action OnExitUnionFunc;
    public static System.Action OnNameChangeSuccessUpdate;
    public static System.Action OnFlagChangeSuccessUpdate;
    public static System.Action OnLevelUpSuccessUpdate;
    public static System.Action OnKickSuccessUpdate;
    public static System.Action OnAppointSuccessUpdate;
    public static System.Action OnClickAssistanceSuccessUpdate;
    public static System.Action OnRecruitSuccessUpdate;
    public static System.Action OnTechDonateSuccessUpdate;
    public static System.Action OnScienceLevelUpUpdate;
    public static System.Action OnUnionBuyGoodsSuccessUpdate;
    public static System.Action OnMemberByGoodsSuccessUpdate;
    public static System.Action OnModifyMemberTitleSuccess;
    public static System.Action OnGetUnionMemberListSuccess;
    public static UnionPlayerInfo selectedUnionPlayerInfo = new UnionPlayerInfo();

    /// <summary>
    /// Receives the action byte of the create reply and a flag that is true when the result byte
    /// was zero.
    /// </summary>
    public static System.Action<int, bool> OnCreateUnionAction;
    public static System.Action OnUserBriefDataUpdate;
    public static System.Action OnSearchUserBriefDataUpdate;

    public static System.Action OnBattleNumChange;
    public static System.Action OnBattleInfoListUpdate;
    public static System.Action OnBattleReportListUpdate;
    public static System.Action OnBattleBuildingListUpdate;
    public static System.Action OnOtherPlayerDetailUpdate;
    public static System.Action OnUnionNewsUpdate;
    public static System.Action OnUnionLandUpdate;

    /// <summary>
    /// Reads a full union snapshot. Each read advances the stream, and every count-prefixed list is
    /// followed directly by the next field. Any read added, removed or moved here must match the
    /// message layout, or every later field is misread.
    /// </summary>
    public void ReadFromNet(NetStream reader)
    {
        unionId = reader.ReadInt64();
        unionName = reader.ReadString16();
        shortName = reader.ReadString16();
        position = reader.ReadInt32();
        target = reader.ReadInt32();
        language = reader.ReadString16();
        // The language arrives as a UnityEngine.SystemLanguage name. Enum.Parse throws on any
        // other text, and the empty catch then keeps the raw string.
        try
        {
            language = ALocalizeManager.GetLanguageNick((UnityEngine.SystemLanguage)System.Enum.Parse(typeof(UnityEngine.SystemLanguage), language));
        }
        catch { }
        flagIcon = reader.ReadString16();
        notice = reader.ReadString16();
        innerNotice = reader.ReadString16();
        // The current level is copied to the previous one before it is overwritten. The
        // parameterless ReadUserUnionInfo compares the two to decide on a level-up tip.
        UnionParams.unionPreviousLevel = UnionParams.unionCurrentLevel;
        UnionParams.unionCurrentLevel = reader.ReadInt32();
        level = UnionParams.unionCurrentLevel;
        donation = reader.ReadInt64();
        recruitCondition = reader.ReadString16();
        // The limits come from the runs of digits in the condition. For the expression
        // SendModifyRecruitMessage builds with level 10 and fight 50000, the matches are "0" from
        // the building argument, "10" and "50000". Match 1 is therefore the level and match 2 the
        // fight. An empty condition, or any other count of numbers, leaves both limits as they
        // were.
        if (recruitCondition != string.Empty)
        {
            var match = System.Text.RegularExpressions.Regex.Matches(recruitCondition, @"[\d]+");
            if (match.Count == 3)
            {
                recruitLimitLevel = int.Parse(match[1].Value);
                recruitLimitFight = int.Parse(match[2].Value);
            }
        }

        {
            // Each list is cleared before its count-prefixed entries are read, so a snapshot
            // replaces the list instead of appending to it.
            occupiedCitys.Clear();
            int occupiedCityCount = reader.ReadInt32();
            for (int i = 0; i < occupiedCityCount; ++i)
            {
                KeyValuePair<string, int> keyValue = new KeyValuePair<string, int>(reader.ReadString16(), reader.ReadInt32());
                occupiedCitys.Add(keyValue);
            }
        }

        mainCityID = reader.ReadString16();

        // Moves the main city to the front. With cities [A, B, C] and main city C at index 2,
        // Insert gives [C, A, B, C] and RemoveAt(3) drops the old copy, leaving [C, A, B]. When
        // the id is not found, the order is unchanged.
        int mainCityIndex = -1;
        for (int i = 0;i < occupiedCitys.Count; ++ i)
        {
            if (occupiedCitys[i].Key == mainCityID)
            {
                mainCityIndex = i;
                break;
            }
        }
        if (!(mainCityIndex == -1))
        {
            occupiedCitys.Insert(0, occupiedCitys[mainCityIndex]);
            occupiedCitys.RemoveAt(mainCityIndex + 1);
        }

        {
            // UnionMemberInfo.ReadFromNet has to consume exactly one member, or the count-prefixed
            // loop and every following field fall out of step.
            memberList.Clear();
            int memberCount = reader.ReadInt32();
            for (int i = 0; i < memberCount; ++i)
            {
                UnionMemberInfo memberInfo = new UnionMemberInfo();
                memberInfo.ReadFromNet(reader);
                memberList.Add(memberInfo);
            }
        }

        // On the wire, maxSize and fight sit between the member list and the application list.
        maxSize = reader.ReadInt32();
        fight = reader.ReadInt64();

        {
            applyInfoList.Clear();
            int applyCount = reader.ReadInt32();
            for (int i = 0; i < applyCount; ++i)
            {
                UnionApplyInfo applyInfo = new UnionApplyInfo();
                applyInfo.ReadFromNet(reader);
                applyInfoList.Add(applyInfo);
            }
        }

        {
            // Help requests are replaced here, but the derived myselfHelperList is not rebuilt
            // until UpdateHelperList is called.
            helperInfoList.Clear();
            int helpCount = reader.ReadInt32();
            for (int i = 0; i < helpCount; ++i)
            {
                UnionHelperInfo helpInfo = new UnionHelperInfo();
                helpInfo.ReadFromNet(reader);
                helperInfoList.Add(helpInfo);
            }
        }

        {
            // Each rank name has the form "flag|text". With flag "0", the text is a Stringcontent
            // key: it is replaced by the content when the key exists and kept as is otherwise.
            // With any other flag, the text is used directly, so "1|Captain" becomes "Captain".
            rankNameDic.Clear();
            int rankNameCount = reader.ReadInt32();
            for (int i = 0; i < rankNameCount; ++i)
            {
                int rankNameID = reader.ReadInt32();
                string rankName = reader.ReadString16();
                var splitTmp = rankName.Split('|');
                if (splitTmp.Length > 0)
                {
                    if (splitTmp[0] == "0")
                    {
                        Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(splitTmp[1]);
                        if (stringcontent != null)
                        {
                            rankName = stringcontent.content;
                        }
                        else
                        {
                            rankName = splitTmp[1];
                        }
                    }
                    else
                    {
                        rankName = splitTmp[1];
                    }
                }
                // The dictionary was cleared just before this loop, so Add throws if the same rank
                // id appears twice in one snapshot.
                rankNameDic.Add(rankNameID, rankName);
            }
        }
        // Sorting does not touch the stream, so it can run before the last two fields without
        // changing the read order.
        SortMember();

        NPCCityLevel = reader.ReadInt32();
        UnionWarehouseLevel = reader.ReadInt32();
    }

    public int GetLevel()
    {
        return level;
    }

    /// <summary>
    /// Builds the summary used in union lists. The commander name comes from UserUnion's rank-1
    /// members, so UserUnion must hold at least one member of rank 1 or leaders[0] throws.
    /// </summary>
    public UnionBriefInfo ToUnionBriefInfo()
    {
        UnionBriefInfo unionBriefInfo = new UnionBriefInfo();
        unionBriefInfo.unionId = unionId;
        unionBriefInfo.name = unionName;
        unionBriefInfo.shortName = shortName;
        unionBriefInfo.level = level;
        unionBriefInfo.language = language;
        unionBriefInfo.icon = flagIcon;
        unionBriefInfo.icon = flagIcon;
        unionBriefInfo.size = memberList.Count;
        unionBriefInfo.maxSize = maxSize;
        unionBriefInfo.attack = fight;
        List<UnionMemberInfo> leaders = UserUnion.GetLeader(1);
        unionBriefInfo.commadName = leaders[0].name;
        unionBriefInfo.unionNotice = notice;
        unionBriefInfo.recruitCondition = recruitCondition;
        unionBriefInfo.recruitLimitFight = recruitLimitFight;
        unionBriefInfo.recruitLimitLevel = recruitLimitLevel;
        return unionBriefInfo;
    }

    /// <summary>
    /// Finds the local player in memberList by joyId. Returns null when the player is not listed,
    /// as on a fresh instance.
    /// </summary>
    public UnionMemberInfo GetUserSelf()
    {
        for (int i = 0; i < memberList.Count; ++ i)
        {
            UnionMemberInfo memberInfo = memberList[i];
            if (memberInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
            {
                return memberInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first land flagged isMain, or null when there is none.
    /// RefreshUnionBuildingConstructList stops early on null.
    /// </summary>
    public UnionLandInfo GetMainUnionLand()
    {
        for (int i = 0; i < unionLandList.Count; ++i)
        {
            UnionLandInfo unionLandInfo = unionLandList[i];
            if (unionLandList[i].isMain == true)
            {
                return unionLandInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Each comparison orders members by one score, ascending, so the lowest score comes first.
    /// They are used by GetSortMemberInfoList.
    /// </summary>
    static Comparison<UnionMemberInfo> s_daySorter = (UnionMemberInfo a, UnionMemberInfo b) => { return (int)(a.scoreDaily - b.scoreDaily); };
    static Comparison<UnionMemberInfo> s_weekSorter = (UnionMemberInfo a, UnionMemberInfo b) => { return (int)(a.scoreWeekly - b.scoreWeekly); };
    static Comparison<UnionMemberInfo> s_historySorter = (UnionMemberInfo a, UnionMemberInfo b) => { return (int)(a.scoreRecord - b.scoreRecord); };

    /// <summary>
    /// Looks up the stored title for a rank. If that text is also a Stringcontent key, the content
    /// is returned instead. An unknown rank gives an empty string.
    /// </summary>
    public string GetRankName(int rank)
    {
        if (rankNameDic.ContainsKey(rank))
        {
            string rankName = rankNameDic[rank];
            Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(rankName);
            if (stringcontent != null)
            {
                return stringcontent.content;
            }
            else
            {
                return rankName;
            }
        }
        else return string.Empty;
    }

    /// <summary>
    /// With largescope false, returns the members whose rank equals level. With largescope true,
    /// returns every member whose rank is at least level. The result keeps memberList order, and an
    /// empty member list logs a message and returns an empty list.
    /// </summary>
    public List<UnionMemberInfo> GetLeader(int level, bool largescope = false)
    {
        List<UnionMemberInfo> leaders = new List<UnionMemberInfo>();

        if (memberList.Count == 0)
        {
            ADebug.Log("联盟成员数量为0，这说明服务器下发的数据有问题！");
        }

        for (int i = 0; i < memberList.Count; ++i)
        {
            UnionMemberInfo memberInfo = memberList[i];

            if (!largescope)
            {
                if (memberInfo.rank == level)
                {
                    leaders.Add(memberInfo);
                }

            }
            else
            {
                if (memberInfo.rank >= level)
                {
                    leaders.Add(memberInfo);
                }

            }
        }

        return leaders;
    }

    /// <summary>
    /// Works on a new list, so sorting never reorders memberList. Types 0, 1 and 2 sort by daily,
    /// weekly and record score, ascending. Any other type returns the copy in memberList order.
    /// </summary>
    public List<UnionMemberInfo> GetSortMemberInfoList(int type)
    {
        List<UnionMemberInfo> uMembers = new List<UnionMemberInfo>();
        for (int i = 0; i < memberList.Count; i++)
        {
            uMembers.Add(memberList[i]);
        }
        if (type == 0)
        {
            uMembers.Sort(s_daySorter);
        }
        else if (type == 1)
        {
            uMembers.Sort(s_weekSorter);
        }
        else if (type == 2)
        {
            uMembers.Sort(s_historySorter);
        }
        return uMembers;
    }

    /// <summary>
    /// Outside a union this returns false. Otherwise a building needs a help request only when no
    /// entry in helperInfoList already has the same city and building id.
    /// </summary>
    public bool isBuildingNeedHelp(int city, long buildingID, long startTime)
    {
        bool joinUnion = ANetModulesDataAtlas.userInfo.isJoinUnion();
        if(!joinUnion)
        {
            return false;
        }
        for (int i = 0; i < helperInfoList.Count; ++i)
        {
            UnionHelperInfo helpInfo = helperInfoList[i];
            if(helpInfo.city != city)
            {
                continue;
            }
            if (helpInfo.buildingID != buildingID)
            {
                continue;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// Rebuilds myselfHelperList from the entries whose joyId is the local player's. When the flag
    /// is set, OnSelfBuildingHelperFunc is called for each of them. Finally the count of requests
    /// the player can still help with is pushed to the Embassy building's button.
    /// </summary>
    public void UpdateHelperList(bool callBackInvoke)
    {
        myselfHelperList.Clear();
        for (int i = 0; i < helperInfoList.Count; ++i)
        {
            UnionHelperInfo helpInfo = helperInfoList[i];
            if (helpInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
            {
                myselfHelperList.Add(helpInfo);
            }
        }
        if(callBackInvoke)
        {
            for (int i = 0; i < myselfHelperList.Count; ++i)
            {
                if (OnSelfBuildingHelperFunc != null)
                    OnSelfBuildingHelperFunc(myselfHelperList[i]);
            }
        }

        // When no Embassy building is found, the count is computed but not shown anywhere.
        int helpNum = GetUnionHelperNum();
        BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfoWithBuildingId("Embassy");
        if (buildingInfo != null)
        {
            ButtonBuilding.OnUnionHelpOccured(buildingInfo, helpNum);
        }
    }

    /// <summary>
    /// Returns true only for a TechCenter whose "research" component is a Research with state 1.
    /// Any other building, a missing component or any other state gives false.
    /// </summary>
    public static bool IsTechCenterInResearchState(BuildingInfo buildingInfo)
    {
        //对科技中心的特殊处理
        if (buildingInfo.buildingID == "TechCenter")
        {
            // 科技中心获取研究状态
            IBuildingComponent research;
            buildingInfo.componentDic.TryGetValue("research", out research);
            if (research != null)
            {
                Research researchComponent = research as Research;
                if (researchComponent != null && researchComponent.state == 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The TechCenter needs the help bubble when it is researching and no help request for it
    /// exists yet. Because &amp;&amp; stops early, TimerArray[0] is read only once the research
    /// check passes, and then the building must have at least one timer.
    /// </summary>
    public static bool IsTechCenterNeedResearchBubble(BuildingInfo buildingInfo)
    {
        if (buildingInfo.buildingID != "TechCenter")
        {
            return false;
        }

        if (IsTechCenterInResearchState(buildingInfo) && UserUnion.isBuildingNeedHelp(buildingInfo.cityId, buildingInfo.dataBaseId, buildingInfo.TimerArray[0].start))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sends the target stored in ANetModulesDataAtlas.unionTarget as a union UI sub-command. In
    /// this class, UserUnion.target, which places the map flag, is assigned only by ReadFromNet.
    /// </summary>
    public static void UpdateTarget()
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(29);
            writer.WriteInt32(ANetModulesDataAtlas.unionTarget);
        }, () =>
        {
            ADebug.Log("Update Union Target Message has been send");
        });
    }

    /// <summary>
    /// Refreshes the help bubble of a single building. Only the TechCenter is handled, and nothing
    /// happens when the building has no scene object.
    /// </summary>
    public void UpdateBuildingHelpBubble(BuildingInfo buildingInfo)
    {
        Transform buildingTransform;
        buildingTransform = Singleton<AHostDataBuffer>.Instance.GetBuilding(buildingInfo.dataBaseId);
        ButtonBuilding buttonBuilding;
        if (buildingTransform != null)
        {
            buttonBuilding = buildingTransform.gameObject.GetComponent<ButtonBuilding>();
        }
        else
        {
            return;
        }
        // The ids are copied into locals, so the click closure keeps these values instead of
        // reading buildingInfo later.
        int cityID = buildingInfo.cityId;
        long dataBaseId = buildingInfo.dataBaseId;
        if (buildingInfo.buildingID == "TechCenter")
        {
            //对科技中心的特殊处理
            if (IsTechCenterNeedResearchBubble(buildingInfo))
            {
                // A new bubble is spawned only when none exists, so repeated calls do not stack
                // bubbles.
                if (buttonBuilding.targetPick == null)
                {
                    buttonBuilding.targetPick = ATargetPickManager.instance.SpawnPick(0, 0, buttonBuilding.transform, 100, ADataAtlasManager.GetDataWithTypeById<Iconlist>("askingForHelpBtn"));
                }
                // Old click listeners are removed before the help handler is added, so one click
                // sends one request. The handler then restores the normal click and destroys the
                // bubble, which makes it one-shot.
                buttonBuilding.onClick.RemoveAllListeners();
                ButtonBuilding.ButtonAddEvent(buttonBuilding, ()=> {
                    SendNeedHelperMessage(cityID, dataBaseId);
                    buttonBuilding.onClick.RemoveAllListeners();
                    ButtonBuilding.NormalButtonEvent(buttonBuilding);
                    if (buttonBuilding.targetPick != null)
                    {
                        MonoBehaviour.Destroy(buttonBuilding.targetPick.gameObject);
                    }
                });
            }
            else
            {
                // When no bubble is needed, the normal click is restored and any leftover bubble
                // is destroyed.
                buttonBuilding.onClick.RemoveAllListeners();
                ButtonBuilding.NormalButtonEvent(buttonBuilding);

                if (buttonBuilding.targetPick != null)
                {
                    MonoBehaviour.Destroy(buttonBuilding.targetPick.gameObject);
                }
            }
            return;
        }
    }

    /// <summary>
    /// Walks every building in AHostDataBuffer and refreshes the help bubble for those in
    /// IN_CONSTRUCT state. Buildings in other states, and buildings without a scene object, are
    /// left unchanged.
    /// </summary>
    public void UpdateBuildingHelpBubble()
    {
        Transform buildingTransform;
        foreach (BuildingInfo buildingInfo in Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Values)
        {
            buildingTransform = Singleton<AHostDataBuffer>.Instance.GetBuilding(buildingInfo.dataBaseId);
            if (buildingTransform != null)
            {
                ButtonBuilding buttonBuilding;
                buttonBuilding = buildingTransform.gameObject.GetComponent<ButtonBuilding>();
                int cityID = buildingInfo.cityId;
                long dataBaseId = buildingInfo.dataBaseId;
                if (buildingInfo.serverState == (int)BuildingState.IN_CONSTRUCT)
                {
                    // When help is needed, any old bubble is destroyed before a new one is
                    // spawned, so each pass leaves a single bubble on the building. A constructing
                    // building must have at least one timer, because TimerArray[0] is read.
                    if (UserUnion.isBuildingNeedHelp(buildingInfo.cityId, buildingInfo.dataBaseId, buildingInfo.TimerArray[0].start))
                    {
                        if (buttonBuilding.targetPick != null)
                        {
                            MonoBehaviour.Destroy(buttonBuilding.targetPick.gameObject);
                        }
                        buttonBuilding.targetPick = ATargetPickManager.instance.SpawnPick(0, 0, buttonBuilding.transform, 100, ADataAtlasManager.GetDataWithTypeById<Iconlist>("askingForHelpBtn"));
                        buttonBuilding.onClick.RemoveAllListeners();
                        ButtonBuilding.ButtonAddEvent(buttonBuilding, ()=>
                        {
                            SendNeedHelperMessage(cityID, dataBaseId);
                            buttonBuilding.onClick.RemoveAllListeners();
                            ButtonBuilding.NormalButtonEvent(buttonBuilding);
                            if (buttonBuilding.targetPick != null)
                            {
                                MonoBehaviour.Destroy(buttonBuilding.targetPick.gameObject);
                            }
                        });
                    }
                    else
                    {
                        // Help has already been requested, so the building gets its normal click
                        // back and loses its bubble.
                        buttonBuilding.onClick.RemoveAllListeners();
                        ButtonBuilding.NormalButtonEvent(buttonBuilding);

                        if (buttonBuilding.targetPick != null)
                        {
                            MonoBehaviour.Destroy(buttonBuilding.targetPick.gameObject);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns 0 outside a union (unionId 0). Otherwise counts the requests that are not the
    /// player's own, have not already been helped by the player's userName, and are not full. For
    /// example, a request with helperSize 3 and helperMaxSize 3 is skipped.
    /// </summary>
    public int GetUnionHelperNum()
    {
        int helpNum = 0;
        if (ANetModulesDataAtlas.userInfo.unionId != 0)
        {
            for (int i = 0; i < helperInfoList.Count; ++i)
            {
                UnionHelperInfo helpInfo = helperInfoList[i];
                if (helpInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
                {
                    continue;
                }
                if (helperInfoList[i].helperUserList.Contains(ANetModulesDataAtlas.userInfo.userName))
                {
                    continue;
                }
                if (helperInfoList[i].helperSize >= helperInfoList[i].helperMaxSize)
                {
                    continue;
                }
                ++helpNum;
            }
        }

        return helpNum;
    }

    /// <summary>
    /// Uses the same filter as GetUnionHelperNum, except that the player's own requests stay in the
    /// list. They are then moved to the front.
    /// </summary>
    public List<UnionHelperInfo> GetUnionHelperList()
    {
        List<UnionHelperInfo> list = new List<UnionHelperInfo>();
        for (int i = 0; i < helperInfoList.Count; ++i)
        {
            UnionHelperInfo helpInfo = helperInfoList[i];
            if (helperInfoList[i].helperUserList.Contains(ANetModulesDataAtlas.userInfo.userName))
            {
                continue;
            }
            if (helperInfoList[i].helperSize >= helperInfoList[i].helperMaxSize)
            {
                continue;
            }
            list.Add(helpInfo);
        }

        //将自己的建筑帮助放到最前面
        list.Sort((UnionHelperInfo left, UnionHelperInfo right) => {
            int leftp = 0;
            int rightp = 0;
            if (left.joyId == ANetModulesDataAtlas.userInfo.joyId)
            {
                leftp += 10000;
            }
            if (right.joyId == ANetModulesDataAtlas.userInfo.joyId)
            {
                rightp += 10000;
            }
            return rightp.CompareTo(leftp);
        });
        return list;
    }

    /// <summary>
    /// An empty recruitCondition is the open state. SendModifyRecruitMessage writes an empty string
    /// when recruiting is opened.
    /// </summary>
    public bool isOpenRecruit()
    {
        return recruitCondition == string.Empty;
    }

    /// <summary>
    /// Applies one member change. The operation byte is read and one member is always parsed, which
    /// keeps the stream aligned. Operation 0 appends the member, 1 removes the first member with
    /// the same joyId, and 2 replaces that member. Any other value changes nothing, and the list is
    /// re-sorted in every case.
    /// </summary>
    public void ReadMemberFromNet(NetStream reader)
    {
        byte operate = reader.ReadByte();
        UnionMemberInfo memberInfo = new UnionMemberInfo();
        memberInfo.ReadFromNet(reader);
        if (operate == 0)
        {
            memberList.Add(memberInfo);
        }
        else if (operate == 1)
        {
            long joyId = memberInfo.joyId;
            for (int i = 0; i < memberList.Count; ++i)
            {
                if (memberList[i].joyId == joyId)
                {
                    memberList.RemoveAt(i);
                    break;
                }
            }
        }
        else if (operate == 2)
        {
            long joyId = memberInfo.joyId;
            for (int i = 0; i < memberList.Count; ++i)
            {
                if (memberList[i].joyId == joyId)
                {
                    memberList[i] = memberInfo;
                    break;
                }
            }
        }
        SortMember();
    }

    /// <summary>
    /// Applies one help-request change keyed by request id: 0 adds, 1 removes, 2 replaces. The
    /// operation is stored in UnionParams for the parameterless ReadUnionHelperInfo. Unlike
    /// members, this list is not re-sorted.
    /// </summary>
    public void ReadHelperInfoFromNet(NetStream reader)
    {
        byte operate = reader.ReadByte();
        UnionParams.readHelperInfoFromNetOperate = operate;
        UnionHelperInfo helperInfo = new UnionHelperInfo();
        helperInfo.ReadFromNet(reader);
        if (operate == 0)
        {
            helperInfoList.Add(helperInfo);
        }
        else if (operate == 1)
        {
            long helperId = helperInfo.id;
            for (int i = 0; i < helperInfoList.Count; ++i)
            {
                if (helperInfoList[i].id == helperId)
                {
                    helperInfoList.RemoveAt(i);
                    break;
                }
            }
        }
        else if (operate == 2)
        {
            long helperId = helperInfo.id;
            for (int i = 0; i < helperInfoList.Count; ++i)
            {
                UnionHelperInfo oldInfo = helperInfoList[i];
                if (oldInfo.id == helperId)
                {
                    helperInfoList[i] = helperInfo;
                    // When the player's own request gains helpers, the name at the old count is
                    // taken as the newcomer. With old helpers ["a"] and new ["a", "b"], the tip
                    // names "b". The parameterless handler clears the flag after showing the tip.
                    if (helperInfo.joyId == ANetModulesDataAtlas.userInfo.joyId && helperInfo.helperUserList.Count > oldInfo.helperUserList.Count)
                    {
                        UnionParams.readHelperInfoFromNetNeedTip = true;
                        UnionParams.readHelperInfoFromNetHelperName = helperInfo.helperUserList[oldInfo.helperUserList.Count];
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The message starts with the id of the science being levelled up, and a timer follows only
    /// when that id is non-empty, so the timer read must stay inside that check. The matching
    /// science entry gets the timer, is flagged as levelling and is registered with
    /// GameTimerManager under its id.
    /// </summary>
    protected void ReadScienceInfo(NetStream reader)
    {
        string levelUpScienceId = reader.ReadString16();
        BuildingTimer levelUpTimer = null;
        if (levelUpScienceId != string.Empty)
        {
            levelUpTimer = new BuildingTimer();
            levelUpTimer.ReadFromNet(reader);
        }

        scienceList.Clear();
        int scienceCount = reader.ReadInt32();
        for (int i = 0; i < scienceCount; ++i)
        {
            UnionScienceInfo scienceInfo = new UnionScienceInfo();
            scienceInfo.ReadFromNet(reader);
            if (scienceInfo.id == levelUpScienceId)
            {
                scienceInfo.isLevelUp = true;
                scienceInfo.timer = levelUpTimer;
                GameTimerManager.Add(scienceInfo.id, levelUpTimer, GameTimerType.UnionScience);
            }
            scienceList.Add(scienceInfo);
        }
        SortScience();
    }

    /// <summary>
    /// Each science id in the message either replaces its existing donation list or is added as a
    /// new entry. Ids that are not in the message are left unchanged.
    /// </summary>
    protected void ReadScienceDonationInfo(NetStream reader)
    {
        int scienceCount = reader.ReadInt32();
        for (int i = 0; i < scienceCount; ++i)
        {
            string scienceId = reader.ReadString16();
            List<int> donations = new List<int>();
            int donationCount = reader.ReadInt32();
            for (int j = 0; j < donationCount; ++j)
            {
                donations.Add(reader.ReadInt32());
            }

            if (scienceDonationDict.ContainsKey(scienceId))
            {
                scienceDonationDict[scienceId] = donations;
            }
            else
            {
                scienceDonationDict.Add(scienceId, donations);
            }
        }
    }

    /// <summary>
    /// Replaces gotGoodsList with exactly the goods listed in the message.
    /// </summary>
    protected void ReadGotGoodsInfo(NetStream reader)
    {
        gotGoodsList.Clear();
        int goodsCount = reader.ReadInt32();
        for (int i = 0; i < goodsCount; ++i)
        {
            UnionGoodsInfo goodsInfo = new UnionGoodsInfo();
            goodsInfo.ReadFromNet(reader);
            gotGoodsList.Add(goodsInfo);
        }
    }

    /// <summary>
    /// Ranks 1 to 4 are lifted far above all other ranks: rank 1 weighs 40001, rank 2 30002, rank 3
    /// 20003 and rank 4 10004. Any other rank weighs its own value, so rank 5 sorts before rank 0.
    /// </summary>
    protected void SortMember()
    {
        Func<int, int> rankWeight = (int rank) =>
        {
            switch (rank)
            {
                case 1: return rank + 40000;
                case 2: return rank + 30000;
                case 3: return rank + 20000;
                case 4: return rank + 10000;
                default: return rank;
            }
        };

        // Higher weight comes first. Equal weights fall back to higher score, and equal scores
        // fall back to higher fight.
        memberList.Sort((UnionMemberInfo memberA, UnionMemberInfo memberB) =>
        {
            int weightA = rankWeight(memberA.rank);
            int weightB = rankWeight(memberB.rank);
            if (weightA != weightB)
            {
                return weightB - weightA;
            }
            if (memberA.score == memberB.score)
            {
                return memberB.fight - memberA.fight;
            }
            return (int)(memberB.score - memberA.score);
        });
    }

    protected void SortScience()
    {
    }

    /// <summary>
    /// Gives OnSelfBuildingHelperFunc and OnBattleNumChange empty handlers and subscribes
    /// GetRecommendUnionList to the game-loaded notification.
    /// </summary>
    public static void Initialize()
    {
        OnSelfBuildingHelperFunc = (UnionHelperInfo info) => { };

        OnBattleNumChange = () => { };

        ANotifications.onGameLoaded += new ANotifications.OnGameLoadedHandler(GetRecommendUnionList);
    }

    //高配随机推荐联盟
    public static void GetRecommendUnionList()
    {
        // Asks for 20 entries. ReadUnionUI merges the reply into recommendUnionList.
        SendGetUnionListMessage(20);
    }

    /// <summary>
    /// Returns the first recommended union with an empty recruitCondition, meaning open recruiting.
    /// Returns null when the list is empty or every union has conditions.
    /// </summary>
    public static UnionBriefInfo SelectRecommendUnion()
    {
        for(int i = 0;i < recommendUnionList.Count; ++ i)
        {
            UnionBriefInfo briefInfo = recommendUnionList[i];
            if (briefInfo.recruitCondition == string.Empty)
            {
                return briefInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Replaces the shop list with the goods whose id exists in the Item table and drops the rest.
    /// The result is sorted by levelLimit ascending, so goods with lower level limits come first.
    /// </summary>
    [Net(1, 0, GameProtocol.SC_UNION_GOODS)]
    public static void ReadUnionGoods(NetStream reader)
    {
        shopGoodsInfoList.Clear();

        int num = reader.ReadInt32();

        for (int i = 0; i < num; ++i)
        {
            UnionGoodsInfo unionGoodsInfo = new UnionGoodsInfo();
            unionGoodsInfo.ReadFromNet(reader);
            Item item = ADataAtlasManager.GetDataWithTypeById<Item>(unionGoodsInfo.id);
            if (item != null)
            {
                shopGoodsInfoList.Add(unionGoodsInfo);
            }
        }

        shopGoodsInfoList.Sort((UnionGoodsInfo leftGoods, UnionGoodsInfo rightGoods) => { return leftGoods.levelLimit - rightGoods.levelLimit; });
    }

    [Net(1, 1, GameProtocol.SC_UNION_GOODS)]
    public static void ReadUnionGoods()
    { }

    /// <summary>
    /// Searches only recommendUnionList, not the search results, and returns null when the id is
    /// absent.
    /// </summary>
    public static UnionBriefInfo GetUnion(long uid)
    {
        for (int i = 0; i < recommendUnionList.Count; ++i)
        {
            UnionBriefInfo briefInfo = recommendUnionList[i];
            if (briefInfo.unionId == uid)
            {
                return briefInfo;
            }
        }
        return null;
    }

    public static void InvokeEnterUnionCallBack()
    {
        if (OnEnterUnionFunc != null)
        {
            OnEnterUnionFunc();
        }
    }

    /// <summary>
    /// Resets the battle count and closes each union dialog by name. It then refreshes city
    /// buildings and the HUD when those objects exist.
    /// </summary>
    public static void InvokeExitUnionCallBack()
    {
        UnionBattleNum = 0;
        AUIManager.CloseDialog("secondConfirmation_normal");
        AUIManager.CloseDialog("allianceHelpView");
        AUIManager.CloseDialog("alliance_storeBuy");
        AUIManager.CloseDialog("alliance_store");
        AUIManager.CloseDialog("allianceAppointOffice");
        AUIManager.CloseDialog("allianceMemberInfoView");
        AUIManager.CloseDialog("alliance_donateList");
        AUIManager.CloseDialog("alliance_appellation");
        AUIManager.CloseDialog("alliance_name");
        AUIManager.CloseDialog("AllianceSetView");
        AUIManager.CloseDialog("allianceApplyListView");
        AUIManager.CloseDialog("allianceMemberView");
        AUIManager.CloseDialog("allianceInfoCheckView");
        AUIManager.CloseDialog("allianceListView");
        AUIManager.CloseDialog("allianceUpgradeView");
        AUIManager.CloseDialog("allianceFlagView");
        AUIManager.CloseDialog("allianceManageView");
        AUIManager.CloseDialog("allianceView");
        if (CityMapManager.instance != null)
        {
            CityMapManager.RefreshAllBuilding();
        }
        if (ViewHUDLogic.Instance != null)
        {
            ViewHUDLogic.Instance.OnUserUnionUpdate();
        }
    }

    /// <summary>
    /// Rebuilds allUnionBuildingList for the main land. First every building defined by the land's
    /// Npccity config is created, then the states reported by the server are applied on top.
    /// Without a main land the list stays empty.
    /// </summary>
    public static void RefreshUnionBuildingConstructList()
    {
        allUnionBuildingList.Clear();
        UnionLandInfo mainLand = UserUnion.GetMainUnionLand();
        if (mainLand == null)
        {
            return;
        }

        List<UnionBuilding> serverBuildings = mainLand.unionBuildList;
        string landKey = mainLand.dataKey;
        Dictionary<string, Npccity> npcCityDic = ADataAtlasManager.GetDataWithType<Npccity>();
        foreach (Npccity npcCity in npcCityDic.Values)
        {
            // Only the Npccity whose id equals the land's dataKey is used.
            if (npcCity.id != landKey)
            {
                continue;
            }
            List<string> architecture = npcCity.Architecture;
            for (int i = 0; i < architecture.Count; ++i)
            {
                // Each Architecture entry has the form "name:level:count", and entries without
                // exactly three parts are skipped. For "X:2:3", the level data id is "X2" and
                // three local buildings are created from it.
                string[] parts = architecture[i].Split(':');
                if (parts.Length != 3)
                {
                    continue;
                }
                string buildingName = parts[0];
                int buildingLevel = int.Parse(parts[1]);
                int buildingCount = int.Parse(parts[2]);
                Worldbuildinglevel levelData = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(buildingName + buildingLevel.ToString());
                for (int j = 0; j < buildingCount; ++j)
                {
                    UnionBuilding building = new UnionBuilding();
                    building.ReadFormLocal(buildingName, levelData, buildingLevel);
                    allUnionBuildingList.Add(building);
                }
            }
        }

        // Server buildings are applied only when the main land lists at least one.
        if (serverBuildings != null && serverBuildings.Count > 0)
        {
            // Only the last SuperMine in the server list is kept here.
            UnionBuilding superMine = null;
            for (int i = 0; i < serverBuildings.Count; ++i)
            {
                UnionBuilding serverBuilding = serverBuildings[i];
                if (serverBuilding.buildType == UnionBuilding.UBuildingType.SuperMine)
                {
                    superMine = serverBuilding;
                }
                else if (serverBuilding.buildType == UnionBuilding.UBuildingType.Depot
                    || serverBuilding.buildType == UnionBuilding.UBuildingType.DefenseBuilding
                    || serverBuilding.buildType == UnionBuilding.UBuildingType.SpecialBuilding)
                {
                    // Copies the server state into the first local building with the same id and
                    // renames it to name plus position. The rename stops it from matching again,
                    // so a second server building with the same id goes to the next local copy.
                    for (int j = 0; j < allUnionBuildingList.Count; ++j)
                    {
                        UnionBuilding localBuilding = allUnionBuildingList[j];
                        if (localBuilding.id == serverBuilding.id)
                        {
                            localBuilding.id = string.Concat(serverBuilding.name, serverBuilding.position);
                            localBuilding.buildState = serverBuilding.buildState;
                            localBuilding.position = serverBuilding.position;
                            localBuilding.timer = serverBuilding.timer;
                            localBuilding.rangeX = serverBuilding.rangeX;
                            localBuilding.rangeY = serverBuilding.rangeY;
                            break;
                        }
                    }
                }
            }

            // Every local SuperMine whose id matches takes the server's state and is renamed. All
            // other local SuperMines are set to Lock.
            if (superMine != null)
            {
                for (int j = 0; j < allUnionBuildingList.Count; ++j)
                {
                    UnionBuilding localBuilding = allUnionBuildingList[j];
                    if (localBuilding.buildType != UnionBuilding.UBuildingType.SuperMine)
                    {
                        continue;
                    }
                    if (localBuilding.id == superMine.id)
                    {
                        localBuilding.id = string.Concat(superMine.name, superMine.position);
                        localBuilding.buildState = superMine.buildState;
                        localBuilding.position = superMine.position;
                        localBuilding.timer = superMine.timer;
                    }
                    else
                    {
                        localBuilding.buildState = UnionBuilding.UBuildingState.Lock;
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each build queue of the current city that holds a building (non-zero database id),
    /// refreshes that building's state display. The current city must be in cityDic and each queued
    /// building must have a scene object, or the indexing or .gameObject throws.
    /// </summary>
    public static void AddBuildingHelperIcon()
    {
        CityInfo cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        foreach (BuildQueueData queueData in cityInfo.buildQueueList)
        {
            if (queueData.buildingDataBaseID != 0)
            {
                ButtonBuilding.BuildingStateChange(queueData.buildingDataBaseID, Singleton<AHostDataBuffer>.Instance.GetBuilding(queueData.buildingDataBaseID).gameObject);
            }
        }
    }

    /// <summary>
    /// Resets union data on the client: recommendations, union tasks, the battle count, a new empty
    /// UserUnion and the first-receive flag.
    /// </summary>
    public static void ClearAllData()
    {
        UnionBattleNum = 0;
        recommendUnionList.Clear();
        ViewHUDLogic.hasRecommended = false;
        UnionTask.unionTasks.Clear();
        UnionTask.availablePrizeCount = 0;
        UserUnion = new UnionInfo();
        firstReceive = true;
    }

    public static void SendCreateUnionMessage(byte requestType, string unionName, string shortName)
    {
        // ReadCreateResult receives the outcome of this request.
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_CREATE_UNION);
            writer.WriteByte(requestType);
            writer.WriteString16(unionName);
            writer.WriteString16(shortName);
        }, () =>
        {
            ADebug.Log("SendCreateUnionMessage message has been send");
        });
    }

    /// <summary>
    /// A result byte of 0 counts as success. The action byte is passed to OnCreateUnionAction
    /// unchanged.
    /// </summary>
    [Net(0, 0, GameProtocol.SC_CREATE_RESULT)]
    public static void ReadCreateResult(NetStream reader)
    {
        byte result = reader.ReadByte();
        byte action = reader.ReadByte();
        if (OnCreateUnionAction != null)
            OnCreateUnionAction(action, result == 0);
    }

    [Net(0, 1, GameProtocol.SC_CREATE_RESULT)]
    public static void ReadCreateResult()
    { }

    public static void SendGetUnionListMessage(int count = 10)
    {

        string currentStr = string.Empty;
        if (recommendUnionList.Count > 0)
        {
            for (int i = 0; i < recommendUnionList.Count - 1; ++i)
            {
                UnionBriefInfo briefInfo = recommendUnionList[i];
                currentStr = currentStr + briefInfo.unionId + ",";
            }
            currentStr = currentStr + recommendUnionList[recommendUnionList.Count - 1].unionId;
        }

        // Writes an empty string field followed by the requested count.
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_GET_LIST);
            writer.WriteString16("");
            writer.WriteInt32(count);
        }, () =>
        {
            ADebug.Log("SendGetUnionListMessage message has been send");
        });
    }

    /// <summary>
    /// Parses the union UI reply. A zero result byte means success and is followed by the
    /// sub-command type. Both values are stored in UnionParams for the parameterless ReadUnionUI,
    /// and a non-zero result reads nothing more.
    /// </summary>
    [Net(0, 0, GameProtocol.SC_UNION_UI)]
    public static void ReadUnionUI(NetStream reader)
    {
        UnionParams.readUnionUITypeResult = reader.ReadByte();
        if (UnionParams.readUnionUITypeResult == 0)
        {
            int type = reader.ReadByte();
            UnionParams.readUnionUIType = type;
            switch (type)
            {
                case GameProtocol.UNION_UI_GET_LIST:
                    // Merges the reply into recommendUnionList keyed by shortName, with the
                    // dictionary seeded from the current entries. A reply entry with a new
                    // shortName is appended, and one with a known shortName replaces the first
                    // list entry that has it. For example, list [P, Q] with reply [Q', R] gives
                    // [P, Q', R].
                    Dictionary<string, UnionBriefInfo> briefInfoDict = new Dictionary<string, UnionBriefInfo>();
                    foreach (UnionBriefInfo briefInfo in recommendUnionList)
                    {
                        if (!briefInfoDict.ContainsKey(briefInfo.shortName))
                        {
                            briefInfoDict.Add(briefInfo.shortName, briefInfo);
                        }
                        else
                        {
                            briefInfoDict[briefInfo.shortName] = briefInfo;
                        }
                    }

                    int count = reader.ReadInt32();

                    for (int i = 0; i < count; ++i)
                    {
                        UnionBriefInfo unionBriefInfo = new UnionBriefInfo();
                        unionBriefInfo.ReadFromNet(reader);

                        if (!briefInfoDict.ContainsKey(unionBriefInfo.shortName))
                        {
                            recommendUnionList.Add(unionBriefInfo);
                            briefInfoDict.Add(unionBriefInfo.shortName, unionBriefInfo);
                        }
                        else
                        {
                            for (int j = 0; j < recommendUnionList.Count; ++j)
                            {
                                if (recommendUnionList[j].shortName == unionBriefInfo.shortName)
                                {
                                    recommendUnionList[j] = unionBriefInfo;
                                    break;
                                }
                            }
                        }
                    }

                    //将自己的联盟从推荐列表中移除

                    for (int i = 0; i < recommendUnionList.Count; ++i)
                    {
                        if (recommendUnionList[i].unionId == ANetModulesDataAtlas.userInfo.unionId)
                        {
                            recommendUnionList.RemoveAt(i);
                            break;
                        }
                    }
                    break;
                case GameProtocol.UNION_UI_SEARCH_BY_SHORT_NAME:
                case GameProtocol.UNION_UI_SEARCH_BY_ID:
                    {
                        // Both kinds of search replace searchUnionResult with the reply.
                        searchUnionResult.Clear();
                        int count2 = reader.ReadInt32();
                        for (int i = 0; i < count2; ++i)
                        {
                            UnionBriefInfo unionBriefInfo = new UnionBriefInfo();
                            unionBriefInfo.ReadFromNet(reader);
                            searchUnionResult.Add(unionBriefInfo);
                        }
                    }
                    break;
                case GameProtocol.UNION_UI_ENTER_UNION:
                    {
                        // Cate 1 carries an updated union summary, which replaces every matching
                        // entry in both recommendUnionList and searchUnionResult. Other cate
                        // values read nothing more here, and the parameterless overload treats
                        // them as a successful join.
                        int cate = reader.ReadInt32();
                        UnionParams.readUnionUICate = cate;
                        if (cate == 1)
                        {
                            UnionBriefInfo unionBriefInfo = new UnionBriefInfo();
                            unionBriefInfo.ReadFromNet(reader);
                            int listCount = recommendUnionList.Count;
                            for (int i = 0; i < listCount; ++i)
                            {
                                if (recommendUnionList[i].unionId == unionBriefInfo.unionId)
                                {
                                    recommendUnionList[i] = unionBriefInfo;
                                }
                            }
                            int searchResultCount = searchUnionResult.Count;
                            for (int i = 0; i < searchResultCount; ++i)
                            {
                                if (searchUnionResult[i].unionId == unionBriefInfo.unionId)
                                {
                                    searchUnionResult[i] = unionBriefInfo;
                                }
                            }
                        }
                    }
                    break;
                case GameProtocol.UNION_UI_Apply_VERIFY:
                case GameProtocol.UNION_UI_APPOINTMENT:
                case GameProtocol.UNION_UI_CHANGE_NAME:
                case GameProtocol.UNION_UI_JOIN_PREFENCE:
                case GameProtocol.UNION_UI_CHANGE_ICON:
                case GameProtocol.UNION_UI_LEVEL_UP:
                // For these sub-commands no payload is read. The stored type is all the
                // parameterless overload uses.
                case GameProtocol.UNION_UI_KICK:
                case GameProtocol.UNION_UI_NEED_HELP:
                    break;
                case GameProtocol.UNION_UI_EXIT:
                    // Leaving the union drops the stored union news.
                    unionNewsList.Clear();
                    break;
                case GameProtocol.UNION_UI_SEND_INVITE_DATA:
                    {
                        // Replaces the invite candidate list with the reply.
                        userBriefList.Clear();
                        int invitedUserCount = reader.ReadInt32();
                        for (int i = 0; i < invitedUserCount; ++i)
                        {
                            BriefUserInfo briefUserInfo = new BriefUserInfo();
                            briefUserInfo.ReadFromNet(reader);
                            userBriefList.Add(briefUserInfo);
                        }
                    }
                    break;
                case GameProtocol.UNION_UI_SEARCH_INVITE_DATA:
                    {
                        // Replaces the invite search results with the reply.
                        searchBriefList.Clear();
                        int invitedUserCount = reader.ReadInt32();
                        for (int i = 0; i < invitedUserCount; ++i)
                        {
                            BriefUserInfo briefUserInfo = new BriefUserInfo();
                            briefUserInfo.ReadFromNet(reader);
                            searchBriefList.Add(briefUserInfo);
                        }

                    }
                    break;
                case GameProtocol.UNION_UI_TECH_DONATE:
                case GameProtocol.UNION_UI_SCIENCE_LEVEL_UP:
                case GameProtocol.UNION_UI_UNION_BUY_GOODS:
                case GameProtocol.UNION_UI_MEMBER_BUY_GOODS:
                case GameProtocol.UNION_UI_MODIFY_MEMBER_TITLE:
                    break;
                case GameProtocol.UNION_UI_GET_UNION_MEMBER_LIST:
                    {
                        // A new SearchedUnion is created for each reply, so anything holding the
                        // previous one keeps its old members.
                        searchedUnion = new SearchedUnion();
                        searchedUnion.ReadFromNet(reader);
                    }
                    break;
                // No payload is read for these types.
                case GameProtocol.UNION_UI_INVITE_USER_ID:
                case 25:
                    break;
                case GameProtocol.UNION_UI_UNION_LAND_INFO:
                    {
                        // Replaces the land list and rebuilds the union building list from it.
                        UserUnion.unionLandList.Clear();
                        int unionLandCount = reader.ReadInt32();
                        for (int i = 0; i < unionLandCount; ++i)
                        {
                            UnionLandInfo unionLandInfo = new UnionLandInfo();
                            unionLandInfo.ReadFromNet(reader);
                            UserUnion.unionLandList.Add(unionLandInfo);
                        }

                        RefreshUnionBuildingConstructList();
                        break;
                    }
                case GameProtocol.UNION_UI_HELP_OTHER:
                case GameProtocol.UNION_UI_HELP_ALL_MSG:
                    break;
            }
        }
    }

    /// <summary>
    /// Raises the callback for the sub-command stored by the reader overload, and only when the
    /// stored result was zero. It depends on that overload having run for the same message.
    /// </summary>
    [Net(0, 1, GameProtocol.SC_UNION_UI)]
    public static void ReadUnionUI()
    {
        int state = UnionParams.readUnionUITypeResult;
        if (state == 0)
        {
            int type = UnionParams.readUnionUIType;
            switch (type)
            {
                case GameProtocol.UNION_UI_GET_LIST:
                    if (OnUnionListDataUpdate != null)
                    {
                        OnUnionListDataUpdate();
                    }
                    break;
                case GameProtocol.UNION_UI_SEARCH_BY_SHORT_NAME:
                case GameProtocol.UNION_UI_SEARCH_BY_ID:
                    if (OnSearchUnionListDataUpdate != null)
                    {
                        OnSearchUnionListDataUpdate();
                    }
                    break;
                case GameProtocol.UNION_UI_ENTER_UNION:
                    // Cate 1 only refreshes views. Any other cate shows the joined tip, whose
                    // confirm action opens the alliance view, and adds help icons to queued
                    // buildings.
                    int cate = UnionParams.readUnionUICate;
                    if (cate == 1)
                    {
                        if (OnUnionDataUpdate != null)
                        {
                            OnUnionDataUpdate();
                        }
                    }
                    else
                    {
                        ACommonDialogUtils.Instance.ShowInternationalTip("msg_joined_in_union", (Dialog d) =>
                        {
                            ACustomExpression.ShowView(new string[] { "allianceView", "defalut" });
                        }, null, "");
                        AddBuildingHelperIcon();
                    }
                    break;
                case GameProtocol.UNION_UI_Apply_VERIFY:

                    break;
                case GameProtocol.UNION_UI_CHANGE_NAME:
                    if (OnNameChangeSuccessUpdate != null)
                    {
                        OnNameChangeSuccessUpdate();
                    }
                    break;
                case GameProtocol.UNION_UI_CHANGE_ICON:
                    if (OnFlagChangeSuccessUpdate != null)
                    {
                        OnFlagChangeSuccessUpdate();
                    }
                    break;
                case GameProtocol.UNION_UI_LEVEL_UP:
                    if (OnLevelUpSuccessUpdate != null)
                    {
                        OnLevelUpSuccessUpdate();
                    }
                    break;
                case GameProtocol.UNION_UI_JOIN_PREFENCE:
                    if (OnRecruitSuccessUpdate != null)
                    {
                        OnRecruitSuccessUpdate();
                    }
                    break;
                case GameProtocol.UNION_UI_APPOINTMENT:
                    if (OnAppointSuccessUpdate != null)
                    {
                        OnAppointSuccessUpdate();
                    }
                    break;
                case GameProtocol.UNION_UI_NEED_HELP:
                    if (OnClickAssistanceSuccessUpdate != null)
                    {
                        OnClickAssistanceSuccessUpdate();
                    }
                    break;
                case GameProtocol.UNION_UI_KICK:
                    if (OnKickSuccessUpdate != null)
                    {
                        OnKickSuccessUpdate();
                    }
                    break;
                case GameProtocol.UNION_UI_EXIT:

                    break;
                case GameProtocol.UNION_UI_SEND_INVITE_DATA:
                    if (OnUserBriefDataUpdate != null)
                    {
                        OnUserBriefDataUpdate();
                    }
                    break;
                case GameProtocol.UNION_UI_SEARCH_INVITE_DATA:
                    if (OnSearchUserBriefDataUpdate != null)
                    {
                        OnSearchUserBriefDataUpdate();
                    }
                    break;
                case GameProtocol.UNION_UI_INVITE_USER_ID:

                    break;
                case GameProtocol.UNION_UI_TECH_DONATE:
                    {
                        if (OnTechDonateSuccessUpdate != null)
                        {
                            OnTechDonateSuccessUpdate();
                        }
                        break;
                    }
                case GameProtocol.UNION_UI_SCIENCE_LEVEL_UP:
                    {
                        if (OnScienceLevelUpUpdate != null)
                        {
                            OnScienceLevelUpUpdate();
                        }
                        break;
                    }
                case GameProtocol.UNION_UI_UNION_BUY_GOODS:
                    {
                        if (OnUnionBuyGoodsSuccessUpdate != null)
                        {
                            OnUnionBuyGoodsSuccessUpdate();
                        }
                        break;
                    }
                case GameProtocol.UNION_UI_MEMBER_BUY_GOODS:
                    {
                        if (OnMemberByGoodsSuccessUpdate != null)
                        {
                            OnMemberByGoodsSuccessUpdate();
                        }
                        break;
                    }
                case GameProtocol.UNION_UI_MODIFY_MEMBER_TITLE:
                    {
                        if (OnModifyMemberTitleSuccess != null)
                        {
                            OnModifyMemberTitleSuccess();
                        }
                        break;
                    }
                case GameProtocol.UNION_UI_GET_UNION_MEMBER_LIST:
                    {
                        if (OnGetUnionMemberListSuccess != null)
                        {
                            OnGetUnionMemberListSuccess();
                        }
                        break;
                    }
                // Closes the general-use window, then refreshes whichever item views are open.
                // Item details close when the item is gone and refresh otherwise. The backpack
                // cell plays back_icon2 when the item remains and back_icon when it is gone, and
                // the backpack list refreshes after a 1.5 second DOTween delay. An open union
                // store list is refreshed too.
                case 25:
                    {
                        if (AUIManager.openedDialogs.ContainsKey("generaUseWindow"))
                        {
                            AUIManager.CloseDialog("generaUseWindow");
                        }
                        GameItem item;
                        if (AUIManager.openedDialogs.ContainsKey("itemMoreInfo"))
                        {
                            if (!ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(ViewItemMoreInfoLogic.gameItemInfo.id, out item))
                            {
                                AUIManager.CloseDialog("itemMoreInfo");
                            }
                            else
                            {
                                ViewItemMoreInfoLogic.instance.RefreshDataBind();
                            }
                        }
                        if (AUIManager.openedDialogs.ContainsKey("backpack"))
                        {
                            ViewBackpackCellMapper cellMapper;
                            if (ViewBackpackItemAdapter.backpackCellDic.TryGetValue(ViewGeneraUseLogic.gameItemInfo.id, out cellMapper))
                            {
                                Animator anim = cellMapper.cellIcon.GetComponent<Animator>();
                                anim.enabled = true;
                                if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(ViewGeneraUseLogic.gameItemInfo.id, out item))
                                {
                                    anim.ReWindAndPlay("back_icon2");
                                }
                                else
                                {
                                    anim.ReWindAndPlay("back_icon");

                                }
                            }
                            DG.Tweening.DOTween.Sequence().AppendInterval(1.5f).AppendCallback(delegate () { ViewBackpackLogic.BackPackRefresh(); }).Play();
                        }

                        if (AUIManager.openedDialogs.ContainsKey("alliance_store"))
                        {
                            ViewUnionStoreLogic.Instance.storeListView.RefreshData(null);
                        }
                        break;
                    }
                case GameProtocol.UNION_UI_UNION_LAND_INFO:
                    {
                        // The reader overload has already rebuilt the list; it is rebuilt again
                        // here, before OnUnionLandUpdate is raised.
                        RefreshUnionBuildingConstructList();
                        if (OnUnionLandUpdate != null)
                        {
                            OnUnionLandUpdate();
                        }
                        break;
                    }
                case GameProtocol.UNION_UI_HELP_OTHER:
                case GameProtocol.UNION_UI_HELP_ALL_MSG:
                {
                    if (OnHelpRequestReceived != null)
                    {
                        OnHelpRequestReceived();
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Loads the snapshot into the shared UserUnion and copies its id onto the user.
    /// </summary>
    [Net(1, 0, GameProtocol.SC_UNION_INFO)]
    public static void ReadUserUnionInfo(NetStream reader)
    {
        UserUnion.ReadFromNet(reader);
        ANetModulesDataAtlas.userInfo.unionId = UserUnion.unionId;
    }

    [Net(1, 1, GameProtocol.SC_UNION_INFO)]
    public static void ReadUserUnionInfo()
    {
        // A tip is shown only when the previous level is known (above 0), the new level is higher
        // and this is not the first union info received. For example, previous 3 and current 4
        // shows the tip, but previous 0 does not.
        if (UnionParams.unionPreviousLevel > 0 && UnionParams.unionCurrentLevel > UnionParams.unionPreviousLevel)
        {
            if (!firstReceive && ViewHUDLogic.Instance != null)
            {
                ViewHUDLogic.Instance.ShowTip("get_union_information", UnionParams.unionCurrentLevel);
            }
        }
        // Help lists and building bubbles are refreshed after every snapshot, since the snapshot
        // replaced helperInfoList.
        UserUnion.UpdateHelperList(true);
        UserUnion.UpdateBuildingHelpBubble();
        firstReceive = false;
        if (OnUserUnionInfoDataUpdate != null)
        {
            OnUserUnionInfoDataUpdate();
        }
    }

    [Net(1, 0, GameProtocol.SC_UNION_MEMBER_DYNAMIC)]
    public static void ReadUserUnionMemberInfo(NetStream reader)
    {
        // Views are notified by the parameterless overload once the change has been applied.
        UserUnion.ReadMemberFromNet(reader);
    }

    [Net(1, 1, GameProtocol.SC_UNION_MEMBER_DYNAMIC)]
    public static void ReadUserUnionMemberInfo()
    {
        if (OnUnionMemberDataUpdate != null)
        {
            OnUnionMemberDataUpdate();
        }
    }

    [Net(1, 0, GameProtocol.SC_UNION_HELPER)]
    public static void ReadUnionHelperInfo(NetStream reader)
    {
        UserUnion.ReadHelperInfoFromNet(reader);
    }

    [Net(1, 1, GameProtocol.SC_UNION_HELPER)]
    public static void ReadUnionHelperInfo()
    {
        // Only an update operation can set the tip flag. The helper name is shown once and the
        // flag is cleared.
        if (UnionParams.readHelperInfoFromNetOperate == 2)
        {
            if (UnionParams.readHelperInfoFromNetNeedTip)
            {
                if (ViewHUDLogic.Instance != null)
                {
                    ViewHUDLogic.Instance.ShowTip("get_union_help_information", UnionParams.readHelperInfoFromNetHelperName);
                }
                UnionParams.readHelperInfoFromNetNeedTip = false;
            }
        }



        if (OnHelpInfoDataUpdate != null)
        {
            OnHelpInfoDataUpdate();
        }
        //更新自己的建筑帮助信息
        UserUnion.UpdateHelperList(true);
    }

    public static void EnterWorldMap()
    {
        UpdateTargetPrefab();
    }

    /// <summary>
    /// Shows the flag at the union target when the player is in a union and target is not -1, and
    /// otherwise hides it if it was created. The position is the target's tile in world space,
    /// raised by half a tile height.
    /// </summary>
    public static void UpdateTargetPrefab()
    {
        if (ANetModulesDataAtlas.userInfo.unionId != 0)
        {
            if (UserUnion.target != -1)
            {
                if (targetPrefab == null)
                {
                    targetPrefab = GameObject.Instantiate(AResource.Load<GameObject>("default/Game/Effects/TX_qizhi")) as GameObject;
                }
                targetPrefab.SetActive(true);
                targetPrefab.transform.position = MapTool.Tile2World(MapTool.Position2Coordinate(UserUnion.target));
                targetPrefab.transform.position += new Vector3(0, ATiledMap.Instance.worldMap.tileheight / 2f, 0);
            }
            else
            {
                if (targetPrefab != null)
                {
                    targetPrefab.SetActive(false);
                }
            }
        }
        else
        {
            if (targetPrefab != null)
            {
                targetPrefab.SetActive(false);
            }
        }
    }

    public static void ExitWorldMap()
    {
        // The flag is only hidden, so EnterWorldMap can reuse the same object.
        if (targetPrefab != null)
        {
            targetPrefab.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the chosen player's details into the shared selectedUnionPlayerInfo and notifies at
    /// once, instead of from the parameterless overload.
    /// </summary>
    [Net(0, 0, GameProtocol.SC_OTHER_PLAYER_DETAIL)]
    public static void GetOtherPlayerDetail(NetStream reader)
    {
        selectedUnionPlayerInfo.ReadFromNet(reader);
        if(OnOtherPlayerDetailUpdate != null)
        {
            OnOtherPlayerDetailUpdate();
        }
    }
    [Net(0, 1, GameProtocol.SC_OTHER_PLAYER_DETAIL)]
    public static void GetOtherPlayerDetail()
    {
    }

    public static void SendJoinUnionMessage(long unionId)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_ENTER_UNION);
            writer.WriteInt64(unionId);
        }, () =>
        {
            ADebug.Log("SendJoinUnionMessage message has been send");
        });
    }

    public static void SendVerifyJoinMessage(long uid, bool apply)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_Apply_VERIFY);
            // The decision is written as one byte, 1 to accept and 0 to refuse, before the
            // applicant's id.
            writer.WriteByte((byte)(apply ? 1 : 0));
            writer.WriteInt64(uid);
        }, () =>
        {
            ADebug.Log("SendVerifyJoinMessage message has been send");
        });
    }

    public static void SendSearchUnionMessage(string searchName)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_SEARCH_BY_SHORT_NAME);
            writer.WriteString16(searchName);
        }, () =>
        {
            ADebug.Log("SendSearchUnionMessage message has been send");
        });
    }

    public static void SendSearchUnionByIDMessage(long unionID)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_SEARCH_BY_ID);
            writer.WriteInt64(unionID);
        }, () =>
        {
            ADebug.Log("SendSearchUnionByIDMessage message has been send");
        });
    }

    public static void SendAppointMessage(int officialLevel, long uid)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            // Levels above 5 are sent as 5, so 7 is written as 5. The clamp runs inside the writer
            // and changes the captured parameter.
            if (officialLevel >= 5)
            {
                officialLevel = 5;
            }
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_APPOINTMENT);
            writer.WriteInt32(officialLevel);
            writer.WriteInt64(uid);
        }, () =>
        {
            ADebug.Log("SendAppointMessage message has been send");
        });
    }

    public static void SendModifyNameMessage(int type, string name)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_CHANGE_NAME);
            writer.WriteByte((byte)type);
            writer.WriteString16(name);
        }, () =>
        {
            ADebug.Log("SendModifyNameMessage message has been send");
        });
    }

    /// <summary>
    /// When open is true, an empty condition is sent, which isOpenRecruit and ReadFromNet read as
    /// open recruiting. Otherwise the condition holds the required CityCenter level and fight.
    /// ReadFromNet later reads these back as its second and third numbers.
    /// </summary>
    public static void SendModifyRecruitMessage(bool open, int level, long fight)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_JOIN_PREFENCE);
            string requireStrig = string.Empty;
            if (open == false)
            {
                requireStrig = string.Format(@"getBuilding('uid','0','CityCenter')>={0}&&getFight('uid')>={1}", level, fight);
            }
            writer.WriteString16(requireStrig);
        }, () =>
        {
            ADebug.Log("SendModifyRecruitMessage message has been send");
        });
    }

    public static void SendModifyFlagMessage(string iconid)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_CHANGE_ICON);
            writer.WriteString16(iconid);
        }, () =>
        {
            ADebug.Log("SendModifyFlagMessage message has been send");
        });
    }

    public static void SendLevelUpMessage()
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_LEVEL_UP);
        }, () =>
        {
            ADebug.Log("SendLevelUpMessage message has been send");
        });
    }

    public static void SendKickMemberMessage(long joyid)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_KICK);
            writer.WriteInt64(joyid);
        }, () =>
        {
            ADebug.Log("SendKickMemberMessage message has been send");
        });
    }

    /// <summary>
    /// Only the sub-command is sent. The client state is reset by ReadExitUnionHander when the exit
    /// message arrives.
    /// </summary>
    public static void SendExitUnionMessage()
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_EXIT);
        }, () =>
        {
            ADebug.Log("SendExitUnionMessage message has been send");
        });
    }

    [Net(1, 0, GameProtocol.SC_EXIT_UNION)]
    public static void ReadExitUnionHander(NetStream reader)
    {
        string msg = reader.ReadString16();
        // Clears the user's union id and replaces UserUnion with an empty instance, which drops
        // every per-union list.
        ANetModulesDataAtlas.userInfo.unionId = 0;
        UserUnion = new UnionInfo();
    }

    [Net(1, 1, GameProtocol.SC_EXIT_UNION)]
    public static void ReadExitUnionHander()
    {
        // OnExitUnionFunc runs from this overload and sees the state left by the reader overload.
        if (OnExitUnionFunc != null)
        {
            OnExitUnionFunc();
        }
    }

    public static void SendGetInviteUserListMessage(int count = 10)
    {

        string currentStr = string.Empty;
        if (userBriefList.Count > 0)
        {
            for (int i = 0; i < userBriefList.Count - 1; ++i)
            {
                BriefUserInfo briefInfo = userBriefList[i];
                currentStr = currentStr + briefInfo.joyId + ",";
            }
            currentStr = currentStr + userBriefList[userBriefList.Count - 1].joyId;
        }

        // Writes an empty string field followed by the requested count. The reply replaces
        // userBriefList.
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_SEND_INVITE_DATA);
            writer.WriteString16("");
            writer.WriteInt32(count);
        }, () =>
        {
            ADebug.Log("SendGetInviteUserListMessage message has been send");
        });
    }

    public static void SendInviteSearchUserListMessage(string searchName)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_SEARCH_INVITE_DATA);
            writer.WriteString16(searchName);
        }, () =>
        {
            ADebug.Log("SendInviteSearchUserListMessage message has been send");
        });
    }

    public static void SendInviteMessage(long joyid)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_INVITE_USER_ID);
            writer.WriteInt64(joyid);
        }, () =>
        {
            ADebug.Log("SendInviteMessage message has been send");
        });
    }

    public static void SendClearDonationCDRequest()
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_CLEAR_TECH_CD);
        }, () =>
        {
            ADebug.Log("Clear Donation CD Request message has been send");
        });
    }

    /// <summary>
    /// Requests union help for one building, identified by city and database id. Both bubble
    /// methods call this from their one-shot click handler.
    /// </summary>
    public static void SendNeedHelperMessage(int cityid, long buildid)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_NEED_HELP);
            writer.WriteInt32(cityid);
            writer.WriteInt64(buildid);
        }, () =>
        {
            ADebug.Log("SendNeedHelperMessage message has been send");
        });
    }

    public static void SendUnionHelperOtherMessage(long helpid)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_HELP_OTHER);
            writer.WriteInt64(helpid);
        }, () =>
        {
            ADebug.Log(string.Format("YOU HELPED {0}", helpid));
        });
    }

    public static void SendUnionHelpAllMessage(string str)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_HELP_ALL_MSG);
            writer.WriteString16(str);
        }, () =>
        {
            ADebug.Log("SendUnionHelperOtherMessage message has been send");
        });
    }


    public static void SendUnionBuyGoodsMessage(string goodsid, int count)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_UNION_BUY_GOODS);
            writer.WriteString16(goodsid);
            writer.WriteInt32(count);
        }, () =>
        {
            ADebug.Log("SendUnionBuyGoodsMessage message has been send");
        });
    }

    public static void SendMemberBuyUnionGoodsMessage(string goodsid, int count)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_MEMBER_BUY_GOODS);
            writer.WriteString16(goodsid);
            writer.WriteInt32(count);
        }, () =>
        {
            ADebug.Log("SendMemberBuyUnionGoodsMessage message has been send");
        });
    }

    public static void SendModfiyUnionMemberTitleMessage(Dictionary<int,string> rankDic)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_MODIFY_MEMBER_TITLE);
            // Writes the entry count, then each rank id with its title in dictionary enumeration
            // order.
            int rankCount = rankDic.Count;
            writer.WriteInt32(rankCount);
            foreach(KeyValuePair<int,string> kvp in rankDic)
            {
                int id = kvp.Key;
                string value = kvp.Value;

                writer.WriteInt32(id);
                writer.WriteString16(value);
            }
        }, () =>
        {
            ADebug.Log("SendModfiyUnionMemberTitleMessage message has been send");
        });
    }


    public static void SendGetUnionMemberList(long unionId)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_GET_UNION_MEMBER_LIST);
            writer.WriteInt64(unionId);
        }, () =>
        {
            ADebug.Log("SendGetUnionMemberList message has been send");
        });
    }

    public static void SendDonateMessage(string scienceid, int donateid)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_TECH_DONATE);
            writer.WriteString16(scienceid);
            writer.WriteInt32(donateid);
        }, () =>
        {
            ADebug.Log("SendDonateMessage message has been send");
        });
    }

    public static void SendScienceLevelUpMessage(string scienceid)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_SCIENCE_LEVEL_UP);
            writer.WriteString16(scienceid);
        }, () =>
        {
            ADebug.Log("SendScienceLevelUpMessage message has been send");
        });
    }

    public static void SendGetUnionBattleInfoListMessage()
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            // Only the protocol id is sent.
            writer.WriteInt32(GameProtocol.CS_UNION_BATTLE_INFOS);
        }, () =>
        {
            ADebug.Log("SendGetUnionBattleInfoListMessage message has been send");
        });
    }

    [Net(0, 0, GameProtocol.SC_UNION_BATTLE_INFOS)]
    public static void ReadUnionBattleInfoHander(NetStream reader)
    {
        // The list is cleared before the type byte is checked. For a non-zero type, nothing else
        // is read and no callback fires.
        battleInfoList.Clear();

        int type = reader.ReadByte();
        if (type == 0)
        {
            int battleCount = reader.ReadInt32();
            for (int i = 0; i < battleCount; ++i)
            {
                UnionBattleInfo battleInfo = new UnionBattleInfo();
                battleInfo.ReadFromNet(reader);

                // Battles without an attack leader are skipped and get no timer.
                ArmyGridMember leaderGrid = battleInfo.GetAttackLeader();
                if (leaderGrid == null)
                {
                    continue;
                }

                // Type 0 uses the leader's build timer. Other types use the leader's timer while
                // state is 0 and the battle's own timer otherwise.
                BuildingTimer leaderTimer = null;
                if (battleInfo.type == 0)
                {
                    leaderTimer = battleInfo.GetAttackLeader().GetBuildTimer();
                }
                else
                {
                    if (battleInfo.state == 0)
                    {
                        leaderTimer = leaderGrid.GetBuildTimer();
                    }
                    else
                    {
                        leaderTimer = battleInfo.timer;
                    }
                }

                battleInfoList.Add(battleInfo);
                // Type 1 battles are registered under two timer types and other battles under one.
                // A type 1 battle in state 0 whose defending team is the player's own also gets a
                // third.
                if (battleInfo.type == 1)
                {
                    GameTimerManager.Add(battleInfo.GetBattleID(), leaderTimer, GameTimerType.AllianceJiJie);
                    GameTimerManager.Add(battleInfo.GetBattleID(), leaderTimer, GameTimerType.AllianceJiJie2);
                }
                else
                {
                    GameTimerManager.Add(battleInfo.GetBattleID(), leaderTimer, GameTimerType.AllianceJiJie);

                }

                if (battleInfo.type == 1 && battleInfo.state == 0 && battleInfo.IsSelfTeamDefense())
                {
                    GameTimerManager.Add(battleInfo.GetBattleID(), leaderTimer, GameTimerType.AllianceJiJie3);
                }
            }

            if (OnUserUnionBattleInfoUpdate != null)
            {
                OnUserUnionBattleInfoUpdate();
            }
        }
    }

    [Net(0, 1, GameProtocol.SC_UNION_BATTLE_INFOS)]
    public static void ReadUnionBattleInfoHander()
    { }

    [Net(0, 0, GameProtocol.SC_UNION_BUILDING_Operate)]
    public static void ReadUnionBuildOperate(NetStream reader)
    {
        // A success state (0) with a current state from 0 to 3 marks the world map dirty. Any
        // other combination does nothing.
        int state = reader.ReadByte();
        int curState = reader.ReadByte();
        if (state == 0)
        {
            if (curState == 0)
            {
                AWorldMapLogic.instance.SetMapDirty(true);
            }
            else if (curState == 1)
            {
                AWorldMapLogic.instance.SetMapDirty(true);
            }
            else if (curState == 2)
            {
                AWorldMapLogic.instance.SetMapDirty(true);
            }
            else if (curState == 3)
            {
                AWorldMapLogic.instance.SetMapDirty(true);
            }
        }
    }

    [Net(0, 1, GameProtocol.SC_UNION_BUILDING_Operate)]
    public static void ReadUnionBuildOperate()
    { }

    /// <summary>
    /// Splits the records by type: members' shop records, the union's shop records, battle reports
    /// and general news. Other types are dropped. Shop and battle lists are always cleared, but
    /// news is cleared only when the message holds at least one record.
    /// </summary>
    [Net(1, 0, GameProtocol.SC_UNION_RECORDS)]
    public static void ReadUnionRecords(NetStream reader)
    {
        UserUnion.memberBuyRecordList.Clear();
        UserUnion.unionBuyRecordList.Clear();
        battleReportList.Clear();
        int recordCount = reader.ReadInt32();
        if (recordCount != 0)
        {
            unionNewsList.Clear();
        }

        for (int i = 0; i < recordCount; ++i)
        {
            UnionRecord record = new UnionRecord();
            record.ReadFromNet(reader);
            if (record.recordType == UnionRecord.RecordType.UNIONSHOP_SELF || record.recordType == UnionRecord.RecordType.UNION_PLAYER_SELL)
            {
                UserUnion.memberBuyRecordList.Add(record);
            }
            else if (record.recordType == UnionRecord.RecordType.UNIONSHOP_TEAM)
            {
                UserUnion.unionBuyRecordList.Add(record);
            }
            else if (record.recordType == UnionRecord.RecordType.UNIONBATTLE_REPORT)
            {
                UnionBattleReport battleReport = new UnionBattleReport();
                battleReport.LoadFromReport(record);
                battleReportList.Add(battleReport);
            }
            else if (record.recordType == UnionRecord.RecordType.UNION_GENERAL_RECORD)
            {
                unionNewsList.Add(record);
            }
        }

        // Each list is reversed at the end, so records added here end up in the reverse of message
        // order.
        unionNewsList.Reverse();
        UserUnion.memberBuyRecordList.Reverse();
        UserUnion.unionBuyRecordList.Reverse();
        battleReportList.Reverse();
    }

    [Net(1, 1, GameProtocol.SC_UNION_RECORDS)]
    public static void ReadUnionRecords()
    {
        if (OnUnionNewsUpdate != null)
        {
            OnUnionNewsUpdate();
        }
    }

    /// <summary>
    /// Clears the union browsing and invite lists plus the searched union's members, and removes
    /// the OnUnionDataUpdate and OnUserBriefDataUpdate callbacks.
    /// </summary>
    public static void OnExistUI()
    {
        recommendUnionList.Clear();
        searchUnionResult.Clear();
        userBriefList.Clear();
        searchBriefList.Clear();
        searchedUnion.lookMemberInfoList.Clear();
        OnUnionDataUpdate = null;

        OnUserBriefDataUpdate = null;
    }

    [Net(1, 0, GameProtocol.SC_UNION_HELP_INFO)]
    public static void ReadUnionScienceInfo(NetStream reader)
    {
        // Loads science info into UserUnion for this protocol. The parameterless overload then
        // raises OnScienceInfoDataUpdate.
        UserUnion.ReadScienceInfo(reader);
    }

    [Net(1, 1, GameProtocol.SC_UNION_HELP_INFO)]
    public static void ReadUnionScienceInfo()
    {
        if (OnScienceInfoDataUpdate != null)
        {
            OnScienceInfoDataUpdate();
        }
    }

    [Net(1, 0, GameProtocol.SC_UNION_HELP_DONATION)]
    public static void ReadUnionScienceDonationInfo(NetStream reader)
    {
        // Merges per-science donation lists into UserUnion. The parameterless overload then raises
        // OnScienceDonationDataUpdate.
        UserUnion.ReadScienceDonationInfo(reader);
    }

    [Net(1, 1, GameProtocol.SC_UNION_HELP_DONATION)]
    public static void ReadUnionScienceDonationInfo()
    {
        if (OnScienceDonationDataUpdate != null)
        {
            OnScienceDonationDataUpdate();
        }
    }

    public static void SendUnionBuildingOperate(UNION_BUILD_COMMAND buildType, int position,int citypos = 0, string param = "")
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_BUILDING_Operate);
            writer.WriteByte((byte)buildType);
            // Create writes the city position, the position and param. Level-up, remove and
            // cancel-remove write only the position, and any other command sends the command byte
            // alone.
            switch(buildType)
            {
                case UNION_BUILD_COMMAND.UNION_BUILD_CREATE:
                    writer.WriteInt32(citypos);
                    writer.WriteInt32(position);
                    writer.WriteString16(param);
                    break;
                case UNION_BUILD_COMMAND.UNION_BUILD_LEVEL_UP:
                case UNION_BUILD_COMMAND.UNION_BUILD_REMOVE:
                case UNION_BUILD_COMMAND.UNION_BUILD_CANCEL_REMOVE:
                    writer.WriteInt32(position);
                    break;
            }
        }, () =>
        {
            ADebug.Log("SendUnionBuildingOperate message has been send");
        });
    }


    public static void SendGetOtherPlayerDetail(long joyID)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_OTHER_PLAYER_DETAIL);
            writer.WriteInt64(joyID);
        }, () =>
        {
            ADebug.Log("SendGetUnionBattleInfoListMessage message has been send");
        });
        // The SpinnerSun dialog is deactivated right after SocketGameSend is called. The reply
        // fills selectedUnionPlayerInfo.
        AUIManager.SetDialogActive("SpinnerSun", false);
    }


    public static void SendGetUnionLand()
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_UNION_LAND_INFO);
        }, () =>
        {
            ADebug.Log("SendGetUnionLand message has been send");
        });
    }


    public static void SendGetUnionGift()
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            // gainedExp is reset and summed from each gift item's giftpoints inside the writer, so
            // it is set when the message is written. Every gift's itemId must exist in the Item
            // table.
            ViewUnionGiftLogic.gainedExp = 0;
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_GET_UNION_GIFT);
            writer.WriteInt32(ViewUnionGiftLogic.gifts.Count);
            for (int i = 0; i < ViewUnionGiftLogic.gifts.Count; ++i)
            {
                writer.WriteString16(ViewUnionGiftLogic.gifts[i].id);
                Item item = ADataAtlasManager.GetDataWithTypeById<Item>(ViewUnionGiftLogic.gifts[i].itemId);
                ViewUnionGiftLogic.gainedExp += item.giftpoints;
            }
        }, () =>
        {
            ADebug.Log("SendGetUnionGift message has been send");
        });
    }

    public static void SendGetUnionGiftUpgrade()
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            ViewUnionGiftLogic.gainedExp = 0;
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_GET_UNION_GIFT_UPGRADE);
        }, () =>
        {
            ADebug.Log("SendGetUnionGiftUpgrade message has been send");
            // The gift list is cleared in the sent callback, not when the request is built.
            ViewUnionGiftLogic.gifts.Clear();
        });
    }

    public static void SendDeleteUnionGift()
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            ViewUnionGiftLogic.gainedExp = 0;
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_DELETE_UNION_GIFT);
            // deleteAll selects which list is sent: canDeleteGifts when set, ready2DeleteGifts
            // otherwise. The chosen list's count and ids are written.
            if (!ViewUnionGiftLogic.deleteAll)
            {
                writer.WriteInt32(ViewUnionGiftLogic.ready2DeleteGifts.Count);
                for (int i = 0; i < ViewUnionGiftLogic.ready2DeleteGifts.Count; ++i)
                {
                    writer.WriteString16(ViewUnionGiftLogic.ready2DeleteGifts[i].id);
                }
            }
            else
            {
                writer.WriteInt32(ViewUnionGiftLogic.canDeleteGifts.Count);
                for (int i = 0; i < ViewUnionGiftLogic.canDeleteGifts.Count; ++i)
                {
                    writer.WriteString16(ViewUnionGiftLogic.canDeleteGifts[i].id);
                }

            }
        }, () =>
        {
            ADebug.Log("SendDeleteUnionGift message has been send");
        });
    }

    public static void SendGetUnionGiftPackage()
    {
        // Writes the same protocol and sub-command as SendGetUnionGiftUpgrade but leaves the gift
        // list unchanged.
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            ViewUnionGiftLogic.gainedExp = 0;
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(GameProtocol.UNION_UI_GET_UNION_GIFT_UPGRADE);
        }, () =>
        {
            ADebug.Log("SendGetUnionGift message has been send");
        });
    }
}
