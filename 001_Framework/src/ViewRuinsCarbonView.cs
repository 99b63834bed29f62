/*
 * Shows the details of one ruins stage: its number, up to four monster armies, up to four reward
 * slots and the stage's four stat buffs. Bind only stores the UI element for each key into the
 * fixed-size arrays and fields. StartEnd then reads the static currentScene and index and fills
 * all those references. Both statics must be assigned, and every slot StartEnd touches must
 * already be bound, before StartEnd runs. Otherwise it dereferences null entries.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewRuinsCarbonView : UIViewDataBind
{
    #region 资源绑定 
    /// <summary>
    /// The four stat labels take their text from the stage buff list in StartEnd. Each starts at a
    /// zero percentage.
    /// </summary>
    public Text hpNum;
    public Text atkNum;
    public Text denNum;
    public Text speedNum;

    /// <summary>
    /// Army slot arrays, indexed 0 to 3 by position in the monster army list. Each panel starts
    /// hidden and is shown only for a positive count.
    /// </summary>
    public GameObject[] armyPanels = new GameObject[4];
    public Image[] attakRanges = new Image[4];
    public Text[] armyNames = new Text[4];
    public Text[] armyNums = new Text[4];
    public Image[] icons = new Image[4];
    public MyImage[] armyTypes = new MyImage[4];
    public Image[] bgs = new Image[4];
    public MyImage[] panelStars = new MyImage[4];
    /// <summary>
    /// Star objects for the three badge levels of each army slot. stars1 to stars4 match army slots
    /// 0 to 3, and SetSoldierBadge receives them.
    /// </summary>
    public GameObject[] stars1 = new GameObject[3];
    public GameObject[] stars2 = new GameObject[3];
    public GameObject[] stars3 = new GameObject[3];
    public GameObject[] stars4 = new GameObject[3];
    /// <summary>
    /// Reward slot arrays, indexed by the running reward counter in StartEnd rather than by package
    /// type.
    /// </summary>
    public Text[] faceValues = new Text[4];
    public Image[] itemIcons = new Image[4];
    public Text[] itemNums = new Text[4];
    public Image[] itemBgs = new Image[4];
    public Text[] itemNames = new Text[4];
    #endregion
	
    /// <summary>
    /// The stage being displayed. StartEnd reads its state, battleReport, monsterArmys, packages
    /// and sceneId.
    /// </summary>
    public static Scene currentScene;

    /// <summary>
    /// Stage number put into the title format. It differs from the local reward counter of the same
    /// name in StartEnd.
    /// </summary>
    public static int index;

    /// <summary>
    /// Stores references only and finishes without waiting. A key bound twice overwrites the
    /// earlier element.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "hp_num":
                hpNum = dataBind.GetComponent<Text>();
                break;
            case "attack_num":
                atkNum = dataBind.GetComponent<Text>();
                break;
            case "def_num":
                denNum = dataBind.GetComponent<Text>();
                break;
            case "speed_num":
                speedNum = dataBind.GetComponent<Text>();
                break;
            case "attackRange_1":
                attakRanges[0] = dataBind.GetComponent<Image>();
                break;
            case "attackRange_2":
                attakRanges[1] = dataBind.GetComponent<Image>();
                break;
            case "attackRange_3":
                attakRanges[2] = dataBind.GetComponent<Image>();
                break;
            case "attackRange_4":
                attakRanges[3] = dataBind.GetComponent<Image>();
                break;
            case "army1":
                armyPanels[0] = dataBind.gameObject;
                break;
            case "army2":
                armyPanels[1] = dataBind.gameObject;
                break;
            case "army3":
                armyPanels[2] = dataBind.gameObject;
                break;
            case "army4":
                armyPanels[3] = dataBind.gameObject;
                break;
            case "cell_bg1":
                itemBgs[0] = dataBind.GetComponent<Image>();
                break;
            case "cell_bg2":
                itemBgs[1] = dataBind.GetComponent<Image>();
                break;
            case "cell_bg3":
                itemBgs[2] = dataBind.GetComponent<Image>();
                break;
            case "cell_bg4":
                itemBgs[3] = dataBind.GetComponent<Image>();
                break;
            case "cell_icon1":
                itemIcons[0] = dataBind.GetComponent<Image>();
                break;
            case "cell_icon2":
                itemIcons[1] = dataBind.GetComponent<Image>();
                break;
            case "cell_icon3":
                itemIcons[2] = dataBind.GetComponent<Image>();
                break;
            case "cell_icon4":
                itemIcons[3] = dataBind.GetComponent<Image>();
                break;
            case "cell_num1":
                itemNums[0] = dataBind.GetComponent<Text>();
                break;
            case "cell_num2":
                itemNums[1] = dataBind.GetComponent<Text>();
                break;
            case "cell_num3":
                itemNums[2] = dataBind.GetComponent<Text>();
                break;
            case "cell_num4":
                itemNums[3] = dataBind.GetComponent<Text>();
                break;
            // These keys are accepted but nothing is stored, so those elements keep their prefab
            // state.
            case "cell_numBg1":
                break;
            case "cell_numBg2":
                break;
            case "cell_numBg3":
                break;
            case "cell_numBg4":
                break;
            case "cell_valuable1":
                break;
            case "cell_valuable2":
                break;
            case "cell_valuable3":
                break;
            case "cell_valuable4":
                break;
            case "face_value1":
                faceValues[0] = dataBind.GetComponent<Text>();
                break;
            case "face_value2":
                faceValues[1] = dataBind.GetComponent<Text>();
                break;
            case "face_value3":
                faceValues[2] = dataBind.GetComponent<Text>();
                break;
            case "face_value4":
                faceValues[3] = dataBind.GetComponent<Text>();
                break;
            case "iconname1":
                itemNames[0] = dataBind.GetComponent<Text>();
                break;
            case "iconname2":
                itemNames[1] = dataBind.GetComponent<Text>();
                break;
            case "iconname3":
                itemNames[2] = dataBind.GetComponent<Text>();
                break;
            case "iconname4":
                itemNames[3] = dataBind.GetComponent<Text>();
                break;
            case "nameBg1":
                bgs[0] = dataBind.GetComponent<Image>();
                break;
            case "nameBg2":
                bgs[1] = dataBind.GetComponent<Image>();
                break;
            case "nameBg3":
                bgs[2] = dataBind.GetComponent<Image>();
                break;
            case "nameBg4":
                bgs[3] = dataBind.GetComponent<Image>();
                break;
            case "panel_icon_bottom":
                break;
            case "panel_icon_mid":
                break;
            case "panel_icon_sky":
                break;
            case "panel_icon_top":
                break;
            // The named positions map to slots as mid 0, top 1, bottom 2, sky 3. Icons, names and
            // star groups all use this same order, so army list entry 0 appears in the "mid"
            // elements.
            case "soldier_icon_bottom":
                icons[2] = dataBind.GetComponent<Image>();
                break;
            case "soldier_icon_mid":
                icons[0] = dataBind.GetComponent<Image>();
                break;
            case "soldier_icon_sky":
                icons[3] = dataBind.GetComponent<Image>();
                break;
            case "soldier_icon_top":
                icons[1] = dataBind.GetComponent<Image>();
                break;
            case "soldier_level1_bottom":
                stars3[0] = dataBind.gameObject;
                break;
            case "soldier_level1_mid":
                stars1[0] = dataBind.gameObject;
                break;
            case "soldier_level1_sky":
                stars4[0] = dataBind.gameObject;
                break;
            case "soldier_level1_top":
                stars2[0] = dataBind.gameObject;
                break;
            case "soldier_level2_bottom":
                stars3[1] = dataBind.gameObject;
                break;
            case "soldier_level2_mid":
                stars1[1] = dataBind.gameObject;
                break;
            case "soldier_level2_sky":
                stars4[1] = dataBind.gameObject;
                break;
            case "soldier_level2_top":
                stars2[1] = dataBind.gameObject;
                break;
            case "soldier_level3_bottom":
                stars3[2] = dataBind.gameObject;
                break;
            case "soldier_level3_mid":
                stars1[2] = dataBind.gameObject;
                break;
            case "soldier_level3_sky":
                stars4[2] = dataBind.gameObject;
                break;
            case "soldier_level3_top":
                stars2[2] = dataBind.gameObject;
                break;
            case "soldier_name_bottom":
                armyNames[2] = dataBind.GetComponent<Text>();
                break;
            case "soldier_name_mid":
                armyNames[0] = dataBind.GetComponent<Text>();
                break;
            case "soldier_name_sky":
                armyNames[3] = dataBind.GetComponent<Text>();
                break;
            case "soldier_name_top":
                armyNames[1] = dataBind.GetComponent<Text>();
                break;
            case "soldier_num1":
                armyNums[0] = dataBind.GetComponent<Text>();
                break;
            case "soldier_num2":
                armyNums[1] = dataBind.GetComponent<Text>();
                break;
            case "soldier_num3":
                armyNums[2] = dataBind.GetComponent<Text>();
                break;
            case "soldier_num4":
                armyNums[3] = dataBind.GetComponent<Text>();
                break;

            // Badge backgrounds, indexed by slot. They are passed to SetSoldierBadge together with
            // the star group.
            case "lvbg1": //army level
                panelStars[0] = dataBind.GetComponent<MyImage>();
                break;
            case "lvbg2": //army level
                panelStars[1] = dataBind.GetComponent<MyImage>();
                break;
            case "lvbg3": //army level
                panelStars[2] = dataBind.GetComponent<MyImage>();
                break;
            case "lvbg4": //army level
                panelStars[3] = dataBind.GetComponent<MyImage>();
                break;
            // Army type icons. Their sprite comes from ZaldeVexConst.typeIconName looked up by the
            // army's armyType.
            case "icon_soldiertag1": //army tag
                armyTypes[0] = dataBind.GetComponent<MyImage>();
                break;
            case "icon_soldiertag2": //army tag
                armyTypes[1] = dataBind.GetComponent<MyImage>();
                break;
            case "icon_soldiertag3": //army tag
                armyTypes[2] = dataBind.GetComponent<MyImage>();
                break;
            case "icon_soldiertag4": //army tag
                armyTypes[3] = dataBind.GetComponent<MyImage>();
                break;
            default:
                break;
        }

        // Ends the coroutine at once, since binding here needs no data.
        yield break;
    }

    /// <summary>
    /// Order matters here. Army panels and reward backgrounds are hidden first, and then only the
    /// entries that have data are shown again.
    /// </summary>
    public override void StartEnd()
    {
        //废墟编号
        Text title = GetDataBind("title_carbon").GetComponent<Text>();
        // Substitutes the stage number into the title's existing format text. The title text must
        // contain a {0} placeholder to receive it.
        title.text = string.Format(title.text, ViewRuinsCarbonView.index.ToString());

        int k = 0;

        for(; k < 4; k++)
        {
            armyPanels[k].SetActive(false);
        }


        // A state of 0 keeps the challenge button and hides the report button when there is no
        // battle report. Any other state hides the challenge button instead.
        if(currentScene.state == 0)
        {//挑战
            if(currentScene.battleReport == null || currentScene.battleReport == "")
            { //挑战隐藏查看按钮
                GetDataBind("btn_look").gameObject.SetActive(false);
            }
        }
        else
        {//查看 禁用挑战按钮
            GetDataBind("btn_challenge").gameObject.SetActive(false);
        }

        #region 填充怪兽部队
        List<ArmyEntity> list = currentScene.monsterArmys.armys;

        // Loops over the army list, using k both as the list position and as the UI slot index.
        for (k = 0; k < list.Count; k++)
        {
            // Looks up the army record by the entity's key. Its id gives the icon, background and
            // "attackRange_" sprite names.
            Army data = ADataAtlasManager.GetDataWithTypeById<Army>(list[k].key);

            icons[k].sprite = ZaldeVexTools.GetSpriteWithIconListId(data.id);
            armyTypes[k].sprite = ZaldeVexTools.GetSpriteWithIconListId(ZaldeVexConst.typeIconName[data.armyType]);
            bgs[k].sprite = ZaldeVexTools.GetSpriteWithIconListId(data.id);
            armyNums[k].text = list[k].sane.ToString();
            // A count of zero or less leaves the panel hidden, even though its texts and sprites
            // were still written.
            if(list[k].sane > 0)
                armyPanels[k].SetActive(true);
            armyNames[k].text = ZaldeVexTools.GetStringContentFormat(data.armyName);
            attakRanges[k].sprite = ZaldeVexTools.GetSpriteWithIconListId("attackRange_" + data.id);

            // Chooses the star group matching slot k. The default empty array covers any k beyond
            // 3.
            GameObject[] stars = null;
            switch (k)
            {
                case 0:         
                    stars = stars1;
                    break;
                case 1:
                    stars = stars2;
                    break;
                case 2:
                    stars = stars3;
                    break;
                case 3:
                    stars = stars4;
                    break;
                default:
                    stars = new GameObject[0];
                    break;
            }

            ZaldeVexTools.SetSoldierBadge(data, panelStars[k], stars);
        }
        #endregion


        #region 填充奖励 
        Dictionary<byte, Dictionary<string, int>> packages = currentScene.packages;

        // Hides every reward background so that slots without a reward stay invisible.
        for(k = 0; k < 4; k++)
        {
            itemBgs[k].gameObject.SetActive(false);
        }

        // A running slot counter shared across all package types. For example, two items followed
        // by one equip fill slots 0, 1 and 2.
        int index = 0;
        foreach (var item in packages)
        {
            switch (item.Key)
            {
                // Package key 0: Item records. Only this branch calls SetFaceValue; the other
                // branches hide the face value label.
                case 0://道具
                    foreach (var item1 in item.Value)
                    {
                        // The slot is made visible before the lookup. If the record is not found,
                        // the slot shows with its prefab content and the counter still advances.
                        itemBgs[index].gameObject.SetActive(true);
                        Item data = ADataAtlasManager.GetDataWithTypeById<Item>(item1.Key);

                        if (data != null)
                        {
                            itemIcons[index].sprite = ZaldeVexTools.GetSpriteWithIconListId(data.iconId);
                            // The background sprite is the "bottom" field of the Itemquality
                            // record keyed by the item level as a string.
                            itemBgs[index].sprite = ZaldeVexTools.GetSpriteWithIconListId(ADataAtlasManager.GetDataWithTypeById<Itemquality>(data.itemLevel.ToString()).bottom);

                            ZaldeVexTools.SetFaceValue(data, faceValues[index], null);
                            itemNums[index].text = item1.Value.ToString();
                            itemNames[index].text = ZaldeVexTools.GetStringContentFormat(data.itemName);
                        }

                        
                        
                        index++;
                    }
                    break;
                // Package key 1: Equip records. The background quality comes from equipQuality.
                case 1://装备
                    foreach (var item1 in item.Value)
                    {
                        itemBgs[index].gameObject.SetActive(true);
                        Equip data = ADataAtlasManager.GetDataWithTypeById<Equip>(item1.Key);

                        if (data != null)
                        {
                            itemIcons[index].sprite = ZaldeVexTools.GetSpriteWithIconListId(data.iconId);
                            itemBgs[index].sprite = ZaldeVexTools.GetSpriteWithIconListId(ADataAtlasManager.GetDataWithTypeById<Itemquality>(data.equipQuality.ToString()).bottom);
                            faceValues[index].gameObject.SetActive(false);
                            itemNums[index].text = item1.Value.ToString();
                            itemNames[index].text = ZaldeVexTools.GetStringContentFormat(data.equipName);
                        }

                        
                        index++;
                    }
                    break;
                // Package key 2 also looks up Item records, but hides the face value label.
                case 2://饰品
                    foreach (var item1 in item.Value)
                    {
                        itemBgs[index].gameObject.SetActive(true);
                        Item data = ADataAtlasManager.GetDataWithTypeById<Item>(item1.Key);

                        if (data != null)
                        {
                            itemIcons[index].sprite = ZaldeVexTools.GetSpriteWithIconListId(data.iconId);
                            itemBgs[index].sprite = ZaldeVexTools.GetSpriteWithIconListId(ADataAtlasManager.GetDataWithTypeById<Itemquality>(data.itemLevel.ToString()).bottom);

                            faceValues[index].gameObject.SetActive(false);
                            itemNums[index].text = item1.Value.ToString();
                            itemNames[index].text = ZaldeVexTools.GetStringContentFormat(data.itemName);
                        }

                        
                        index++;
                    }
                    break;
                // Keys 3, 4 and 5 are resources. Their background sprite is not replaced, so it
                // keeps the prefab image.
                case 3:
                case 4:
                case 5:
                    foreach (var item1 in item.Value)
                    {
                        itemBgs[index].gameObject.SetActive(true);
                        Resourcestype data = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(item1.Key);

                        if (data != null)
                        {
                            itemIcons[index].sprite = ZaldeVexTools.GetSpriteWithIconListId(data.iconId);
                            faceValues[index].gameObject.SetActive(false);
                            itemNums[index].text = item1.Value.ToString();
                            itemNames[index].text = ZaldeVexTools.GetStringContentFormat(data.name);
                        }

                        
                        index++;
                    }
                    break;
                // Any other package key is skipped and uses no slot.
                default:
                    break;
            }
        }
        #endregion

        #region 场景BUFF
        // The stage's buff list comes from the Ruinscheckpoin record for currentScene.sceneId.
        Ruinscheckpoin ruinscheckpoin = ADataAtlasManager.GetDataWithTypeById<Ruinscheckpoin>(currentScene.sceneId);
        List<string> bufflist = ruinscheckpoin.bufflist;
        // All four labels are reset to zero first, so stats absent from the buff list still show a
        // value.
        hpNum.text = ZaldeVexTools.FloatToPercentString(0, 0);
        atkNum.text = ZaldeVexTools.FloatToPercentString(0, 0);
        denNum.text = ZaldeVexTools.FloatToPercentString(0, 0);
        speedNum.text = ZaldeVexTools.FloatToPercentString(0, 0);

        foreach (var item in bufflist)
        {
            // Each buff is a colon-separated string. Field 0 is the stat name and field 2 is the
            // value; for "A_ImpAtk:x:0.1" the attack label gets FloatToPercentString(0.1, 0).
            string[] data = item.Split(':');

            switch (data[0])
            {
                // When a stat appears more than once, the later entry overwrites the earlier label
                // text.
                case "A_ImpHp":
                    hpNum.text = ZaldeVexTools.FloatToPercentString(float.Parse(data[2]), 0);
                    break;
                case "A_ImpAtk":
                    atkNum.text = ZaldeVexTools.FloatToPercentString(float.Parse(data[2]), 0);
                    break;
                case "A_ImpDef":
                    denNum.text = ZaldeVexTools.FloatToPercentString(float.Parse(data[2]), 0);
                    break;
                case "A_ImpMobi":
                    speedNum.text = ZaldeVexTools.FloatToPercentString(float.Parse(data[2]), 0);
                    break;
                // Unrecognised buff names leave the labels unchanged.
                default:
                    break;
            }
        }
        #endregion
    }
}
