/*
 * Shows the details of the union picked through searchUnionID. StartBegin subscribes to the search
 * result, sends a search by ID, and sets selectedUnion to the player's own union (if the IDs
 * match) or to a dummy, so Bind has data to show at once. When the search returns, selectedUnion
 * becomes the first result, the contact button is re-evaluated, and the member list is requested.
 * When the member list arrives (that handler is subscribed in StartEnd), RefreshDataBind rebinds
 * every field from the updated selectedUnion. The contact-leader click finds the rank-1 member in
 * UnionInfo.searchedUnion and stores that member as the chat partner. OnDisable removes both event
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewUnionInfoLogic : UIViewDataBind
{
    public static ViewUnionInfoLogic Instance { get { return instance; } }
    private static ViewUnionInfoLogic instance;

    public Button contactLeader;
    public Button applyButton;
    public MyImage myFlag;
    public GameObject myFlagParticle;
    /// <summary>
    /// Must be set before the view opens; StartBegin reads it to send the search and to pick a
    /// temporary selectedUnion.
    /// </summary>
    public static long searchUnionID; //由主页面判断结果跳转而来，搜索目标联盟ID

    private ViewUnionInfoLogic()
    {
    }

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        UnionInfo.OnGetUnionMemberListSuccess -= OnSearchResultReceived;
        UnionInfo.OnSearchUnionListDataUpdate -= OnSearchUnionResultReceived;
    }

    public override void StartBegin()
    {
        UnionInfo.OnSearchUnionListDataUpdate += OnSearchUnionResultReceived;
        UnionInfo.SendSearchUnionByIDMessage(searchUnionID);
        // A unionId of 0 is treated as "no union", so a player without a union who searches for ID
        // 0 still gets the dummy.
        if (ANetModulesDataAtlas.userInfo.unionId != 0 && ANetModulesDataAtlas.userInfo.unionId == searchUnionID)
        {
            ANetModulesDataAtlas.selectedUnion = UnionInfo.UserUnion.ToUnionBriefInfo();
        }
        else
        {
            // The dummy is a placeholder that the first search result replaces in
            // OnSearchUnionResultReceived.
            ANetModulesDataAtlas.selectedUnion = UnionBriefInfo.CreateDummy();
        }

    }

    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "alliance_name":
                // Produces "[short]name", for example "[ABC]Alpha".
                dataBind.Text.text = string.Format("[{0}]{1}", ANetModulesDataAtlas.selectedUnion.shortName, ANetModulesDataAtlas.selectedUnion.name);
                break;

            case "name_allianceMaster":
                dataBind.Text.text = ANetModulesDataAtlas.selectedUnion.commadName;
                break;

            case "num_fight":
                dataBind.Text.text = ANetModulesDataAtlas.selectedUnion.attack.ToString();
                break;

            case "num_member":
                // The arguments are swapped by index, so size 12 and maxSize 50 show as "12/50".
                dataBind.Text.text = string.Format("{1}/{0}", ANetModulesDataAtlas.selectedUnion.maxSize, ANetModulesDataAtlas.selectedUnion.size);
                break;
            case "alliance_language":
                dataBind.Text.text = ANetModulesDataAtlas.selectedUnion.language;
                break;

            case "alliance_levelname":
                Stringcontent level = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("lv3");
                // The level format text comes from data; the union level is inserted at {0}.
                dataBind.Text.text = string.Format(level.content, ANetModulesDataAtlas.selectedUnion.level);
                break;
            case "text_message":
                string textContent = "";
                textContent += ANetModulesDataAtlas.selectedUnion.unionNotice;
                // A non-empty recruit condition adds a line with the level and fight thresholds.
                // For example, notice "Hi", level 10 and fight 5000 give "Hi\n<level
                // text>10,<fight text>5000".
                if (ANetModulesDataAtlas.selectedUnion.recruitCondition != string.Empty)
                {
                    textContent += "\n";
                    Stringcontent data2 = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("fortressLVThan");
                    Stringcontent data3 = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("fightThan");
                    textContent += data2.content;
                    textContent += ANetModulesDataAtlas.selectedUnion.recruitLimitLevel.ToString();
                    textContent += ",";
                    textContent += data3.content;
                    textContent += ANetModulesDataAtlas.selectedUnion.recruitLimitFight.ToString();
                }

                dataBind.Text.text = textContent;
                break;

            case "alliance_flag":
                myFlag = dataBind.GetComponent<MyImage>();
                Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ANetModulesDataAtlas.selectedUnion.icon);
                // The flag sprite is looked up through the union's icon ID in the Iconlist data.
                myFlag.sprite = AResource.LoadSpriteFromPrefab(icon.foldername, icon.uID);
                break;

            case "panel_flagEffect":
                myFlagParticle = dataBind.gameObject;
                break;

        }
        yield break;
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_applyJoin":
                applyButton = button;
                // The apply button is visible only to players with unionId 0.
                if(ANetModulesDataAtlas.userInfo.unionId == 0){
                    button.gameObject.SetActive(true);
                }else{
                    button.gameObject.SetActive(false);
                }
                break;
            case "btn_contactLeader":
                contactLeader = button;

                // Set from the temporary selectedUnion now, and set again when the real search
                // result arrives.
                RefreshContactButton(contactLeader);

                button.onClick.AddListener(() =>
                {
                    // If no member has rank 1, this default instance is used, and its joyId and
                    // name become the chat target.
                    UnionMemberInfo kingDommMember = new UnionMemberInfo();
                    // The loop does not stop early, so if several members have rank 1 the last one
                    // wins.
                    foreach(UnionMemberInfo member in UnionInfo.searchedUnion.lookMemberInfoList){
                        if (member.rank == 1)
                        {
                            kingDommMember = member;
                        }
                    }
                    // The chained assignment gives selectedJoyID and the chat partner the same
                    // joyId.
                    AChatManager.currentPredictiveChatPartner = ANetModulesDataAtlas.selectedJoyID = kingDommMember.joyId;
                    AChatManager.currentPredictiveChatPartnerName = kingDommMember.name;
                });
                break;
        }
    }

    public override void StartEnd()
    {
        // The title Text is found by name anywhere under this view's transform.
        Text text = ZaldeVexTools.FindDeepChild(transform, "TitleText").GetComponent<Text>();
        // The title reads "my alliance" only when the player has a union and the selected union's
        // ID matches it; every other case shows the general info title.
        if (ANetModulesDataAtlas.userInfo.unionId == 0)
        {
            text.text = RedAlertTools.GetStringContentSafe("checkAllianceUnfo");
        }
        else if (ANetModulesDataAtlas.selectedUnion.unionId == UnionInfo.UserUnion.unionId)
        {
            //查看联盟
            text.text = RedAlertTools.GetStringContentSafe("checkMyAlliance");
        }
        else
        {
            text.text = RedAlertTools.GetStringContentSafe("checkAllianceUnfo");
        }
        //通过联盟ID，搜索联盟成员列表
        UnionInfo.OnGetUnionMemberListSuccess += OnSearchResultReceived;
    }

    /// <summary>
    /// 搜索结果的联盟总表返回
    /// </summary>
    private void OnSearchUnionResultReceived()
    {
        // Only the first result is used.
        if (UnionInfo.searchUnionResult.Count > 0)
        {
            ANetModulesDataAtlas.selectedUnion = UnionInfo.searchUnionResult[0];
            if (contactLeader != null)
            {
                RefreshContactButton(contactLeader);
            }
        }
        else
        {

            ADebug.Log("搜索结果为空，这意味着有问题，请联系服务器");
        }
        //再拿成员
        UnionInfo.SendGetUnionMemberList(ANetModulesDataAtlas.selectedUnion.unionId);
    }

    /// <summary>
    /// 搜索结果的联盟成员列表返回
    /// </summary>
    public void OnSearchResultReceived()
    {
        // Rebinding runs Bind again, so every text and the flag pick up the selectedUnion that the
        // search set.
        RefreshDataBind();
    }

    /// <summary>
    /// 刷新联系盟主按钮
    /// </summary>
    /// <param name="contactLeader"></param>
    public void RefreshContactButton(Button contactLeader)
    {
        // The button is hidden in only one case: the player views their own union and their own
        // rank is 1. All other cases show it.
        if (ANetModulesDataAtlas.userInfo.unionId != 0)
        {//已有联盟
            if (ANetModulesDataAtlas.selectedUnion.unionId == UnionInfo.UserUnion.unionId)
            {
                //自己的
                if (UnionInfo.UserUnion.GetUserSelf().rank == 1)
                {
                    //如果自己是总司令
                    contactLeader.gameObject.SetActive(false);
                }
                else
                {
                    contactLeader.gameObject.SetActive(true);
                }
            }
            else
            {
                //别人的的
                contactLeader.gameObject.SetActive(true);
            }
        }
        else
        {
            //还没联盟
            contactLeader.gameObject.SetActive(true);

        }
    }

    /// <summary>
    /// 实例化后回调用于初始化
    /// </summary>
    public override void OnSpawn()
    {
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
