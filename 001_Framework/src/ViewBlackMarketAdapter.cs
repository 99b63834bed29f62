/*
 * Fills black-market list cells from the server list in ANetModulesDataAtlas. For each index it
 * looks up the Blackshop config row and sets the goods icon, name and count by goods type. It then
 * shows either a discounted gold price or a goods exchange price, picks one of four highlight
 * effects from the discount, and greys the buy buttons when none are left. Each effect border it
 * finds is appended to flashTransform, and clicking a cell stores its entry in
 * ViewBlackMarketLogic.selectedBlackMarketItem.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class ViewBlackMarketAdapter : ListDataAdapter {
    public List<BlackMarketInnerInfo> itemList = new List<BlackMarketInnerInfo>();
    public List<Transform> flashTransform = new List<Transform>();
    public override void Initialize() {
        // Takes a reference to the shared list, so GetCount and FillItemData both see its current
        // contents.
        itemList = ANetModulesDataAtlas.blackMarketInfo.blackMarketItemList;
    }

    public override void FillItemData(GameObject item, int cellindex) {
        var viewBlackMarketCellMapper = item.GetComponent<ViewBlackMarketCellMapper>();
        //黑市信息
        var blackMarketItem = ADataAtlasManager.GetDataWithTypeById<Blackshop>(itemList[cellindex].blackMarketId);
        // Stops before writing anything if the mapper lacks any of these five components.
        if (viewBlackMarketCellMapper.cellBG == null ||
            viewBlackMarketCellMapper.cellIcon == null ||
            viewBlackMarketCellMapper.itemName == null ||
            viewBlackMarketCellMapper.prizeGoldFull == null ||
            viewBlackMarketCellMapper.prizeGoods == null) {
            ADebug.Log("some component is miss");
            return;
        }
        //item的背景框，和图标
        string cellBG = string.Empty;
        string cellIcon = string.Empty;
        string itemName = string.Empty;
        // The goods type decides where icon and name come from. Item rows also give a quality
        // background and face value, Resources rows give icon and name only, and money rows show
        // the count field plus a special-purchase panel when a banner matches, leaving icon and
        // name unset.
        if (itemList[cellindex].goodsType == "item") {
            viewBlackMarketCellMapper.count.text = itemList[cellindex].goodsData;
            var item1 = ADataAtlasManager.GetDataWithTypeById<Item>(itemList[cellindex].goodsId);
            cellBG = ADataAtlasManager.GetDataWithTypeById<Itemquality>(item1.itemLevel.ToString()).bottom;
            cellIcon = item1.iconId;
            itemName = item1.itemName;
            ZaldeVexTools.SetFaceValue(item1, viewBlackMarketCellMapper.faceValue, viewBlackMarketCellMapper.valuable);
        } else if (itemList[cellindex].goodsType == "Resources") {
            viewBlackMarketCellMapper.count.text = itemList[cellindex].goodsData;
            viewBlackMarketCellMapper.valuable.SetActive(false);
            var resource = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(itemList[cellindex].goodsId);
            cellIcon = resource.iconId;
            itemName = resource.name;
        } else if (itemList[cellindex].goodsType == "money") {
            viewBlackMarketCellMapper.count.text = itemList[cellindex].count.ToString();
            viewBlackMarketCellMapper.valuable.SetActive(false);
            var banner = ListViewForChargesShop.GetBanner(itemList[cellindex].goodsId, itemList[cellindex].goodsData);
            if (banner != null) {
                viewBlackMarketCellMapper.SetSpButton(banner);
            }
        }

        // An empty string means the branch above set nothing, so the image or text keeps whatever
        // it showed before.
        if (cellBG != string.Empty) {
            ZaldeVexTools.SetImageSprite(viewBlackMarketCellMapper.cellBG, cellBG);
        }

        if (cellIcon != string.Empty) {
            ZaldeVexTools.SetImageSprite(viewBlackMarketCellMapper.cellIcon, cellIcon);
        }

        if (itemName != string.Empty) {
            viewBlackMarketCellMapper.itemName.text = ZaldeVexTools.GetStringContentFormat(itemName);
        }

        //设置价格
        if (blackMarketItem.discount != 10d) {
            viewBlackMarketCellMapper.panelBuyWithGold.SetActive(true);
            viewBlackMarketCellMapper.panelExchangeWithGoods.SetActive(false);
            //设置花的是什么资源
            var costValueIcon = itemList[cellindex].costType;
            // Cost type money uses the goldcoin resource row for its icon.
            costValueIcon = costValueIcon == "money" ? "goldcoin" : costValueIcon;
            ZaldeVexTools.SetImageSprite(viewBlackMarketCellMapper.buyWithGoldIcon,
                ADataAtlasManager.GetDataWithTypeById<Resourcestype>(costValueIcon).iconId);
            //设置价格
            viewBlackMarketCellMapper.prizeGoldDiscount.text = itemList[cellindex].costValue.ToString();


            //设置原价
            var originCastValue = float.Parse(itemList[cellindex].costValue) * 10 / (float) blackMarketItem.discount;
            viewBlackMarketCellMapper.prizeGoldFull.text = originCastValue.ToString();
        } else {
            viewBlackMarketCellMapper.panelBuyWithGold.SetActive(false);
            viewBlackMarketCellMapper.panelExchangeWithGoods.SetActive(true);
            //设置花的是什么资源
            ZaldeVexTools.SetImageSprite(viewBlackMarketCellMapper.exchangeGoodsIcon,
                ADataAtlasManager.GetDataWithTypeById<Resourcestype>(itemList[cellindex].costType).iconId);

            //设置价格
            viewBlackMarketCellMapper.prizeGoods.text = itemList[cellindex].costValue.ToString();
        }

        //超值特惠
        if (blackMarketItem.randomtype == 1) {
            viewBlackMarketCellMapper.panelSuperDiscount.SetActive(true);
        } else {
            viewBlackMarketCellMapper.panelSuperDiscount.SetActive(false);
        }
       

		//设置弹出框效果
	    var index = 0;
		// Sets the effect tier from the discount: 8 and above gives 0, from 7 gives 1, from 6
		// gives 2, and below 6 gives 3. Tier 3 also forces the super-discount panel on, overriding
		// the randomtype check above. A discount of 6.5 picks tier 2.
		if (blackMarketItem.discount >= 8) {
			index = 0;
		} else if (blackMarketItem.discount >= 7) {
			index = 1;
		} else if (blackMarketItem.discount >= 6) {
			index = 2;
		} else {
			index = 3;
			viewBlackMarketCellMapper.panelSuperDiscount.SetActive(true);
		}

		// Only the panel matching the tier is shown. Its border child, if present, is added to
		// flashTransform on every fill, so the list grows with each call.
		for (int i = 0; i < viewBlackMarketCellMapper.panelEffect.Length; i++) {
			if (index == i) {
				viewBlackMarketCellMapper.panelEffect[i].SetActive(true);
                var flashBorder = viewBlackMarketCellMapper.panelEffect[i].transform.FindChild("shangchengmianpian");
			    if (flashBorder != null)
			    {
			        flashTransform.Add(flashBorder);
			    }
			} else {
				viewBlackMarketCellMapper.panelEffect[i].SetActive(false);
			}
		}


        //检查该商品是否在数量服务器存在
        if (itemList[cellindex].count <= 0) {
            viewBlackMarketCellMapper.btnBuyWithGold.enabled = false;
            viewBlackMarketCellMapper.btnExchangeWithGoods.enabled = false;
            viewBlackMarketCellMapper.btnBuySp.enabled = false;
            ZaldeVexTools.MakeButtonGrey(viewBlackMarketCellMapper.btnBuyWithGold);
            ZaldeVexTools.MakeButtonGrey(viewBlackMarketCellMapper.btnExchangeWithGoods);
            ZaldeVexTools.MakeButtonGrey(viewBlackMarketCellMapper.btnBuySp);
        } else {
            viewBlackMarketCellMapper.btnBuyWithGold.enabled = true;
            viewBlackMarketCellMapper.btnExchangeWithGoods.enabled = true;
            viewBlackMarketCellMapper.btnBuySp.enabled = true;
            ZaldeVexTools.MakeButtonNormal(viewBlackMarketCellMapper.btnBuyWithGold);
            ZaldeVexTools.MakeButtonNormal(viewBlackMarketCellMapper.btnExchangeWithGoods);
            ZaldeVexTools.MakeButtonNormal(viewBlackMarketCellMapper.btnBuySp);
        }


        //定义点击事件selectedBlackMarketItem
        viewBlackMarketCellMapper.clickCell = (() => {
            ViewBlackMarketLogic.selectedBlackMarketItem = itemList[cellindex];
        });
    }

    public override int GetCount() {
        return itemList.Count;
    }
    public static GameItem selectedItem = null;
    public static Item fixedItemInfo = null;
    public static ViewBackpackCellMapper preSelectedItemGameobject = null;
}
