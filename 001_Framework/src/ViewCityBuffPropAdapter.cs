/*
 * Lists the items that can apply the buff selected through the static citybuffId. Initialize walks
 * the buff's normalList and keeps owned items with their counts, plus items not owned but present
 * in shopList; other items are skipped. FillItemData shows a use panel with the count for owned
 * items. For unowned items it shows a buy panel with the gold price, colouring the price red when
 * it exceeds the user's money.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Framework;

public class ViewCityBuffPropAdapter : Framework.ListDataAdapter
{
    /// <summary>
    /// Set by ViewCityBuffAdapter's cell button before this dialog opens.
    /// </summary>
    public static string citybuffId;

    public List<CityBuffItem> buffItemList = new List<CityBuffItem>();

    public override void Initialize()
    {
        buffItemList.Clear();

        Citybuff citybuff = ADataAtlasManager.GetDataWithTypeById<Citybuff>(citybuffId);

        // Cells follow normalList order. An item that is both owned and in shopList is listed
        // once, as owned.
        for (int i = 0; i < citybuff.normalList.Count; i++)
        {
            GameItem gameItem;

            Item item = ADataAtlasManager.GetDataWithTypeById<Item>(citybuff.normalList[i]);

            if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(citybuff.normalList[i], out gameItem))
            {
                buffItemList.Add(new CityBuffItem(item, gameItem, true));
            }
            else if (citybuff.shopList.Contains(citybuff.normalList[i]))
            {
                // The constructor copies count and type only from a non-null gameItem, so count
                // otherwise stays 0.
                buffItemList.Add(new CityBuffItem(item, gameItem, false));
            }
        }
    }

    public override int GetCount()
    {
        return buffItemList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewCityBuffPropCellMapper cellMapper = item.GetComponent<ViewCityBuffPropCellMapper>();

        if (cellMapper.icon == null || cellMapper.buffProp_name == null || cellMapper.desc == null || cellMapper.cost == null)
        {
            Framework.ADebug.Log("some component is miss");
        }
        else
        {
            Shop goldShop = ADataAtlasManager.GetDataWithTypeById<Shop>(buffItemList[cellindex].item.goldPrice);

            cellMapper.buffProp_name.text = RedAlertTools.GetStringContentSafe(buffItemList[cellindex].item.itemName);
            cellMapper.desc.text = RedAlertTools.GetStringContentSafe(buffItemList[cellindex].item.itemDescription);

            if (!buffItemList[cellindex].isContained)
            {
                cellMapper.cost.text = ADataAtlasManager.GetDataWithTypeById<Shop>(buffItemList[cellindex].item.goldPrice).normalPrice.ToString();

                // For example, a price of 500 with 300 money turns the price red and removes its
                // Shadow component.
                if (ADataAtlasManager.GetDataWithTypeById<Shop>(buffItemList[cellindex].item.goldPrice).normalPrice > ANetModulesDataAtlas.userInfo.money)
                {
                    cellMapper.cost.color = new Color(167.0f / 255.0f, 67.0f / 255.0f, 67.0f / 255.0f);
                    GameObject.Destroy(cellMapper.cost.GetComponent<Shadow>());
                }
            }

            Framework.ZaldeVexTools.SetImageSprite(cellMapper.icon, buffItemList[cellindex].item.iconId);
            // The background sprite comes from the Itemquality record keyed by the item's level as
            // a string.
            Framework.ZaldeVexTools.SetImageSprite(cellMapper.iconBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(buffItemList[cellindex].item.itemLevel.ToString()).bottom);

            int temp = cellindex;
            cellMapper.btnUse.onClick.RemoveAllListeners();
            cellMapper.btnUse.onClick.AddListener(() =>
            {
                // Sends a use-item message for this item and reports the guide step "use_Item".
                ViewGeneraUseLogic.SendUseItemMessage(buffItemList[temp].item.id, 1, 0, -1);
                AGuide.GuideTestComplete("use_Item");
            });

            // Reset on every fill, and assigned again only for unowned items. The cell's
            // btn_buyAndUse listener invokes whatever value is here at click time.
            cellMapper.btnBuyAndUseClick = null;

            if (!buffItemList[cellindex].isContained)
            {
                // The action only stores the item, its gold price and the flag in static fields
                // for other views.
                cellMapper.btnBuyAndUseClick = () =>
                {
                    ViewItemMoreInfoLogic.fixedItemInfo = buffItemList[temp].item;
                    AUILogic.cost = ADataAtlasManager.GetDataWithTypeById<Shop>(buffItemList[temp].item.goldPrice).normalPrice;

                    ViewGeneraUseLogic.isUseOrSell = true;
                };
            }

            if (buffItemList[cellindex].isContained)
            {
                cellMapper.pannelUse.SetActive(true);
                cellMapper.pannelBuy.SetActive(false);
                cellMapper.num.text = buffItemList[cellindex].count.ToString();
            }
            else
            {
                cellMapper.pannelUse.SetActive(false);
                cellMapper.pannelBuy.SetActive(true);
                // Unowned items always show a count of "0".
                cellMapper.num.text = "0";
            }
        }
    }

    /// <summary>
    /// Pairs an item definition with the player's GameItem, if any. isContained is true only for
    /// owned items.
    /// </summary>
    public class CityBuffItem
    {
        public Item item;
        public GameItem gameItem;
        public bool isContained;
        public long count;
        public ZaldeVexConst.ItemType itemType;

        public CityBuffItem(Item item, GameItem gameItem, bool isContained)
        {
            this.item = item;
            if (gameItem != null)
            {
                this.gameItem = gameItem;
                this.count = gameItem.count;
                this.itemType = gameItem.itemType;
            }

            this.isContained = isContained;
        }

        /// <summary>
        /// Updates count, type and isContained like the constructor does, but leaves the gameItem
        /// field unchanged.
        /// </summary>
        public void GetExtrInfo(GameItem gameItem, bool isContained)
        {
            if (gameItem != null)
            {
                this.count = gameItem.count;
                this.itemType = gameItem.itemType;
            }

            this.isContained = isContained;
        }
    }
}
