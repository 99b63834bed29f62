/*
 * Builds the item list for the generic props dialog and shows each item as a "use" cell or a "buy"
 * cell. Initialize scans the whole Item table and keeps entries whose buffList matches the kind in
 * ANetModulesDataAtlas.propType. Each kind adds its own rule: a non-zero goldPrice, being owned,
 * or appearing in a Viptimeshop row. openStore is set when the VIP time list comes up empty. Start
 * combines openStore with isRefresh, which ViewUsePropsLogic sets while binding and clears in
 * StartEnd, to decide whether to open the recharge shop or close the dialog. FillItemData shows
 * owned items with their count and prices the other items from the Shop table.
 */
using Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 继承ListView的自定义Adapater
/// </summary>
/// 

public class ViewUsePropsAdapter : ListViewAdapter
{
    /// <summary>
    /// Rebuilt on each Initialize and read by GetCount and FillItemData.
    /// </summary>
    public List<Item> itemList = new List<Item>();
    /// <summary>
    /// True only when the VIP time kind produced no items.
    /// </summary>
    public bool openStore = false;
    /// <summary>
    /// True between the logic class's binding of prop_list and its StartEnd.
    /// </summary>
    public bool isRefresh = false;

    #region 重载SetAdapter 方法
    /// <summary>
    /// 初始化以及后面更新需要执行的方法
    /// </summary>
    public override void Initialize()
    {
        // Cleared first, so calling Initialize again does not duplicate rows.
        itemList.Clear();
        // The Item table keyed by id. Each value is cast to Item below.
        Dictionary<string, DataBase> itemMapper = ADataAtlasManager.GetOriginalDataWithType<Item>();
        foreach (string keyString in itemMapper.Keys)
        {
            Item temp = (Item)itemMapper[keyString];
            if (ANetModulesDataAtlas.propType == (int)EPropType.MILKWOOD_COLLECTION)
            {
                // buffList is compared as a whole string with the enum value written as a number.
                // If the enum value were 12, only a buffList of exactly "12" would match. A
                // goldPrice of "0" excludes the item.
                if (temp.buffList == ((int)EItemBuff.TYPE_RS_BONUS).ToString() && temp.goldPrice!="0")
                {
                    itemList.Add(temp);
                }
            }
            else if(ANetModulesDataAtlas.propType == (int)EPropType.COMMOND_BATTLE)
            {
                // When the selected expedition troop's isJiJie flag is set, action-card-count
                // items are listed; otherwise action-add items are listed.
                if (ANetModulesDataAtlas.selectedExpeditionTroop.isJiJie)
                {
                    if (temp.buffList == ((int)EItemBuff.TYPE_ACTION_CARD_COUNT).ToString() && temp.goldPrice != "0")
                    {
                        itemList.Add(temp);
                    }
                }
                else
                {
                    if (temp.buffList == ((int)EItemBuff.TYPE_COMMOND_BATTLE_ACTION_ADD).ToString() && temp.goldPrice != "0")
                    {
                        itemList.Add(temp);
                    }
                }
               
            }
            else if (ANetModulesDataAtlas.propType == (int)EPropType.REALIZE_CONSTRUCTION)
            {
                if (temp.buffList == ((int)EItemBuff.TYPE_CD_REDUCE).ToString() && temp.goldPrice != "0")
                {
                    itemList.Add(temp);
                }
            }
            else if (ANetModulesDataAtlas.propType == (int)EPropType.ADVANCE_CONSTRUCTION)
            {
                if (temp.buffList == ((int)EItemBuff.TYPE_UPGRADE_BUILDING_CD_REDUCED).ToString() && temp.goldPrice != "0")
                {
                    itemList.Add(temp);
                }
            }
            else if (ANetModulesDataAtlas.propType == (int)EPropType.TOOL_VIP_TIME)
            {
                if (temp.buffList == ((int)EItemBuff.TYPE_VIP_DAY).ToString())
                {
                    // VIP time items are listed when the user owns one or when the item id appears
                    // in the shopList of the "viptime" row.
                    var viptimeLimitData = ADataAtlasManager.GetDataWithTypeById<Viptimeshop>("viptime");
                    GameItem resultItem;
                    if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(temp.id, out resultItem) || viptimeLimitData.shopList.Contains(temp.id))
                    {
                        itemList.Add(temp);
                    }
                    //如果商品不存在并且商店中也没有，则不会被添加
                }
            }
            else if (ANetModulesDataAtlas.propType == (int)EPropType.TOOL_VIP_EXPERIENCE)
            {
                if (temp.buffList == ((int)EItemBuff.TYPE_VIP_POINT).ToString())
                {
                    // Same rule as the VIP time kind, using the "vippoint" row.
                    var vippointLimitData = ADataAtlasManager.GetDataWithTypeById<Viptimeshop>("vippoint");
                    GameItem resultItem;
                    if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(temp.id, out resultItem) || vippointLimitData.shopList.Contains(temp.id))
                    {
                        itemList.Add(temp);
                    }
                    //如果商品不存在并且商店中也没有，则不会被添加
                }
            }
            else if (ANetModulesDataAtlas.propType == (int)EPropType.UPDATE_CENTER)
            {
                if (temp.buffList == ((int)EItemBuff.TYPE_UPDATE_CENTER_CD_REDUCE).ToString() && temp.goldPrice != "0")
                {
                    itemList.Add(temp);
                }
            }
            else if (ANetModulesDataAtlas.propType == (int)EPropType.SCIENCE_CENTER)
            {
                if (temp.buffList == ((int)EItemBuff.TYPE_TECHNOLOGY_CENTER_CD_REDUCE).ToString() && temp.goldPrice != "0")
                {
                    itemList.Add(temp);
                }
            }
            else if (ANetModulesDataAtlas.propType == (int)EPropType.COST_COPPER)
            {
                if (temp.buffList == ((int)EItemBuff.TYPE_STAMINA).ToString())
                {
                    // Stamina items use the "copper" row's shopList, with the same
                    // owned-or-in-shop rule.
                    var copperLimitData = ADataAtlasManager.GetDataWithTypeById<Viptimeshop>("copper");
                    GameItem resultItem;
                    if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(temp.id, out resultItem) || copperLimitData.shopList.Contains(temp.id))
                    {
                        itemList.Add(temp);
                    }
                    //如果商品不存在并且商店中也没有，则不会被添加
                }
            }
            else if (ANetModulesDataAtlas.propType == (int)EPropType.COST_GEM)
            {
                if (temp.buffList == ((int)EItemBuff.TYPE_COST_GEM).ToString())
                {
                    // Gem items use the "gem" row's shopList, with the same owned-or-in-shop rule.
                    var gemLimitData = ADataAtlasManager.GetDataWithTypeById<Viptimeshop>("gem");
                    GameItem resultItem;
                    if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(temp.id, out resultItem) || gemLimitData.shopList.Contains(temp.id))
                    {
                        itemList.Add(temp);
                    }
                    //如果商品不存在并且商店中也没有，则不会被添加
                }
            }else if (ANetModulesDataAtlas.propType == (int)EPropType.ZOMBIE)
            {
                if (temp.buffList == ((int)EItemBuff.TYPE_ZOMBIE_PERCENT).ToString())
                {
                    // Zombie items that have a price are always listed. Items without a price are
                    // listed only when the user owns them.
                    if (temp.goldPrice != "0")
                    {
                        itemList.Add(temp);
                    }else
                    {
                        GameItem resultItem;
                        if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(temp.id, out resultItem))
                        {
                            itemList.Add(temp);
                        }
                    }
                }
            }

        }
        // Only the VIP time kind marks the store for opening when its list is empty. Every other
        // case resets the flag.
        if (itemList.Count == 0 && ANetModulesDataAtlas.propType == (int)EPropType.TOOL_VIP_TIME)
        {
            openStore = true;

        }
        else
        {
            openStore = false;
        }

        // Orders rows by itemType, ascending.
        itemList.Sort(
            (a, b) =>
            {
                return a.itemType - b.itemType;
            }
        );
    }

    public override int GetCount()
    {
        return itemList.Count;
    }

    /// <summary>
    /// 在ListView中把每个item显示出来
    /// </summary>
    /// <param name="item">克隆出来的item</param>
    /// <param name="cellindex">当前滚动时的显示的第几个cell</param>
    public override void FillItemData(GameObject item, int cellindex)
    {
        Item cellData = itemList[cellindex];//这个cell的显示数据
        ViewResPropsCellMapper itemCell = item.GetComponent<ViewResPropsCellMapper>();

        //名称描述
        itemCell.prop_name.text = cellData.itemName.GetStringContentSafe();
        itemCell.desc.text = cellData.itemDescription.GetStringContentSafe();
        //图标
        Iconlist iconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>(cellData.iconId);
        // If the icon row is missing, the sprite is cleared so a reused cell does not keep another
        // item's icon.
        if (iconList == null)
        {
            itemCell.icon.sprite = null;
        }
        else
        {
            itemCell.icon.sprite = AResource.LoadSpriteFromPrefab(iconList.foldername, iconList.uID);
        }
        // The item level, as a string, keys the Itemquality row whose bottom field sets the icon
        // background.
        ZaldeVexTools.SetImageSprite(itemCell.iconBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(cellData.itemLevel.ToString()).bottom);
        //面值
        ZaldeVexTools.SetFaceValue(cellData, itemCell.faceValue, itemCell.faceValueParent.gameObject);

        //用户是否拥有特定道具
        if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(cellData.id, out itemCell.gameItem))
        {
            itemCell.num.transform.parent.gameObject.SetActive(true);
            itemCell.num.text = itemCell.gameItem.count.ToString();
            itemCell.pannelUse.SetActive(true);
            itemCell.pannelBuy.SetActive(false);
        }
        else
        {
            itemCell.num.transform.parent.gameObject.SetActive(false);
            itemCell.pannelUse.SetActive(false);
            itemCell.pannelBuy.SetActive(true);
            // goldPrice doubles as the Shop id. If the row is missing, an error is logged and the
            // cost text is left as it was.
            Shop tempShopInfo = ADataAtlasManager.GetDataWithTypeById<Shop>(cellData.goldPrice);
            if (tempShopInfo == null)
            {
                ADebug.LogError("找不到 {0} 的价格，左转找策划", cellData.id);
            }
            else
            {
                itemCell.cost.text = tempShopInfo.normalPrice.ToString();
            }
            // Unowned cells still get a GameItem that carries only the item id, so code reading
            // the cell's gameItem finds an object with the right id.
            itemCell.gameItem = new GameItem();
            itemCell.gameItem.id = cellData.id;
        }
    }

    /// <summary>
    /// Outside a refresh, an empty VIP time list opens the store. During a refresh, the same empty
    /// list closes the props dialog.
    /// </summary>
    public void Start()
    {
        if (openStore && isRefresh==false)
        {
            OpenStore();
        }
        else if(itemList.Count == 0 && ANetModulesDataAtlas.propType == (int)EPropType.TOOL_VIP_TIME && isRefresh == true)
        {
            AUIManager.CloseDialog("resPropsView");
        }
    }

    public void OpenStore()
    {
        View tempShop = ADataAtlasManager.GetDataWithTypeById<View>("rechargeShopView");
        // The shop path is the View row's path with its uID appended. Once the shop has opened,
        // the props dialog is closed.
        Dialog shop = AUIManager.OpenDialog(tempShop.path + tempShop.uID, null, null);
        shop.AddOpened((d) =>
        {
            AUIManager.CloseDialog("resPropsView");
        });
        // Moves the opened recharge shop to the "dvip15" banner.
        ListViewForChargesShop.GotoBanner("dvip15");
    }

    #endregion
}
