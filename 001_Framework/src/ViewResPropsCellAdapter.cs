/*
 * Builds and fills the rows of a resource-item list for whichever resource toggle is on in the
 * main view. Initialize reads the city resource table for that resource and keeps each listed item
 * the player owns, plus the ones the shop sells. FillItemData paints one row from that list and
 * installs click callbacks. These callbacks copy the row's item into static fields of other views,
 * and the cell's own button handlers run them. resPropsItem pairs the static item data with the
 * player's copy and its count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Framework;

public class ViewResPropsCellAdapter:ListDataAdapter
{
	public List<resPropsItem> resPropsList=new List<resPropsItem>();

	public override void Initialize ()
	{
		// Cleared first so that running Initialize again never doubles rows; if the table lookup
		// returns null the list stays empty and GetCount reports 0.
		resPropsList.Clear();
		Cityres cityRes = ADataAtlasManager.GetDataWithTypeById<Cityres>(GetInitResType());
		if (cityRes != null) 
		{
			for (int i = 0; i < cityRes.normalList.Count; i++)
			{
				GameItem gameItem;
				Item fixedItem = ADataAtlasManager.GetDataWithTypeById<Item>(cityRes.normalList[i]);
				// An owned item is always added as owned, even if it is also sold; an item neither
				// owned nor in shopList is left out, so rows follow normalList order with gaps.
				if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(cityRes.normalList[i], out gameItem))
				{
					resPropsList.Add(new resPropsItem(fixedItem,gameItem,true)); 
				}
				else if(cityRes.shopList.Contains(cityRes.normalList[i]))
				{
					resPropsList.Add(new resPropsItem(fixedItem,gameItem,false));
				}
			}
		}	
	}

	public override int GetCount ()
	{
		return resPropsList.Count;
	}

	public override void FillItemData (GameObject item, int cellindex)
	{
		ViewResPropsCellMapper cell;
		cell=item.GetComponent<ViewResPropsCellMapper>();
			//如果取回来的cell为null,则打印报错信息
		if (cell.icon==null||cell.prop_name==null||cell.desc==null||cell.cost==null)
		{
			ADebug.Log("some component is miss");
			return;
		}
		cell.prop_name.text=ZaldeVexTools.GetStringContentFormat(resPropsList[cellindex].item.itemName);
		cell.desc.text=ZaldeVexTools.GetStringContentFormat(resPropsList[cellindex].item.itemDescription);
		ZaldeVexTools.SetImageSprite(cell.icon,resPropsList[cellindex].item.iconId);
		// Both frames come from the quality table keyed by the item level as a string, e.g. level
		// 3 looks up id "3".
		ZaldeVexTools.SetImageSprite(cell.iconBg,ADataAtlasManager.GetDataWithTypeById<Itemquality>(resPropsList[cellindex].item.itemLevel.ToString()).bottom);
		ZaldeVexTools.SetImageSprite(cell.numBg,ADataAtlasManager.GetDataWithTypeById<Itemquality>(resPropsList[cellindex].item.itemLevel.ToString()).corner);
		ZaldeVexTools.SetFaceValue(resPropsList[cellindex].item, cell.faceValue, null);
		int temp;
		temp=cellindex;
		//使用按钮的响应
		cell.btnUseClick=delegate()
		{  
			ViewBackpackItemAdapter.selectedItem=resPropsList[temp].gameItem;
			ViewItemMoreInfoLogic.gameItemInfo=resPropsList[temp].gameItem;
			ViewItemMoreInfoLogic.fixedItemInfo=resPropsList[temp].item;
			ViewGeneraUseLogic.gameItemInfo=resPropsList[temp].gameItem;
			ViewGeneraUseLogic.isUseOrSell=true;
		};

		//购买并使用的响应
		if (!resPropsList[cellindex].isContained)
		{
			cell.btnBuyAndUseClick=delegate()
			{  
				Shop shopItem=ADataAtlasManager.GetDataWithTypeById<Shop>(resPropsList[temp].item.goldPrice);
				ViewItemMoreInfoLogic.fixedItemInfo=resPropsList[temp].item;
				ViewItemMoreInfoLogic.gameItemInfo=resPropsList[temp].gameItem;
				AUILogic.cost=shopItem.normalPrice;
				ViewGeneraBuyLogic.selectedShopItem=shopItem;
				ViewGeneraUseLogic.isUseOrSell=true;
			};
		}

		if (resPropsList[cellindex].isContained)
		{
			cell.pannelUse.SetActive(true);
			cell.pannelBuy.SetActive(false);
			cell.num.text=resPropsList[cellindex].count.ToString();
			cell.num.gameObject.SetActive(true);
			cell.numBg.gameObject.SetActive(true);
		}
		else
		{
			cell.pannelUse.SetActive(false);
			cell.pannelBuy.SetActive(true);
			cell.num.gameObject.SetActive(false);
			cell.numBg.gameObject.SetActive(false);
			// item.goldPrice is used as the Shop id; with no matching Shop the cost label is left
			// untouched.
			Shop shophere=ADataAtlasManager.GetDataWithTypeById<Shop>(resPropsList[cellindex].item.goldPrice);
			if (shophere!=null)
			{
				cell.cost.text=shophere.normalPrice.ToString();
			}
			// When the price exceeds the player's money, e.g. 500 against 300, the cost label is
			// recoloured and its Shadow component removed.
			if (shophere!=null&&shophere.normalPrice>ANetModulesDataAtlas.userInfo.money)
			{
				cell.cost.color=new Color(0xA7/255f,0x43/255f,0x43/255f,1);
				Object.Destroy(cell.cost.GetComponent<Shadow>());
			}
		}
	}

	private string GetInitResType()
	{
		string result="";
		// Toggles are checked in a fixed order and each match overwrites the last, so if several
		// are on, alloy beats oil, metal and food; with none on the result stays empty.
		if(ViewResPropsMainLogic.instance.GetDataBind("toggle_food").GetComponent<Toggle>().isOn)
		{
			result="food";
		}
		if(ViewResPropsMainLogic.instance.GetDataBind("toggle_metal").GetComponent<Toggle>().isOn)
		{
			result="metal";
		}
		if(ViewResPropsMainLogic.instance.GetDataBind("toggle_oil").GetComponent<Toggle>().isOn)
		{
			result="oil";
		}
		if(ViewResPropsMainLogic.instance.GetDataBind("toggle_alloy").GetComponent<Toggle>().isOn)
		{
			result="alloy";
		}
		return result;
	}

	public class resPropsItem
	{
		public Item item;
		public GameItem gameItem;
		public bool isContained;
		public long count;
		public ZaldeVexConst.ItemType itemType;
		/// <summary>
		/// count and itemType are copied only from a non-null gameItem; otherwise they keep their
		/// defaults, so a shop-only row has count 0.
		/// </summary>
		public resPropsItem(Item item,GameItem gameItem, bool isContained)
		{
			this.item=item;
			if(gameItem!=null)
			{
				this.gameItem=gameItem;
				this.count=gameItem.count;
				this.itemType=gameItem.itemType;
			}
			this.isContained=isContained;
		}
		public void GetExtrInfo(GameItem gameItem,bool isContained)
		{
			if (gameItem!=null)
			{
				count=gameItem.count;
				itemType=gameItem.itemType;
			}
			this.isContained=isContained;
		}
	}
}
