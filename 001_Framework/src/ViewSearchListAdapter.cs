/*
 * Builds the add-member list as two collapsible groups, held in two parallel row lists where a row
 * with no member is its group's title. Initialize always adds both titles, and adds members under
 * a group only while that group is open: first the current chat group's members, then the last
 * search results. Row toggles edit ViewAddMemberLogic's member id sets and ask it to update its
 * add button. Search replies arrive as message 54: one handler refills searchResults from the
 * stream, and the other rebuilds the list if an adapter with a list view exists.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 添加聊天成员界面的搜索列表：两组（已在群里的成员 / 搜索到的玩家），各有一个可展开收起的标题。
/// 选中的玩家记进 ViewAddMemberLogic 的 tempGroupMembersId（整个群）与 NewGroupMembersId（新拉进来的）。
/// </summary>
public class ViewSearchListAdapter : ListViewAdapter
{
    //  搜索玩家的请求 id（ViewAddMemberLogic.SendSearchMessage 发送）；回复：Int32 数, 各 ChatGroup.GroupMember
    public const int CS_SEARCH_USER = 54;

    public static ViewSearchListAdapter instance;
    //  最后点中的分组标题
    public static ViewAddMemberCellTitleMapper currentTitleMapper;
    public static List<ChatGroup.GroupMember> searchResults = new List<ChatGroup.GroupMember>();

    private bool alreadyInOpen = true;
    private bool searchResultOpen = true;
    //  每行：标题（member 为 null）或玩家
    private List<TitleType> rowTitles = new List<TitleType>();
    private List<ChatGroup.GroupMember> rowMembers = new List<ChatGroup.GroupMember>();

    public override void Initialize()
    {
        instance = this;
        listview = GetComponent<ListView>();
        rowTitles.Clear();
        rowMembers.Clear();

        AddRow(TitleType.AlreadyIn, null);
        ChatGroup.GroupInfo group;
        // A zero id, or an id missing from chatGroup.groupsInfo, leaves the first group with only
        // its title.
        if (alreadyInOpen && AChatManager.currentGroupId != 0 && AChatManager.chatGroup.groupsInfo.TryGetValue(AChatManager.currentGroupId, out group))
        {
            foreach (ChatGroup.GroupMember member in group.groupMembers.Values)
            {
                AddRow(TitleType.AlreadyIn, member);
            }
        }
        AddRow(TitleType.SearchResult, null);
        if (searchResultOpen)
        {
            foreach (ChatGroup.GroupMember member in searchResults)
            {
                AddRow(TitleType.SearchResult, member);
            }
        }
    }

    void AddRow(TitleType titleType, ChatGroup.GroupMember member)
    {
        rowTitles.Add(titleType);
        rowMembers.Add(member);
    }

    public override int GetCount()
    {
        return rowTitles.Count;
    }

    public override int GetCellPrefabIndex(int index)
    {
        // Title rows use prefab 0 and player rows use prefab 1.
        return rowMembers[index] == null ? 0 : 1;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ChatGroup.GroupMember member = rowMembers[cellindex];
        if (member == null)
        {
            ViewAddMemberCellTitleMapper title = item.GetComponent<ViewAddMemberCellTitleMapper>();
            title.titleType = rowTitles[cellindex];
            // Each title shows its own heading, and an open or closed marker taken from its
            // group's flag.
            bool isOpen = title.titleType == TitleType.AlreadyIn ? alreadyInOpen : searchResultOpen;
            title.alreadyInTitle.SetActive(title.titleType == TitleType.AlreadyIn);
            title.unInviteTitle.SetActive(title.titleType == TitleType.SearchResult);
            title.openTag.SetActive(isOpen);
            title.closeTag.SetActive(!isOpen);
            return;
        }

        ViewAddMemberCellMapper cell = item.GetComponent<ViewAddMemberCellMapper>();
        cell.player_name.text = member.memberName;
        ZaldeVexTools.GetHeadIcon(cell.icon, member.iconId, member.iconType, member.iconName);
        bool alreadyIn = rowTitles[cellindex] == TitleType.AlreadyIn;
        // Cells are reused, so listeners are cleared before isOn is set. Otherwise, setting isOn
        // would run an earlier row's listener, and the new listener would stack on top of it.
        cell.toggle.onValueChanged.RemoveAllListeners();
        cell.toggle.isOn = ViewAddMemberLogic.tempGroupMembersId.Contains(member.memberId);
        // Rows under the first group cannot be toggled.
        cell.toggle.interactable = !alreadyIn;
        long memberId = member.memberId;
        cell.toggle.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn)
            {
                // A tick adds the id to both sets only if the whole-group set lacks it, so
                // repeated ticks add no duplicates; an untick removes the id from both sets.
                if (!ViewAddMemberLogic.tempGroupMembersId.Contains(memberId))
                {
                    ViewAddMemberLogic.tempGroupMembersId.Add(memberId);
                    ViewAddMemberLogic.NewGroupMembersId.Add(memberId);
                }
            }
            else
            {
                ViewAddMemberLogic.tempGroupMembersId.Remove(memberId);
                ViewAddMemberLogic.NewGroupMembersId.Remove(memberId);
            }
            if (ViewAddMemberLogic.instance != null)
            {
                ViewAddMemberLogic.instance.SetAddButton();
            }
        });
    }

    /// <summary>
    /// 展开/收起最后点中的分组
    /// </summary>
    public void OpenOrCloseAlreadyIn()
    {
        // If no title has been clicked yet, the first group is toggled.
        if (currentTitleMapper == null || currentTitleMapper.titleType == TitleType.AlreadyIn)
        {
            alreadyInOpen = !alreadyInOpen;
        }
        else
        {
            searchResultOpen = !searchResultOpen;
        }
        // Rows are rebuilt only once the list view is known; Initialize is what sets it.
        if (listview != null)
        {
            Initialize();
            listview.RefreshData();
        }
    }

    [Net(0, NetRoleType.Self, CS_SEARCH_USER)]
    static void SearchUserHandler(NetStream reader)
    {
        // Each reply replaces the earlier results. The count is read first, then that many
        // members.
        searchResults.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            ChatGroup.GroupMember member = new ChatGroup.GroupMember();
            member.ReadFormNet(reader);
            searchResults.Add(member);
        }
    }

    [Net(0, NetRoleType.Other, CS_SEARCH_USER)]
    static void SearchUserDoEvent(NetStream reader)
    {
        // Redraws only when an adapter with a list view exists; either way, the results stay
        // stored for the next Initialize.
        if (instance != null && instance.listview != null)
        {
            instance.Initialize();
            instance.listview.RefreshData();
        }
    }
}
