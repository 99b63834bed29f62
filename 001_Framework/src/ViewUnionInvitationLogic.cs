/*
 * Runs the union invitation screen. Awake clears both shared candidate lists, and OnEnable
 * subscribes to the UnionInfo events and requests a candidate list. The first update refreshes the
 * list view once; after that the adapter's OnLoadPost hook waits for later pages. The search
 * button switches the adapter to Search mode and stores the typed name; search results refresh the
 * list and hide the spinner dialog. The invite button stores the invitation price in
 * AUILogic.cost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewUnionInvitationLogic : UIViewDataBind
{

    /// <summary>
    ///  实例
    /// </summary>
    public static ViewUnionInvitationLogic Instance { get { return instance; } }
    private static ViewUnionInvitationLogic instance;
    /// <summary>
    /// 滑动列表
    /// </summary>
    public DynamicListView listViewInstance;
    /// <summary>
    /// 搜索框
    /// </summary>
    public InputField searchName;
    //消耗
    public Text goldCount;

    /// <summary>
    /// Limits OnUserBriefDataUpdate to a single list refresh per view instance.
    /// </summary>
    bool isFirstRefresh = true;

    private ViewUnionInvitationLogic()
    {
    }

    public override void Awake()
    {
        instance = this;

        // Clearing both lists keeps entries from an earlier visit out of the list.
        UnionInfo.searchBriefList.Clear();
        UnionInfo.userBriefList.Clear();
        base.Awake();
    }
    public override void OnEnable()
    {
        base.OnEnable();
        UnionInfo.OnSearchUserBriefDataUpdate += OnSearchResultReceived;
        UnionInfo.OnUserBriefDataUpdate += OnUserBriefDataUpdate;
        UnionInfo.SendGetInviteUserListMessage(10);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        UnionInfo.OnSearchUserBriefDataUpdate -= OnSearchResultReceived;
        UnionInfo.OnUserBriefDataUpdate -= OnUserBriefDataUpdate;
    }

    #region IViewBinding

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "playerList":
                // Cleared again when the list is bound.
                UnionInfo.userBriefList.Clear();
                listViewInstance = dataBind.GetComponentInChildren<DynamicListView>();
                // An adapter is added every time this key is bound.
                listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<ViewUnionInvitationAdapter>();
                break;

            case "name_input":
                searchName = dataBind.GetComponent<InputField>();
                break;
            //金币数
            case "gold_num":
                goldCount = dataBind.GetComponent<Text>();
                // Shows the configured invitation price.
                goldCount.text = GameConfig.unionInvitationPrice.ToString();
                break;
        }
        yield break;
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_invitation":
                button.onClick.AddListener(() =>
                {
                    AUILogic.cost = GameConfig.unionInvitationPrice;
                });
                break;
            case "btn_search":
                button.onClick.AddListener(
                    () =>
                    {
                        // An empty search box does nothing.
                        if (searchName.text == "")
                        {
                            return;
                        }
                        listViewInstance.dynamicOpen = false;
                        ViewUnionInvitationAdapter adapter = (ViewUnionInvitationAdapter)listViewInstance.Adapter;

                        // After this, the adapter's GetCount reads UnionInfo.searchBriefList
                        // instead of the default list.
                        adapter.SetType(ViewUnionInvitationAdapter.InvitationType.Search);

                        ANetModulesDataAtlas.searchUserName = searchName.text;

                    });
                break;
        }
    }
    #endregion

    public void OnSearchResultReceived()
    {
        listViewInstance.RefreshData();
        // Hides the dialog named SpinnerSun once results have arrived.
        AUIManager.SetDialogActive("SpinnerSun", false);
    }

    public void OnUserBriefDataUpdate()
    {
        if (isFirstRefresh)
        {
            listViewInstance.RefreshData();
            isFirstRefresh = false;
        }
    }
    /// <summary>
    /// 实例化后回调用于初始化
    /// </summary>
    public override void OnSpawn()
    {
        // Set again on spawn because OnDeSpawn clears it.
        instance = this;
        base.OnSpawn();
    }

    /// <summary>
    /// 物体销毁前回调用于最后的清理
    /// </summary>
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }

}
