/*
 * Hosts the alliance store window with two tabs, the alliance shop panel and the personal supplies
 * panel, each with its own list view and adapter. Bind caches the panels, toggles and lists and
 * shows the personal score and union donation totals. StartEnd opens on the shop panel, whose
 * active state ViewUnionStoreItemLogic reads to choose prices. Purchase-success events from
 * UnionInfo, subscribed only while the view is enabled, hide the spinner, close the buy dialog and
 * refresh the list and the matching balance.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewUnionStoreLogic : UIViewDataBind
{
    private static ViewUnionStoreLogic instance;

    public static ViewUnionStoreLogic Instance
    {
        get { return instance; }
    }

    public ListView storeListView;

    public ListView itemListView;

    public GameObject panelStore;

    public GameObject panelItem;

    public GameObject panelNote;

    public Toggle toggleStore;

    public Toggle toggleItem;

    public MyImage storeCup;

    public MyImage itemCup;

    public bool isPanelNoteOn = false;

    public bool isLeader = false;

    public bool needRefreshItem = true;

    public bool needRefreshGood = true;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Unsubscribed in OnDisable, so a disabled view receives no purchase callbacks.
        UnionInfo.OnUnionBuyGoodsSuccessUpdate += UnionBuyGoodsSuccess;
        UnionInfo.OnMemberByGoodsSuccessUpdate += MemberBuyGoodsSuccess;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        UnionInfo.OnUnionBuyGoodsSuccessUpdate -= UnionBuyGoodsSuccess;
        UnionInfo.OnMemberByGoodsSuccessUpdate -= MemberBuyGoodsSuccess;
    }

    public override void StartBegin()
    {
        UnionMemberInfo userCA = UnionInfo.UserUnion.GetUserSelf();
        // Recomputed on each StartBegin from the player's own member entry.
        if (userCA.permissionList.Contains("17"))
        {
            this.isLeader = true;
        }
        else
        {
            this.isLeader = false;
        }
    }

    //将数据与UI绑定
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "panel_shop": //联盟商店面板
                this.panelStore = dataBind.gameObject;
                this.storeCup = ZaldeVexTools.FindDeepChild(this.panelStore.transform, "cup").GetComponent<MyImage>();
                break;
            case "panel_itemlist": //个人物资面板
                this.panelItem = dataBind.gameObject;
                this.itemCup = ZaldeVexTools.FindDeepChild(this.panelItem.transform, "cup").GetComponent<MyImage>();
                break;
            case "panel_noitem": //个人无物资界面
                this.panelNote = dataBind.gameObject;
                break;
            case "toggle_shop": //toggle联盟商店
                this.toggleStore = dataBind.GetComponent<Toggle>();
                break;
            case "toggle_itemlist": //toggle个人物资
                this.toggleItem = dataBind.GetComponent<Toggle>();
                break;
            case "item_list_1": //联盟商店 滚动列表
                this.storeListView = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
                // An adapter component is added each time this key is bound.
                this.storeListView.Adapter = this.storeListView.gameObject.AddComponent<ViewUnionStoreGoodAdapter>();
                break;
            case "item_list_2": //个人物资 滚动列表
                this.itemListView = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
                this.itemListView.Adapter = this.itemListView.gameObject.AddComponent<ViewUnionStoreItemAdapter>();
                break;
            case "num_allianceHonor":
                // Personal score, refreshed after a member purchase.
                dataBind.Text.text = UnionInfo.UserUnion.GetUserSelf().score.ToString();
                break;
            case "num_allianceIntegral":
                // Union donation, refreshed after a union purchase.
                dataBind.Text.text = UnionInfo.UserUnion.donation.ToString();
                break;
        }
        yield break;
    }

    public override void StartEnd()
    {
        // The shop tab is shown first; other code tests panelStore.activeInHierarchy to tell which
        // tab is open.
        this.panelStore.SetActive(true);
        this.panelItem.SetActive(false);
        this.panelNote.SetActive(false);
    }

    private void UnionBuyGoodsSuccess()
    {
        AUIManager.SetDialogActive("SpinnerSun", false);
        AUIManager.CloseDialog("alliance_storeBuy");
        // Reloads the whole shop list and the union donation text.
        needRefreshGood = true;
        this.storeListView.RefreshData(null);
        RefreshDataBind("num_allianceIntegral");
    }

    private void MemberBuyGoodsSuccess()
    {
        AUIManager.SetDialogActive("SpinnerSun", false);
        AUIManager.CloseDialog("alliance_storeBuy");
        needRefreshGood = true;
        // Refreshes only the selected cell, taking its good index as three goods per cell: a cell
        // at sibling index 2 with selectedIndex 1 reads entry 7.
        ViewUnionStoreCell.selectedCell.FillData(UnionInfo.shopGoodsInfoList[ViewUnionStoreCell.selectedCell.transform.GetSiblingIndex() * 3 + ANetModulesDataAtlas.selectedIndex],
            ANetModulesDataAtlas.selectedIndex, storeListView.gameObject);
        RefreshDataBind("num_allianceHonor");
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
