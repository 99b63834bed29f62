/*
 * Loads and shows the selected union's members grouped by rank, and keeps the list current when
 * the player's own union changes. StartEnd subscribes to the member-list reply and sends the
 * request. The reply is sorted into ViewUnionMembersAdapter.rankCounts and the level's Alliance
 * config is looked up; only then is the adapter attached and initialized, since it reads both.
 * triggerArray holds which groups are open, and after the first build it is handed to the list
 * view so both share one array. Later own-union updates rebuild the groups only while needRefresh
 * is set, refreshing the rows in place.
 */
using System;
using System.Collections.Generic;
using Framework;

public class ViewUnionMembersLogic : UIViewDataBind
{
    /// <summary>
    /// Set from outside to request a rebuild on the next own-union update; OnUnionInfoUpdate clears
    /// it once used.
    /// </summary>
    public static bool needRefresh = false;

    private static ViewUnionMembersLogic instance;
    private ViewUnionMembersLogic() { }
    public static ViewUnionMembersLogic Instance { get { return instance; } }
    public ListViewPro listViewInstance;
    /// <summary>
    /// Open state per group, indexed like the adapter's groups.
    /// </summary>
    public bool[] triggerArray = new bool[5];//默认打开第一列
    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Only the update event is subscribed here; the member-list event is subscribed in
        // StartEnd, and OnDisable removes both.
        UnionInfo.OnUserUnionInfoDataUpdate += this.OnUnionInfoUpdate;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        UnionInfo.OnGetUnionMemberListSuccess -= this.OnSearchResultReceived;
        UnionInfo.OnUserUnionInfoDataUpdate -= this.OnUnionInfoUpdate;
    }
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "member_list":
                // This binding supplies the list view that every later step uses, so it must be
                // bound before a reply arrives.
                this.listViewInstance = dataBind.GetComponentInChildren<ListViewPro>();
                break;
            default:
                break;
        }
        yield break;
    }

    public override void StartEnd()
    {
        UnionInfo.OnGetUnionMemberListSuccess += this.OnSearchResultReceived;
        // Uses the selected union's id, which may belong to another union.
        UnionInfo.SendGetUnionMemberList(ANetModulesDataAtlas.selectedUnion.unionId);
    }

    public void OnSearchResultReceived()
    {
        // Fresh lists on every reply so that members from an earlier reply do not accumulate.
        for (int i = 0; i < ViewUnionMembersAdapter.rankCounts.Length; i++)
        {
            ViewUnionMembersAdapter.rankCounts[i] = new List<UnionMemberInfo>();
        }

        for (int i = 0; i < UnionInfo.searchedUnion.lookMemberInfoList.Count; i++)
        {
            UnionMemberInfo member = UnionInfo.searchedUnion.lookMemberInfoList[i];
            // Ranks 1 to 4 map to groups 0 to 3, and any other rank value falls through to group
            // 4.
            if (member.rank == 1)// 盟主
            {
                ViewUnionMembersAdapter.rankCounts[0].Add(member);
                continue;
            }

            if (member.rank == 2)// 副盟主
            {
                ViewUnionMembersAdapter.rankCounts[1].Add(member);
                continue;
            }

            if (member.rank == 3)// 部长
            {
                ViewUnionMembersAdapter.rankCounts[2].Add(member);
                continue;
            }

            if (member.rank == 4)// 经理
            {
                ViewUnionMembersAdapter.rankCounts[3].Add(member);
                continue;
            }
            // 成员
            ViewUnionMembersAdapter.rankCounts[4].Add(member);
        }
        // The config is keyed by the searched union's level as a string.
        ViewUnionMembersAdapter.alliance = ADataAtlasManager.GetDataWithTypeById<Alliance>(UnionInfo.searchedUnion.level.ToString());
        this.listViewInstance.Adapter = ExtensionsTools.AddComponentSafe<ViewUnionMembersAdapter>(this.listViewInstance.gameObject);
        this.listViewInstance.OnItemExtendChange = OnItemExtendChange;
        // The adapter is initialized before the list view, so the capacity strings exist when the
        // titles are filled.
        this.listViewInstance.Adapter.Initialize();
        this.listViewInstance.Initialize(OnComplete1);
    }

    /// <summary>
    /// 成员信息展开或关闭
    /// </summary>
    /// <param name="mainitemList"></param>
    /// <param name="mainIndex"></param>
    /// <param name="isOpen"></param>
    /// <returns></returns>
    private bool OnItemExtendChange(List<UnityEngine.GameObject> mainitemList, int mainIndex, bool isOpen)
    {
        ViewUnionMembersTitleMapper viewInfo = mainitemList[mainIndex].GetComponent<ViewUnionMembersTitleMapper>();
        // After OnComplete1, the list view's triggerArray is this same array, so the write further
        // down is what this read sees on the next toggle.
        bool flag = !this.listViewInstance.triggerArray[mainIndex];
        this.listViewInstance.SwitchMinorGroup(mainIndex, flag);

        viewInfo.open.SetActive(flag);
        viewInfo.close.SetActive(!flag);
        triggerArray[mainIndex] = flag;

        return false;
    }

    private void OnComplete1()
    {
        for (int j = 0; j < this.triggerArray.Length; j++)
        {
            // Group 0 is forced open every time, while the other groups keep their previous
            // states.
            if (j == 0)
            {
                this.triggerArray[j] = true;
            }
            this.listViewInstance.SwitchMinorGroup(j, this.triggerArray[j]);
            ViewUnionMembersTitleMapper viewUnionMembersTitleMapper = this.listViewInstance.itemMainList[j].GetComponent<ViewUnionMembersTitleMapper>();
            viewUnionMembersTitleMapper.open.SetActive(this.triggerArray[j]);
            viewUnionMembersTitleMapper.close.SetActive(!this.triggerArray[j]);
        }
        // Hands over the array reference itself, so later toggles update both sides.
        this.listViewInstance.triggerArray = this.triggerArray;
    }

    private void OnComplete2()
    {
        // Refresh counterpart of OnComplete1: it rewrites title counts and open/close markers
        // without calling SwitchMinorGroup.
        for (int j = 0; j < this.triggerArray.Length; j++)
        {
            if (j == 0)
            {
                this.triggerArray[j] = true;
            }
            ViewUnionMembersTitleMapper viewUnionMembersTitleMapper = this.listViewInstance.itemMainList[j].GetComponent<ViewUnionMembersTitleMapper>();
            viewUnionMembersTitleMapper.titleCount.text = string.Format("{1}/{0}", ViewUnionMembersAdapter.rankCountLimit[j], ViewUnionMembersAdapter.rankCounts[j].Count);
            viewUnionMembersTitleMapper.open.SetActive(this.triggerArray[j]);
            viewUnionMembersTitleMapper.close.SetActive(!this.triggerArray[j]);
        }
        this.listViewInstance.triggerArray = this.triggerArray;
    }
    public void OnUnionInfoUpdate()
    {
        // Runs only when a rebuild was requested and the view shows the player's own union;
        // members come from UserUnion.memberList, not from the searched list.
        if ((needRefresh == true) && ANetModulesDataAtlas.selectedUnion.unionId == UnionInfo.UserUnion.unionId)
        {
            for (int i = 0; i < ViewUnionMembersAdapter.rankCounts.Length; i++)
            {
                ViewUnionMembersAdapter.rankCounts[i] = new List<UnionMemberInfo>();
            }

            for (int i = 0; i < UnionInfo.UserUnion.memberList.Count; i++)
            {
                UnionMemberInfo member = UnionInfo.UserUnion.memberList[i];
                if (member.rank == 1)// 盟主
                {
                    ViewUnionMembersAdapter.rankCounts[0].Add(member);
                    continue;
                }

                if (member.rank == 2)// 副司令
                {
                    ViewUnionMembersAdapter.rankCounts[1].Add(member);
                    continue;
                }

                if (member.rank == 3)// 部长
                {
                    ViewUnionMembersAdapter.rankCounts[2].Add(member);
                    continue;
                }

                if (member.rank == 4)// 主管
                {
                    ViewUnionMembersAdapter.rankCounts[3].Add(member);
                    continue;
                }
                // 成员
                ViewUnionMembersAdapter.rankCounts[4].Add(member);
            }
            // When the list view is not bound yet, the groups are still rebuilt and the flag is
            // still cleared.
            if (this.listViewInstance != null)
            {
                var adapter = (ViewUnionMembersAdapter)this.listViewInstance.Adapter;
                // Limits are recomputed from the new group sizes before the rows are refreshed.
                adapter.InitializeMembers();
                this.listViewInstance.RefreshMinorCells(OnComplete2);
            }
            needRefresh = false;
        }
    }

    public override void OnSpawn()
    {
        // Spawn and despawn keep Instance pointing at the active view, and it becomes null after
        // despawn.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
