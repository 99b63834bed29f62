/*
 * Fills an item picker from the user's items. The static fields itemType, equipType, materialType
 * and materialIndex decide what gets listed and where a pick goes. Initialize keeps unequipped
 * equipment of the requested slot, or materials of the requested type, and sorts them by a
 * combined key. FillItemData draws each cell and wires its click, which writes the pick into the
 * forging view or the storage-box adapter and then refreshes that view. IsHaveThisEquipOrMaterial
 * runs a similar filter and stops at the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Framework;


public class ViewSelectEquipmentAdapter : ListDataAdapter
{
	/// <summary>
	/// Pairs an owned item with a sort key built in Initialize; the quality field holds that key,
	/// not the item's quality.
	/// </summary>
	public class ExtroGameItem
	{
		public GameItem gameItem;
		public int quality;   

		public ExtroGameItem (GameItem gi, int quality)
		{
			this.gameItem = gi;
			this.quality = quality;
		}
	}

	public List<ExtroGameItem> itemList = new List<ExtroGameItem> ();
	/// <summary>
	/// Static picker settings: itemType chooses between the equipment and material branches, and
	/// equipType limits equipment to one slot.
	/// </summary>
	public static ZaldeVexConst.ItemType itemType;
	public static ZaldeVexConst.EquipmentType equipType = ZaldeVexConst.EquipmentType.all;
	public static int materialType;
	/// <summary>
	/// The slot in the forging view's selection arrays that a material pick is written to.
	/// </summary>
	public static int materialIndex;

	public override void Initialize ()
	{
		// 清空列表
		itemList.Clear ();
		Item item;
		Equip equip;
		foreach (KeyValuePair<long,GameItem> kvp in ANetModulesDataAtlas.userInfo.itemDic) {
			// Both rows are looked up for every item. equip is used only in the equipment branch
			// and item only in the material branch.
			item = ADataAtlasManager.GetDataWithTypeById<Item> (kvp.Value.id);
			equip = ADataAtlasManager.GetDataWithTypeById<Equip> (kvp.Value.id);
			//选装备
			if (itemType == ZaldeVexConst.ItemType.equipment && kvp.Value.itemType == ZaldeVexConst.ItemType.equipment && kvp.Value.equipState == ZaldeVexConst.EquipState.Unequip) {
				// The slot enums map to Equip.equipType numbers: arm 1, chest 2, head 3, gloves 4,
				// shoes 5, leg 6, belt 7, medal 8.
				if (equipType == ZaldeVexConst.EquipmentType.all) {
					// The key is equipType*10000 + useLimitation*100. For example, chest (2) at
					// level 15 gives 21500, so items sort by slot first and then by level.
					itemList.Add (new ExtroGameItem (kvp.Value, equip.equipType * 10000 + equip.useLimitation * 100));
				} else if (equipType == ZaldeVexConst.EquipmentType.arm && equip.equipType == 1) {
					itemList.Add (new ExtroGameItem (kvp.Value, equip.equipType * 10000 + equip.useLimitation * 100));
				} else if (equipType == ZaldeVexConst.EquipmentType.chest && equip.equipType == 2) {
					itemList.Add (new ExtroGameItem (kvp.Value, equip.equipType * 10000 + equip.useLimitation * 100));
				} else if (equipType == ZaldeVexConst.EquipmentType.gloves && equip.equipType == 4) {
					itemList.Add (new ExtroGameItem (kvp.Value, equip.equipType * 10000 + equip.useLimitation * 100));
				} else if (equipType == ZaldeVexConst.EquipmentType.head && equip.equipType == 3) {
					itemList.Add (new ExtroGameItem (kvp.Value, equip.equipType * 10000 + equip.useLimitation * 100));
				} else if (equipType == ZaldeVexConst.EquipmentType.belt && equip.equipType == 7) {
					itemList.Add (new ExtroGameItem (kvp.Value, equip.equipType * 10000 + equip.useLimitation * 100));
				} else if (equipType == ZaldeVexConst.EquipmentType.leg && equip.equipType == 6) {
					itemList.Add (new ExtroGameItem (kvp.Value, equip.equipType * 10000 + equip.useLimitation * 100));
				} else if (equipType == ZaldeVexConst.EquipmentType.medal && equip.equipType == 8) {
					itemList.Add (new ExtroGameItem (kvp.Value, equip.equipType * 10000 + equip.useLimitation * 100));
				} else if (equipType == ZaldeVexConst.EquipmentType.shoes && equip.equipType == 5) {
					itemList.Add (new ExtroGameItem (kvp.Value, equip.equipType * 10000 + equip.useLimitation * 100));
				}
			}
			//选材料
			//任何调用ViewSelectEquipmentLogic界面的材料背包，排除所有0个以上的选中的材料
			else if (itemType == ZaldeVexConst.ItemType.material && kvp.Value.itemType == ZaldeVexConst.ItemType.material && item.materialType == materialType && (!ViewForgingLogic.selectedGameItem.Contains (kvp.Value) || kvp.Value.count != 1)) {
				// The key is materialType*100 + itemLevel; type 4 at level 3 gives 403. Every
				// listed material shares materialType, so in effect they sort by level.
				itemList.Add (new ExtroGameItem (kvp.Value, item.materialType * 100 + item.itemLevel));
			}
		}
		// Ascending by key. Equal keys keep no fixed order, because List.Sort is not stable.
		itemList.Sort (delegate(ExtroGameItem a, ExtroGameItem b) {
			return a.quality - b.quality;
		});
	}
	
	public override void FillItemData (GameObject item, int cellindex)
	{
		ViewSelectEquipmentMapper cell = item.GetComponent<ViewSelectEquipmentMapper> ();
		
		// If any checked part is missing, the method logs and returns before wiring the click
		// handler.
		if (cell.cellBG == null || cell.cellIcon == null || cell.cellLevel == null || cell.cellTag == null || cell.panelSelect == null) {
			ADebug.Log ("some component is miss");
			return;
		}

		// Chooses the drawing path from the static itemType, not from each item's own type.
		if (itemType == ZaldeVexConst.ItemType.equipment) {
			Equip equip = ADataAtlasManager.GetDataWithTypeById<Equip> (itemList [cellindex].gameItem.id);

			// The background comes from the Itemquality row keyed by the equipment quality as a
			// string; that row's bottom value is the icon id.
			Iconlist bgName = ADataAtlasManager.GetDataWithTypeById<Iconlist> (ADataAtlasManager.GetDataWithTypeById<Itemquality> (equip.equipQuality.ToString ()).bottom);
			ZaldeVexTools.SetImageSprite (cell.cellBG, bgName);

			Iconlist iconName = ADataAtlasManager.GetDataWithTypeById<Iconlist> (equip.iconId);
			ZaldeVexTools.SetImageSprite (cell.cellIcon, iconName);
			cell.cellLevel.text = "lv" + equip.useLimitation.ToString();

			if (itemList [cellindex].gameItem.equipState == ZaldeVexConst.EquipState.Equiped) {
				cell.cellTag.SetActive (true);
			} else {
				cell.cellTag.SetActive (false);
			}
			cell.panelSelect.SetActive (false);

		} else {

			Item itemData = ADataAtlasManager.GetDataWithTypeById<Item> (itemList [cellindex].gameItem.id);
			// The background of a material is keyed by its itemLevel instead of a quality value.
			Iconlist bgName = ADataAtlasManager.GetDataWithTypeById<Iconlist> (ADataAtlasManager.GetDataWithTypeById<Itemquality> (itemData.itemLevel.ToString ()).bottom);
			ZaldeVexTools.SetImageSprite (cell.cellBG, bgName);
			Iconlist iconName = ADataAtlasManager.GetDataWithTypeById<Iconlist> (itemData.iconId);
			ZaldeVexTools.SetImageSprite (cell.cellIcon, iconName);

			cell.cellTag.SetActive (false);
			cell.panelSelect.SetActive (false);
			cell.panelStar.SetActive (false);
		}
		//装备点击效果
		int temp = cellindex;
		// Cells are refilled, so old handlers are removed before adding a new one; otherwise
		// clicks would stack.
		cell.cellBtn.onClick.RemoveAllListeners ();
		cell.cellBtn.onClick.AddListener (delegate() {

			if (itemType == ZaldeVexConst.ItemType.equipment) {
				// The forging view comes first. Without it, the user info view gets the pick and
				// the detail dialog opens in the "equip" state.
				if (ViewForgingLogic.instance != null) {
					ViewForgingLogic.selectedEquipment = itemList [temp].gameItem;
					ViewForgingLogic.instance.InitializeSelectedMaterialList();
				} else if (ViewUserInfoLogic.instance != null) {
					ViewStorageBoxEquipAdapter.selectedEquipment = itemList [temp].gameItem;
					
					View view = ADataAtlasManager.GetDataWithTypeById<View> ("EquDetailsView");
					Dialog dialog = AUIManager.OpenDialog (view.path + view.uID, null);
					//装备详细界面唤醒方式：装备
					dialog.SetDialogState ("equip");
				}
			} else {
				// Material picks are written, to slot materialIndex of both forging arrays, only
				// while the level toggle is on.
				if ((ViewForgingLogic.instance.GetDataBind ("btn_level")).GetComponent<Toggle> ().isOn) {
					//改用数组，可以比较放便地一次更新所有格子
					ViewForgingLogic.selectedMaterialForUpgradeList[materialIndex] = ADataAtlasManager.GetDataWithTypeById<Item> (itemList [temp].gameItem.id);
					ViewForgingLogic.selectedGameItem[materialIndex] = itemList [temp].gameItem;
				} else if ((ViewForgingLogic.instance.GetDataBind ("btn_refine")).GetComponent<Toggle> ().isOn) {
				}
			}
			
			// 刷新界面
			if (ViewForgingLogic.instance != null) {
				ViewForgingLogic.instance.RefreashDialog ();
				AUIManager.CloseDialog (ViewSelectEquipmentLogic.instance.dialog);
			} else if (ViewUserInfoLogic.instance != null) {
				ViewUserInfoLogic.RefreashThis ();
			}
		});
	}
	
	public override int GetCount ()
	{
		return itemList.Count;
	}

	/// <summary>
	/// 获取是否拥有这个装备，用于显示添加装备界面.
	/// </summary>
	/// <returns><c>true</c>, if this equip or material was have, <c>false</c> otherwise.</returns>
	public static bool IsHaveThisEquipOrMaterial ()
	{
		Item item;
		Equip equip;
		foreach (KeyValuePair<long,GameItem> kvp in ANetModulesDataAtlas.userInfo.itemDic) {
			item = ADataAtlasManager.GetDataWithTypeById<Item> (kvp.Value.id);
			if (itemType == ZaldeVexConst.ItemType.equipment && kvp.Value.itemType == ZaldeVexConst.ItemType.equipment && kvp.Value.equipState == ZaldeVexConst.EquipState.Unequip) {
				if (equipType == ZaldeVexConst.EquipmentType.all) {
					return true;
				}
				equip = ADataAtlasManager.GetDataWithTypeById<Equip> (kvp.Value.id);
				if (equip.equipType == (int)equipType) {
					return true;
				}
			} else if (itemType == ZaldeVexConst.ItemType.material && kvp.Value.itemType == ZaldeVexConst.ItemType.material && item.materialType == materialType) {
				return true;
			}
		}
		return false;
	}
}
