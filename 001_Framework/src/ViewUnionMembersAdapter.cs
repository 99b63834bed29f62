/*
 * Drives a five-group collapsible member list in which each group (main cell) is one rank, and its
 * minor cells show the members that ViewUnionMembersLogic has already sorted into the static
 * rankCounts lists. InitializeMembers builds each group's capacity string from the Alliance config
 * and the union's maxSize. FillItemData then shows each capacity as "count/limit" in the group
 * title. Groups 0 to 3 pack two members per row into ViewUnionMembersMapperPlus cells, while group
 * 4 has one leading row followed by one ViewUnionMembersMapper row per member. rankCounts and
 * alliance must both be set before Initialize runs, because every method here indexes them
 * directly.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewUnionMembersAdapter : ListViewAdapter
{
    /// <summary>
    /// Title icon ids by group index, so group 0 shows the rank5 icon and group 4 the rank1 icon.
    /// </summary>
    public static string[] rankIcons = new string[] { "titleBar_oc_rank5", "titleBar_oc_rank4", "titleBar_oc_rank3", "titleBar_oc_rank2", "titleBar_oc_rank1" };
    /// <summary>
    /// One member list per group, indexed like the cells. Entries are null until
    /// ViewUnionMembersLogic replaces each with a new list, so every method reading them must run
    /// after that.
    /// </summary>
    public static List<UnionMemberInfo>[] rankCounts = new List<UnionMemberInfo>[5];
    /// <summary>
    /// Capacity text per group, read by index in FillItemData and rebuilt from scratch by
    /// InitializeMembers.
    /// </summary>
    public static List<string> rankCountLimit = new List<string>();

    private static ViewUnionMembersAdapter instance;
    private ViewUnionMembersAdapter() { }
    /// <summary>
    /// Returns null until some instance has run Awake, and afterwards the most recently awoken one.
    /// </summary>
    public static ViewUnionMembersAdapter Instance { get { return instance; } }

    protected void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Level config of the viewed union, set by ViewUnionMembersLogic before Initialize; its
    /// members entries supply the capacity strings.
    /// </summary>
    public static Alliance alliance;

    public override void Initialize()
    {
        InitializeMembers();
    }

    public void InitializeMembers()
    {
        // Cleared first so that a repeated call after a union update does not append a second set
        // of limits.
        rankCountLimit.Clear();
        List<string> limits = alliance.members;
        int allCount = 0;

        // Each entry is split on ':' and the part after the first colon becomes one group's limit,
        // in entry order; an entry without a colon throws on limit[1].
        for (int i = 0; i < limits.Count; i++)
        {
            string[] limit = limits[i].Split(':');
            rankCountLimit.Add(limit[1]);
        }

        // Sums only groups 0 to 3, since the last group's limit is whatever room remains.
        for (int i = 0; i < rankCounts.Length - 1; i++)
        {
            allCount += rankCounts[i].Count;
        }

        // Capacity comes from the player's own union (UserUnion). The remainder is appended after
        // the config limits, so it sits at index 4 only when alliance.members has four entries.
        // Example: maxSize 50 with 1, 2, 3 and 4 members in groups 0 to 3 gives allCount 10 and a
        // limit of "40".
        int memberCount = UnionInfo.UserUnion.maxSize;
        rankCountLimit.Add((memberCount - allCount).ToString());
    }

    public override int GetCount()
    {
        // Fixed group count matching rankIcons and rankCounts.
        return 5;
    }

    /// <summary>
    /// 每两个显示一行
    /// </summary>
    /// <param name="cellindex"></param>
    /// <returns></returns>
    public override int GetChildCount(int cellindex)
    {
        // Groups 0 to 3 need ceil(count / 2) rows: 5 members give (5 - 1) / 2 + 1 = 3 rows, the
        // last holding one member. The empty case is handled separately because integer division
        // makes (0 - 1) / 2 + 1 equal 1.
        if (cellindex < 4)
        {
            if (rankCounts[cellindex].Count == 0)
            {
                return 0;
            }
            else
            {
                return (rankCounts[cellindex].Count - 1) / 2 + 1;
            }
        }
        else
        {
            // The member group has one extra leading row (prefab 1 in GetMinorCellPrefabIndex), so
            // 3 members give 4 rows and member rows start at minor index 1.
            return rankCounts[cellindex].Count + 1;
        }
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewUnionMembersTitleMapper viewUnionMembersTitleMapper = item.GetComponent<ViewUnionMembersTitleMapper>();
        // The icon is resolved in two steps: the Iconlist record first, then the sprite from its
        // folder and id.
        Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(rankIcons[cellindex]);
        viewUnionMembersTitleMapper.titleIcon.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
        // Titles come from searchedUnion, the same union whose members are listed.
        viewUnionMembersTitleMapper.titleName.text = UnionInfo.searchedUnion.rankTitles[cellindex];
        // The format arguments are swapped so the text reads count/limit, for example "3/10".
        viewUnionMembersTitleMapper.titleCount.text = string.Format("{1}/{0}", rankCountLimit[cellindex], rankCounts[cellindex].Count);

        // Judges whether the viewed union is someone else's by comparing the first listed member's
        // unionId with the player's; an empty list counts as the player's own union and keeps the
        // count visible.
        if (cellindex == 4 && UnionInfo.searchedUnion.lookMemberInfoList.Count > 0 && UnionInfo.searchedUnion.lookMemberInfoList[0].unionId != ANetModulesDataAtlas.userInfo.unionId)
        {
            viewUnionMembersTitleMapper.titleCount.gameObject.SetActive(false);//如果查看别人的账户 职位 是R1 R2 这种的隐藏掉
        }
        else
        {
            viewUnionMembersTitleMapper.titleCount.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The component found on the item decides the layout: pair rows for groups 0 to 3 and single
    /// rows for group 4.
    /// </summary>
    public override void FillMinorItemData(GameObject item, int mainIndex, int cellindex)
    {
        ViewUnionMembersMapperPlus viewUnionMembersMapperPlus = item.GetComponent<ViewUnionMembersMapperPlus>();
        if (viewUnionMembersMapperPlus != null)
        {
            ViewUnionMembersMapperPlus itemView = viewUnionMembersMapperPlus;
            // Row n shows member 2n on the left and member 2n + 1 on the right.
            UnionMemberInfo unionMemberInfo = rankCounts[mainIndex][2 * cellindex];
            itemView.unionMemberInfo = unionMemberInfo;
            itemView.memberNameLeft.text = unionMemberInfo.name;
            itemView.memberFightLeft.text = unionMemberInfo.fight.ToString();
            itemView.memberDonationLeft.text = unionMemberInfo.score.ToString();
            // The handler captures the local member rather than the cell field, because the field
            // is overwritten by the right-hand member further down. A click stores the selection
            // globally, and for the player's own entry it stops before opening
            // allianceMemberInfoView.
            ExtensionsTools.AddSingleListener(itemView.memberButtonLeft, () =>
            {
                ANetModulesDataAtlas.selectedMember = unionMemberInfo;
                ANetModulesDataAtlas.selectedJoyID = unionMemberInfo.joyId;
                if (unionMemberInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
                {
                    return;
                }
                ACustomExpression.ShowView("allianceMemberInfoView", "default");

            });
            // SetMemberIcon reads itemView.unionMemberInfo, so the field is assigned before this
            // call and reassigned before the right-hand call.
            itemView.SetMemberIcon(itemView.memberIconLeft);
            if ((unionMemberInfo).isOnline)
            {
                itemView.onlineLeft.SetActive(true);
                itemView.offlineLeft.gameObject.SetActive(false);
            }
            else
            {
                itemView.onlineLeft.SetActive(false);

                SoldierHelper.SetName(itemView.offlineLeft, RATime.ServerTime2OfflineTime(rankCounts[mainIndex][2 * cellindex].lastExitTime));
                itemView.offlineLeft.gameObject.SetActive(true);
            }
            // For a union other than the player's, online state is masked: the online marker is
            // hidden and the offline text emptied, overriding the branch above.
            if (ANetModulesDataAtlas.selectedUnion.unionId != ANetModulesDataAtlas.userInfo.unionId)
            {
                itemView.onlineLeft.SetActive(false);
                SoldierHelper.SetName(itemView.offlineLeft, "");
                itemView.offlineLeft.gameObject.SetActive(true);
            }
            // The right half appears only when a second member exists, so an odd count leaves the
            // last row's right panel hidden.
            if (2 * cellindex + 1 < rankCounts[mainIndex].Count)
            {
                UnionMemberInfo unionMemberInfo2 = rankCounts[mainIndex][2 * cellindex + 1];
                itemView.panelRight.SetActive(true);
                itemView.unionMemberInfo = unionMemberInfo2;
                itemView.memberNameRight.text = unionMemberInfo2.name;
                itemView.memberFightRight.text = unionMemberInfo2.fight.ToString();
                itemView.memberDonationRight.text = unionMemberInfo2.score.ToString();
                ExtensionsTools.AddSingleListener(itemView.memberButtonRight, () =>
                {
                    ANetModulesDataAtlas.selectedMember = unionMemberInfo2;
                    ANetModulesDataAtlas.selectedJoyID = unionMemberInfo2.joyId;
                    if (unionMemberInfo2.joyId == ANetModulesDataAtlas.userInfo.joyId)
                    {
                        return;
                    }
                    ACustomExpression.ShowView("allianceMemberInfoView", "default");
                });
                itemView.SetMemberIcon(itemView.memberIconRight);
                if ((unionMemberInfo2).isOnline)
                {
                    itemView.onlineRight.SetActive(true);
                    itemView.offlineRight.gameObject.SetActive(false);
                }
                else
                {
                    itemView.onlineRight.SetActive(false);


                    SoldierHelper.SetName(itemView.offlineRight, RATime.ServerTime2OfflineTime(unionMemberInfo2.lastExitTime));
                    itemView.offlineRight.gameObject.SetActive(true);
                }
                if (ANetModulesDataAtlas.selectedUnion.unionId != ANetModulesDataAtlas.userInfo.unionId)
                {
                    itemView.onlineRight.SetActive(false);
                    SoldierHelper.SetName(itemView.offlineRight, "");
                    itemView.offlineRight.gameObject.SetActive(true);
                }
            }
            else
            {
                itemView.panelRight.SetActive(false);
            }
        }
        ViewUnionMembersMapper viewUnionMembersMapper = item.GetComponent<ViewUnionMembersMapper>();
        if (viewUnionMembersMapper != null)
        {
            // Minor index 0 is the leading row, so member rows are offset by one.
            UnionMemberInfo unionMemberInfo4 = rankCounts[mainIndex][cellindex - 1];
            viewUnionMembersMapper.unionMemberInfo = unionMemberInfo4;
            viewUnionMembersMapper.memberName.text = unionMemberInfo4.name;
            viewUnionMembersMapper.memberFight.text = unionMemberInfo4.fight.ToString();
            viewUnionMembersMapper.memberContribution.text = unionMemberInfo4.score.ToString();
            // Marks the player's own row.
            if (ANetModulesDataAtlas.userInfo.joyId == unionMemberInfo4.joyId)
            {
                viewUnionMembersMapper.memberIsMe.SetActive(true);
            }
            else
            {
                viewUnionMembersMapper.memberIsMe.SetActive(false);
            }
            if ((unionMemberInfo4).isOnline)
            {
                viewUnionMembersMapper.online.SetActive(true);
                viewUnionMembersMapper.offline.gameObject.SetActive(false);
            }
            else
            {
                viewUnionMembersMapper.online.SetActive(false);

                SoldierHelper.SetName(viewUnionMembersMapper.offline, RATime.ServerTime2OfflineTime(unionMemberInfo4.lastExitTime));
                viewUnionMembersMapper.offline.gameObject.SetActive(true);
            }
            if (ANetModulesDataAtlas.selectedUnion.unionId != ANetModulesDataAtlas.userInfo.unionId)
            {
                viewUnionMembersMapper.online.SetActive(false);
                // Same masking as in the pair rows, but with a dash placeholder instead of empty
                // text.
                SoldierHelper.SetName(viewUnionMembersMapper.offline, "------");
                viewUnionMembersMapper.offline.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// All rows of groups 0 to 3 use prefab 0 (the pair layout); in group 4, row 0 uses prefab 1
    /// and member rows use prefab 2.
    /// </summary>
    public override int GetMinorCellPrefabIndex(int mainIndex, int minorIndex)
    {
        if (mainIndex < 4)
        {
            return 0;
        }
        else
        {
            if (minorIndex == 0)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
    }
}
