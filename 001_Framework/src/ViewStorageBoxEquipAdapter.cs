/*
 * Lists the player's equipment four items per row for a storage box list. Initialize collects
 * every equipment-type item from the user item dictionary, pairs it with its Equip data and sorts
 * the list. GetCount reports the number of rows. FillItemData fills the slots of a
 * ViewStorageBoxCellMapper row and sets each slot's equip click to store its item in the static
 * selectedEquipment.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

public class ViewStorageBoxEquipAdapter : ListDataAdapter {
    public List<EquipmentInnerInfo> itemList = new List<EquipmentInnerInfo>();
    private int row = 0;
    public static GameItem selectedEquipment = null;
    public static ViewStorageBoxCellMapper preSelectedMaterialGameobject = null;
    public class EquipmentInnerInfo
    {
        public GameItem gi;
        public Equip equip;
        public EquipmentInnerInfo(GameItem gi , Equip equip)
        {
            this.gi = gi;
            this.equip = equip;
        }
    }
    public override void Initialize()
    {
        itemList.Clear();
        Equip tempEquip = null;
        foreach (KeyValuePair<long, GameItem> kv in ANetModulesDataAtlas.userInfo.itemDic)
        {
            if (kv.Value.itemType == ZaldeVexConst.ItemType.equipment)
            {
                tempEquip = ADataAtlasManager.GetDataWithTypeById<Equip>(kv.Value.id);
                itemList.Add(new EquipmentInnerInfo(kv.Value , tempEquip));
            }
        }
        itemList.Sort(delegate(EquipmentInnerInfo listA, EquipmentInnerInfo listB)
        {
            // Higher equipState sorts first, then lower equipType, then lower useLimitation. E.g.
            // A with state 1 and B with state 0, all else equal, give X - (10000000 + X) =
            // -10000000, so A comes first.
            return (int)listB.gi.equipState * 10000000 + listA.equip.equipType * 10000 + listA.equip.useLimitation * 100 - ((int)listA.gi.equipState * 10000000 + listB.equip.equipType * 10000 + listB.equip.useLimitation * 100);
        });
    }
    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewStorageBoxCellMapper tempMapper = item.GetComponent<ViewStorageBoxCellMapper>();
        // Logs and leaves the row untouched if any of these four arrays is missing.
        if (tempMapper.cellBG == null || tempMapper.cellIcon == null || tempMapper.cellNum == null || tempMapper.cellNumBG == null)
        {
            ADebug.Log("some component is miss");
            return;
        }
        int i = 0;
        // Row cellindex covers items cellindex*4 to cellindex*4+3. The loop stops at four slots or
        // the end of the list, leaving i at the first empty slot.
        for (; cellindex * 4 + i < itemList.Count && i < 4; i++)
        {
            Iconlist equipBgIconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Itemquality>(itemList[cellindex * 4 + i].equip.equipQuality.ToString()).bottom);
            ZaldeVexTools.SetImageSprite(tempMapper.cellBG[i], equipBgIconList);
            Iconlist equipIconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemList[cellindex * 4 + i].equip.iconId);
            ZaldeVexTools.SetImageSprite(tempMapper.cellIcon[i], equipIconList.foldername, equipIconList.uID);
            Iconlist equipNumBgIconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Itemquality>(itemList[cellindex * 4 + i].equip.equipQuality.ToString()).corner);
            ZaldeVexTools.SetImageSprite(tempMapper.cellNumBG[i], equipNumBgIconList.foldername, equipNumBgIconList.uID);
            tempMapper.cellNum[i].text = itemList[cellindex * 4 + i].gi.count.ToString();
            tempMapper.panelCell[i].SetActive(true);
            if (itemList[cellindex * 4 + i].gi.equipState == ZaldeVexConst.EquipState.Equiped)
            {
                tempMapper.tagEquiped[i].SetActive(true);
            }
            else
            {
                tempMapper.tagEquiped[i].SetActive(false);
            }
            tempMapper.panelEquiped[i].SetActive(true);
            tempMapper.panelComposed[i].SetActive(false);

            // i is one variable for the whole loop, so the handler captures these copies; without
            // them every slot would read the final i.
            var temp1 = cellindex;
            var temp2 = i;
            tempMapper.equipClickCell[i] = delegate
            {
                selectedEquipment = itemList[temp1 * 4 + temp2].gi;
            };
        }
        // Hides the leftover slots, e.g. with 10 items row 2 shows items 8 and 9 and hides slots 2
        // and 3.
        for( ; i < 4 ; i ++)
        {
            tempMapper.panelCell[i].SetActive(false);
        }
    }
    public override int GetCount()
    {
        // Rounds up: 10 items give 3 rows and 0 items give 0.
        row = Mathf.CeilToInt(itemList.Count / 4f);
        return row;
    }
}
