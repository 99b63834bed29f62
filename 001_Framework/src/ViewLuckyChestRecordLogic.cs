/*
 * Shows a record of nine lucky-chest cells, drawing each cell's item and marking the cells whose
 * items have already been opened, with the order in which each was opened. Bind runs once per
 * keyed UI element and stores components into nine-slot arrays, where the key's trailing digit 1–9
 * becomes index 0–8. StartBegin then publishes the static instance and copies the opened-item
 * records from the shared luckytableInfo. After that, StartEnd walks the nine entries of
 * sudokuItems, fills each cell through SetIconSprite and pairs cells with opened records.
 * SetIconSprite reads everything through the static instance, so it only works while a spawned
 * view has finished binding.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewLuckyChestRecordLogic : UIViewDataBind
{
    /// <summary>
    /// Each of these arrays is indexed 0–8 by cell, filled in Bind from keys ending in 1–9 (digit
    /// minus one). StartEnd and SetIconSprite touch every slot of cellBgs, icons, values, multiBgs,
    /// multiContents and alreadyOpens, so all nine keys of each kind are expected to be bound.
    /// </summary>
    MyImage[] cellBgs = new MyImage[9];
    Image[] icons = new Image[9];
    Text[] values = new Text[9];
    Image[] multiBgs = new Image[9];
    Text[] multiContents = new Text[9];
    Transform[] alreadyOpens = new Transform[9];
    /// <summary>
    /// Private list of opened-item records filled in StartBegin; a record's position j here is what
    /// StartEnd shows as the one-based open order j+1.
    /// </summary>
    List<LuckTable.SudokuItemInfo> alreadyOpenItems = new List<LuckTable.SudokuItemInfo>();

    /// <summary>
    /// Lets the static SetIconSprite reach the bound arrays; assigned in StartBegin and OnSpawn and
    /// cleared in OnDeSpawn.
    /// </summary>
    public static ViewLuckyChestRecordLogic instance;

    /// <summary>
    /// Maps one bound element to its slot by key; it yields nothing, so each call completes in a
    /// single step.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "cell_bg1":
                cellBgs[0] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg2":
                cellBgs[1] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg3":
                cellBgs[2] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg4":
                cellBgs[3] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg5":
                cellBgs[4] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg6":
                cellBgs[5] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg7":
                cellBgs[6] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg8":
                cellBgs[7] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg9":
                cellBgs[8] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon1":
                icons[0] = dataBind.GetComponent<Image>();
                break;
            case "cell_icon2":
                icons[1] = dataBind.GetComponent<Image>();
                break;
            case "cell_icon3":
                icons[2] = dataBind.GetComponent<Image>();
                break;
            case "cell_icon4":
                icons[3] = dataBind.GetComponent<Image>();
                break;
            case "cell_icon5":
                icons[4] = dataBind.GetComponent<Image>();
                break;
            case "cell_icon6":
                icons[5] = dataBind.GetComponent<Image>();
                break;
            case "cell_icon7":
                icons[6] = dataBind.GetComponent<Image>();
                break;
            case "cell_icon8":
                icons[7] = dataBind.GetComponent<Image>();
                break;
            case "cell_icon9":
                icons[8] = dataBind.GetComponent<Image>();
                break;
            // Number backgrounds are not cached but switched off as soon as they bind, so this
            // record view never shows a count badge.
            case "cell_numBg1":
                dataBind.gameObject.SetActive(false);
                break;
            case "cell_numBg2":
                dataBind.gameObject.SetActive(false);
                break;
            case "cell_numBg3":
                dataBind.gameObject.SetActive(false);
                break;
            case "cell_numBg4":
                dataBind.gameObject.SetActive(false);
                break;
            case "cell_numBg5":
                dataBind.gameObject.SetActive(false);
                break;
            case "cell_numBg6":
                dataBind.gameObject.SetActive(false);
                break;
            case "cell_numBg7":
                dataBind.gameObject.SetActive(false);
                break;
            case "cell_numBg8":
                dataBind.gameObject.SetActive(false);
                break;
            case "cell_numBg9":
                dataBind.gameObject.SetActive(false);
                break;
            // These keys, like the other empty cases below, are matched but take no action in this
            // view.
            case "cell_valuable1":
                break;
            case "cell_valuable2":
                break;
            case "cell_valuable3":
                break;
            case "cell_valuable4":
                break;
            case "cell_valuable5":
                break;
            case "cell_valuable6":
                break;
            case "cell_valuable7":
                break;
            case "cell_valuable8":
                break;
            case "cell_valuable9":
                break;
            case "face_value1":
                values[0] = dataBind.GetComponent<Text>();
                break;
            case "face_value2":
                values[1] = dataBind.GetComponent<Text>();
                break;
            case "face_value3":
                values[2] = dataBind.GetComponent<Text>();
                break;
            case "face_value4":
                values[3] = dataBind.GetComponent<Text>();
                break;
            case "face_value5":
                values[4] = dataBind.GetComponent<Text>();
                break;
            case "face_value6":
                values[5] = dataBind.GetComponent<Text>();
                break;
            case "face_value7":
                values[6] = dataBind.GetComponent<Text>();
                break;
            case "face_value8":
                values[7] = dataBind.GetComponent<Text>();
                break;
            case "face_value9":
                values[8] = dataBind.GetComponent<Text>();
                break;
            case "get_gift_num1":
                break;
            case "get_gift_num2":
                break;
            case "get_gift_num3":
                break;
            case "get_gift_num4":
                break;
            case "get_gift_num5":
                break;
            case "get_gift_num6":
                break;
            case "get_gift_num7":
                break;
            case "get_gift_num8":
                break;
            case "get_gift_num9":
                break;
            case "itemBg1":
                break;
            case "itemBg2":
                break;
            case "itemBg3":
                break;
            case "itemBg4":
                break;
            case "itemBg5":
                break;
            case "itemBg6":
                break;
            case "itemBg7":
                break;
            case "itemBg8":
                break;
            case "itemBg9":
                break;
            case "multipleBg1":
                multiBgs[0] = dataBind.GetComponent<Image>();
                break;
            case "multipleBg2":
                multiBgs[1] = dataBind.GetComponent<Image>();
                break;
            case "multipleBg3":
                multiBgs[2] = dataBind.GetComponent<Image>();
                break;
            case "multipleBg4":
                multiBgs[3] = dataBind.GetComponent<Image>();
                break;
            case "multipleBg5":
                multiBgs[4] = dataBind.GetComponent<Image>();
                break;
            case "multipleBg6":
                multiBgs[5] = dataBind.GetComponent<Image>();
                break;
            case "multipleBg7":
                multiBgs[6] = dataBind.GetComponent<Image>();
                break;
            case "multipleBg8":
                multiBgs[7] = dataBind.GetComponent<Image>();
                break;
            case "multipleBg9":
                multiBgs[8] = dataBind.GetComponent<Image>();
                break;
            case "panel_effect1":
                break;
            case "panel_effect2":
                break;
            case "panel_effect3":
                break;
            case "panel_effect4":
                break;
            case "panel_effect5":
                break;
            case "panel_effect6":
                break;
            case "panel_effect7":
                break;
            case "panel_effect8":
                break;
            case "panel_effect9":
                break;
            case "shuffleBtn":
                break;
            // For these "tag_geted" keys only the Transform is kept, because StartEnd only toggles
            // its GameObject to mark an opened cell.
            case "tag_geted1":
                alreadyOpens[0] = dataBind.transform;
                break;
            case "tag_geted2":
                alreadyOpens[1] = dataBind.transform;
                break;
            case "tag_geted3":
                alreadyOpens[2] = dataBind.transform;
                break;
            case "tag_geted4":
                alreadyOpens[3] = dataBind.transform;
                break;
            case "tag_geted5":
                alreadyOpens[4] = dataBind.transform;
                break;
            case "tag_geted6":
                alreadyOpens[5] = dataBind.transform;
                break;
            case "tag_geted7":
                alreadyOpens[6] = dataBind.transform;
                break;
            case "tag_geted8":
                alreadyOpens[7] = dataBind.transform;
                break;
            case "tag_geted9":
                alreadyOpens[8] = dataBind.transform;
                break;
            case "text_multiple1":
                multiContents[0] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple2":
                multiContents[1] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple3":
                multiContents[2] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple4":
                multiContents[3] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple5":
                multiContents[4] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple6":
                multiContents[5] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple7":
                multiContents[6] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple8":
                multiContents[7] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple9":
                multiContents[8] = dataBind.GetComponent<Text>();
                break;
        }
        yield break;
    }

    /// <summary>
    /// Must run before StartEnd, since both the instance used by SetIconSprite and the
    /// opened-record list are set here.
    /// </summary>
    public override void StartBegin()
    {
        instance = this;
        // Adds the records one by one into this view's own list, so later additions to or removals
        // from the shared list do not change which records StartEnd pairs with cells.
        for (int i = 0; i < ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems.Count; i++)
        {
            LuckTable.SudokuItemInfo info = ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems[i];
            alreadyOpenItems.Add(info);
        }
    }

    /// <summary>
    /// isSetted holds indices j of opened records already given to a cell, so each record marks at
    /// most one cell. Example: cells 2 and 5 both hold item X and X was opened once as record j=0;
    /// cell 2 takes j=0 and shows "1", then cell 5 finds j=0 in isSetted and stays unmarked.
    /// </summary>
    public override void StartEnd()
    {
        List<int> isSetted = new List<int>();
        for (int i = 0; i < 9; i++)
        {
            // Each cell starts with its opened mark and draw label hidden, so only cells that find
            // an unused matching record show them.
            alreadyOpens[i].gameObject.SetActive(false);
            GetDataBind("text_drawTime" + (i + 1)).gameObject.SetActive(false);
            string sudokuItem = ANetModulesDataAtlas.luckytableInfo.sudokuItems[i];
            // Each sudokuItems entry is a '|'-separated string whose second field (index 1) is the
            // item id used for the table lookup and for matching; an entry with no '|' makes the
            // [1] access throw.
            string currentItemId = sudokuItem.Split('|')[1];
            Item item = ADataAtlasManager.GetDataWithTypeById<Item>(currentItemId);
            SetIconSprite(item, i);
            for (int j = 0; j < alreadyOpenItems.Count; j++)
            {
                string itemId = alreadyOpenItems[j].itemId;
                // The opened record's itemId uses the same '|' layout, so the same second field is
                // compared.
                if (itemId.Split('|')[1] == currentItemId)
                {
                    if (!isSetted.Contains(j))
                    {
                        GetDataBind("text_drawTime" + (i + 1)).gameObject.SetActive(true);
                        alreadyOpens[i].gameObject.SetActive(true);
                        Text text = GetDataBind("text_drawTime" + (i + 1)).GetComponent<Text>();
                        // The label's existing text is used as the format pattern, with {0}
                        // replaced by the one-based open order j+1.
                        text.text = string.Format(text.text, (j + 1).ToString());
                        isSetted.Add(j);
                        // Stops at the first unused match so one cell takes exactly one record.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses one of two layouts for cell i from the item data; it is static and works through
    /// instance, so it needs a live, fully bound view.
    /// </summary>
    public static void SetIconSprite(Item item, int i)
    {
        // Items with itemType 99 show a multiplier instead of an icon. The cell background is
        // hidden, and the multiplier object is activated with its own Image component disabled, so
        // its background graphic is not drawn. The text becomes "x" plus effectAfterUse, e.g. 3
        // gives "x3".
        if (item.itemType == 99)
        {
            instance.cellBgs[i].gameObject.SetActive(false);
            instance.multiBgs[i].gameObject.SetActive(true);
            instance.multiBgs[i].enabled = false;
            instance.multiContents[i].text = "x" + item.effectAfterUse;
        }
        else
        {
            // Other items show the normal cell and hide the multiplier object, so a cell that was
            // earlier drawn in the other layout is switched back.
            instance.cellBgs[i].gameObject.SetActive(true);
            instance.multiBgs[i].gameObject.SetActive(false);
            ZaldeVexTools.SetFaceValue(item, instance.values[i], null);
            instance.icons[i].sprite = ZaldeVexTools.GetSpriteWithIconListId(item.iconId);
            // The quality background is found by using the item's itemLevel, turned into a string,
            // as the Itemquality id, and its bottom sprite is applied.
            instance.cellBgs[i].SetImageSprite(ADataAtlasManager.GetDataWithTypeById<Itemquality>(item.itemLevel.ToString()).bottom);
        }
    }

    public override void OnSpawn()
    {
        // Set here as well as in StartBegin, so the instance is already valid when the view is
        // spawned.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after the base despawn so SetIconSprite no longer reaches a view that is out of
        // use.
        instance = null;
    }
}
