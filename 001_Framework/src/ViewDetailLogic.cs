/*
 * Fills a building detail view from static game tables and the current player state, and wires its
 * buttons. StartBegin looks up the selected building's definition, its current level row and its
 * live record, and stores them in three fields. BindModule and Bind then read those fields for
 * each bound key. BindModule attaches click and open handlers. Bind sets texts, icons and panel
 * visibility, and GetDetailInfo formats each numeric parameter, adding a highlighted bonus taken
 * from buffs where one applies. StartBegin must run before any binding or click handler reads the
 * fields, or they are null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Framework;

/// <summary>
/// View logic for one building's detail screen. Each visible element is matched by its bind key
/// string inside BindModule or Bind, and keys not listed fall through to a default that does
/// nothing.
/// </summary>
public class ViewDetailLogic: UIViewDataBind
{
    /// <summary>
    /// Points at the live view. It is set in StartBegin and OnSpawn and cleared in OnDeSpawn, so it
    /// is null once the view has been despawned.
    /// </summary>
    public static ViewDetailLogic instance;
    /// <summary>
    /// Static definition of the selected building. It supplies the type, the id, and the parallel
    /// lists paramNameList, paramDesList, paramIcon and datatype that are indexed by parameter
    /// slot.
    /// </summary>
    Building building;
    /// <summary>
    /// Level row for the selected building's current level. Its paramList holds the raw numbers for
    /// each slot as strings, and it also holds attackForce and armyID.
    /// </summary>
    Buildinglevel buildingLevel;
    /// <summary>
    /// Live record of the selected building from the host data buffer. Only the production figures
    /// for resource buildings read it.
    /// </summary>
    BuildingInfo buildingInfo;

    /** 
     * 绑定数据
     * @param  dataBind:绑定数据的原字符
     * @param  button:绑定的按钮
     **/
    public override void BindModule(DataBind dataBind, Button button)
    {
        // Help buttons 1 to 6 share one pattern. The click handler reads the building field when
        // the click happens, not when it is bound, and it opens a tip only for type 1 buildings
        // whose name list is long enough for that slot. For example, with three names, help_btn4
        // does nothing.
        switch (dataBind.key)
        {
            case "help_btn1":
                button.onClick.AddListener(delegate ()
                {
                    if (building.buildingType == 1 && building.paramNameList.Count >= 1)
                    {
                        ShowDetailTip(building.paramDesList[0]);
                    }
                });
                break;
            case "help_btn2":
                button.onClick.AddListener(delegate ()
                {
                    if (building.buildingType == 1 && building.paramNameList.Count >= 2)
                    {
                        ShowDetailTip(building.paramDesList[1]);
                    }
                });
                break;
            case "help_btn3":
                button.onClick.AddListener(delegate ()
                {
                    // Radar is let through even when fewer than three parameter names exist. The
                    // description is still read from paramDesList[2].
                    if (building.buildingType == 1 && (building.paramNameList.Count >= 3 || building.id == "Radar"))
                    {
                        ShowDetailTip(building.paramDesList[2]);
                    }
                });
                break;
            case "help_btn4":
                button.onClick.AddListener(delegate ()
                {
                    if (building.buildingType == 1 && building.paramNameList.Count >= 4)
                    {
                        ShowDetailTip(building.paramDesList[3]);
                    }
                });
                break;
            case "help_btn5":
                button.onClick.AddListener(delegate ()
                {
                    if (building.buildingType == 1 && building.paramNameList.Count >= 5)
                    {
                        ShowDetailTip(building.paramDesList[4]);
                    }
                });
                break;
            case "help_btn6":
                button.onClick.AddListener(delegate ()
                {
                    if (building.buildingType == 1 && building.paramNameList.Count >= 6)
                    {
                        ShowDetailTip(building.paramDesList[5]);
                    }
                });
                break;
            // Only fills ANetModulesDataAtlas.secondConfirm with a one-element array holding the
            // localized building name. Nothing here opens a dialog.
            case "btn_destroying":
                button.onClick.AddListener(delegate ()
                {
                    // Looks the building up again from currentBuilding at click time instead of
                    // using the cached field. The name key is then resolved through the
                    // Stringcontent table on the next line.
                    string key = ADataAtlasManager.GetDataWithTypeById<Building>(ANetModulesDataAtlas.currentBuilding.buildingID).buildingName;
                    ANetModulesDataAtlas.secondConfirm = new string[] { ADataAtlasManager.GetDataWithTypeById<Stringcontent>(key).content };
                });
                break;
            // Both resource buttons add to actionInModuleBegin instead of onClick. They only set
            // which tab index ViewResPropsMainLogic opens on: 0 for food and 1 for metal.
            case "btn_addfood":
                actionInModuleBegin += delegate ()
                {
                    ViewResPropsMainLogic.toggleIndex = 0;
                };
                break;
            case "btn_addmetal":
                actionInModuleBegin += delegate ()
                {
                    ViewResPropsMainLogic.toggleIndex = 1;
                };
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Opens the detail tip dialog prefab and writes the formatted string for stringID into its
    /// child named text_info. It throws if the dialog has no such descendant.
    /// </summary>
    static void ShowDetailTip(string stringID)
    {
        Dialog aDialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/generalTips_detail");
        Text contentText = ZaldeVexTools.FindDeepChild(aDialog.transform, "text_info").GetComponent<Text>();
        contentText.text = ZaldeVexTools.GetStringContentFormat(stringID);
    }

    /// <summary>
    /// An iterator method, so none of this body runs until the caller first advances the
    /// enumerator. It yields no values, and the yield break at the end finishes after one
    /// synchronous pass over the key.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "build_name":
                dataBind.Text.text = building.buildingName;
                break;
            case "build_level":
                // Shows the live level from currentBuilding rather than anything stored in
                // buildingLevel.
                dataBind.Text.text = ANetModulesDataAtlas.currentBuilding.level.ToString();
                break;
            case "profile_name":
                // profile_name and profile_text treat buildingName and buildingDescription as keys
                // into the Stringcontent table. build_name, by contrast, shows the raw
                // buildingName key.
                dataBind.Text.text = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(building.buildingName).content;
                break;
            case "profile_text":
                dataBind.Text.text = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(building.buildingDescription).content;
                break;
            // Building type 2 shows the illustration panel with the first parameter name as its
            // text. Type 1 shows the parameter list panel instead, and every other type shows
            // neither panel.
            case "panel_illustrate":
                switch (building.buildingType)
                {
                    case 2:
                        dataBind.gameObject.SetActive(true);
                        break;
                    default:
                        dataBind.gameObject.SetActive(false);
                        break;
                }
                break;
            case "panel_illustrate_text":
                switch (building.buildingType)
                {
                    case 2:
                        dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(building.paramNameList[0]);
                        break;
                    default:
                        break;
                }
                break;
            case "panel_list":
                switch (building.buildingType)
                {
                    case 1:
                        dataBind.gameObject.SetActive(true);
                        break;
                    default:
                        dataBind.gameObject.SetActive(false);
                        break;
                }
                break;
            // Slot 1 is visible for type 1 buildings that have at least one parameter name. A
            // Radar then hides it again when the formatted text of its level's armyID is empty.
            case "panel1":
                if (building.buildingType == 1 && building.paramNameList.Count >= 1)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }

                if (building.id == "Radar")
                {
                    if (ZaldeVexTools.GetStringContentFormat(buildingLevel.armyID) == string.Empty)
                        dataBind.gameObject.SetActive(false);
                }
                break;
            // For a Radar, the armyID text from the level row overwrites any parameter name set
            // just above, so slot 1 names the army instead.
            case "info1":
                if (building.buildingType == 1 && building.paramNameList.Count >= 1)
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(building.paramNameList[0]);
                }

                if (building.id == "Radar")
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(buildingLevel.armyID);
                }
                break;
            // The sprite is first loaded from the icon row's folder and id, then SetImageSprite is
            // called with the same row. Both steps run for a type 1 building, and again for a
            // Radar.
            case "icon1":
                if (building.buildingType == 1 && building.paramNameList.Count >= 1)
                {
                    Iconlist i = ADataAtlasManager.GetDataWithTypeById<Iconlist>(building.paramIcon[0]);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(i.foldername, i.uID);
                    ZaldeVexTools.SetImageSprite(dataBind.MyImage, i);
                }

                if (building.id == "Radar")
                {
                    Iconlist i = ADataAtlasManager.GetDataWithTypeById<Iconlist>(building.paramIcon[0]);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(i.foldername, i.uID);
                    ZaldeVexTools.SetImageSprite(dataBind.MyImage, i);
                }
                break;
            // For a Radar, the slot 1 value is cleared after GetDetailInfo(0) has filled it. Only
            // the armyID label and the icon remain.
            case "num1":
                if (building.buildingType == 1 && building.paramNameList.Count >= 1)
                {
                    dataBind.Text.text = GetDetailInfo(0);
                }

                if (building.id == "Radar")
                {
                    dataBind.Text.text = "";
                }
                break;
            // Slots 2 and 3 require building type 1 as well as enough parameter names. Each slot's
            // panel, info, icon and num keys use the same test, so hidden panels are not filled.
            case "panel2":
                switch (building.buildingType)
                {
                    case 1:
                        if (building.paramNameList.Count >= 2)
                        {
                            dataBind.gameObject.SetActive(true);
                        }
                        else
                        {
                            dataBind.gameObject.SetActive(false);
                        }
                        break;
                    default:
                        dataBind.gameObject.SetActive(false);
                        break;
                }
                break;
            case "info2":
                switch (building.buildingType)
                {
                    case 1:
                        if (building.paramNameList.Count >= 2)
                        {
                            dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(building.paramNameList[1]);
                        }
                        break;
                    default:
                        break;
                }
                break;
            case "icon2":
                switch (building.buildingType)
                {
                    case 1:
                        if (building.paramNameList.Count >= 2)
                        {
                            Iconlist i = ADataAtlasManager.GetDataWithTypeById<Iconlist>(building.paramIcon[1]);
                            dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(i.foldername, i.uID);
                            ZaldeVexTools.SetImageSprite(dataBind.MyImage, i);
                        }
                        break;
                    default:
                        break;
                }
                break;
            case "num2":
                switch (building.buildingType)
                {
                    case 1:
                        if (building.paramNameList.Count >= 2)
                        {
                            dataBind.Text.text = GetDetailInfo(1);
                        }
                        break;
                    default:
                        break;
                }
                break;
            case "panel3":
                switch (building.buildingType)
                {
                    case 1:
                        if (building.paramNameList.Count >= 3)
                        {
                            dataBind.gameObject.SetActive(true);
                        }
                        else
                        {
                            dataBind.gameObject.SetActive(false);
                        }
                        break;
                    default:
                        dataBind.gameObject.SetActive(false);
                        break;
                }
                break;
            case "info3":
                switch (building.buildingType)
                {
                    case 1:
                        if (building.paramNameList.Count >= 3)
                        {
                            dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(building.paramNameList[2]);
                        }
                        break;
                    default:
                        break;
                }
                break;
            case "icon3":
                switch (building.buildingType)
                {
                    case 1:
                        if (building.paramNameList.Count >= 3)
                        {
                            Iconlist i = ADataAtlasManager.GetDataWithTypeById<Iconlist>(building.paramIcon[2]);
                            dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(i.foldername, i.uID);
                            ZaldeVexTools.SetImageSprite(dataBind.MyImage, i);
                        }
                        break;
                    default:
                        break;
                }
                break;
            case "num3":
                switch (building.buildingType)
                {
                    case 1:
                        if (building.paramNameList.Count >= 3)
                        {
                            dataBind.Text.text = GetDetailInfo(2);
                        }
                        break;
                    default:
                        break;
                }
                break;

            // Slots 4 to 6 test only the parameter count, not the building type. A slot n appears
            // whenever paramNameList has at least n entries.
            case "panel4":
                if (building.paramNameList.Count >= 4)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "info4":
                if (building.paramNameList.Count >= 4)
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(building.paramNameList[3]);
                }
                break;
            case "icon4":
                if (building.paramNameList.Count >= 4)
                {
                    Iconlist i = ADataAtlasManager.GetDataWithTypeById<Iconlist>(building.paramIcon[3]);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(i.foldername, i.uID);
                    ZaldeVexTools.SetImageSprite(dataBind.MyImage, i);
                }
                break;
            case "num4":
                if (building.paramNameList.Count >= 4)
                {
                    dataBind.Text.text = GetDetailInfo(3);
                }
                break;

            case "panel5":
                if (building.paramNameList.Count >= 5)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "info5":
                if (building.paramNameList.Count >= 5)
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(building.paramNameList[4]);
                }
                break;
            case "icon5":
                if (building.paramNameList.Count >= 5)
                {
                    Iconlist i = ADataAtlasManager.GetDataWithTypeById<Iconlist>(building.paramIcon[4]);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(i.foldername, i.uID);
                    ZaldeVexTools.SetImageSprite(dataBind.MyImage, i);
                }
                break;
            case "num5":
                if (building.paramNameList.Count >= 5)
                {
                    dataBind.Text.text = GetDetailInfo(4);
                }
                break;

            case "panel6":
                if (building.paramNameList.Count >= 6)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "info6":
                if (building.paramNameList.Count >= 6)
                {
                    dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(building.paramNameList[5]);
                }
                break;
            case "icon6":
                if (building.paramNameList.Count >= 6)
                {
                    Iconlist i = ADataAtlasManager.GetDataWithTypeById<Iconlist>(building.paramIcon[5]);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(i.foldername, i.uID);
                    ZaldeVexTools.SetImageSprite(dataBind.MyImage, i);
                }
                break;
            case "num6":
                if (building.paramNameList.Count >= 6)
                {
                    dataBind.Text.text = GetDetailInfo(5);
                }
                break;

            default:
                break;
        }
        // Ends the enumeration, so the caller gets no yielded values.
        yield break;
    }

    /// <summary>
    /// 建筑的详细数值
    /// </summary>
    private string GetDetailInfo(int index)
    {
        // Builds the display text for parameter slot index of the current building. The raw value
        // comes from buildingLevel.paramList, and each building id has its own formatting and
        // bonus rule. Bonuses are appended as "+x" inside a rich-text color tag only when they are
        // positive. Slots a case does not handle return the empty string.
        string tempString = "";
        float tempValue = 0;
        float extraValue = 0;


        // A slot beyond paramList keeps the value 0 instead of throwing. float.Parse still throws
        // on text that is not a number in the current culture.
        if (index < buildingLevel.paramList.Count)
        {
            tempValue = float.Parse(buildingLevel.paramList[index]);
        }
        // Bonus rules fall into three kinds. Some add the buff value as a flat amount, some
        // multiply the raw value by the buff, and some show 1 minus the buff as a percentage.
        switch (building.id)
        {
            #region 食物厂、炼钢厂、炼油厂、钛厂
            // Slot 0 bonus is the live production output minus the table value. For example, table
            // "100" and resOutput 130 give "100" followed by "+30". If output is not above the
            // table value, only "100" is shown. Slot 1 shows attackForce.
            case "FoodFact":
            case "Smelter":
            case "Refinery":
            case "TitaniumPlant":
                if (index == 0)
                {
                    // Assumes the live record's componentDic has a "production" entry that is a
                    // Production. If the key is missing, the dictionary indexer throws, and if it
                    // is another type, the cast throws.
                    extraValue = ((Production)buildingInfo.componentDic["production"]).resOutput - tempValue;
                    if (extraValue > 0)
                    {
                        tempString = ((long)tempValue).ToString() + "<color=#12f900ff>+" + ((long)extraValue).ToString() + "</color>";
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                else if (index == 1)
                {
                    tempString = buildingLevel.attackForce.ToString();
                }
                break;
            #endregion

            #region 兵营、军工厂、坦克厂、飞机场
            // Slots covered by datatype use datatype "2" as a percentage with a production-time
            // bonus and anything else as a truncated integer. Slots past the end of datatype show
            // attackForce.
            case "SoldiersCamp":
            case "WarFact":
            case "TankFact":
            case "AirCom":
                if (building.datatype.Count > index)
                {
                    if (building.datatype[index] == "2")
                    {
                        // The bonus shown is 1 minus the buff value. A buff of 0.8 shows as an
                        // extra 20 percent, as formatted by FloatToPercentString, and a buff of 1
                        // or more shows no bonus.
                        extraValue = 1 - ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("A_ReduProdTime");
                        if (extraValue > 0)
                        {
                            tempString = ZaldeVexTools.FloatToPercentString(tempValue) + "<color=#12f900ff>+" + ZaldeVexTools.FloatToPercentString(extraValue) + "</color>";
                        }
                        else
                        {
                            tempString = ZaldeVexTools.FloatToPercentString(tempValue);
                        }
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                else
                {
                    tempString = buildingLevel.attackForce.ToString();
                }
                break;
            #endregion
            // Slot 1 is a percentage with the same production-time bonus as the barracks group.
            // Slot 0 is a plain integer, and other slots give the empty string.
            case "MilitaryFact":
                if (index == 1)
                {
                    extraValue = 1 - ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("A_ReduProdTime");
                    if (extraValue > 0)
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue) + "<color=#12f900ff>+" + ZaldeVexTools.FloatToPercentString(extraValue) + "</color>";
                    }
                    else
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue);
                    }
                }
                else if (index == 0)
                {
                    // The bonus is fixed at 0, so the else branch always runs and slot 0 shows
                    // just the truncated value.
                    extraValue = 0;
                    if (extraValue > 0)
                    {
                        tempString = ((long)tempValue).ToString() + "<color=#12f900ff>+" + ((long)extraValue).ToString() + "</color>";
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                break;
            // Every slot is first formatted as a percentage with the research-speed bonus. Slot 1
            // is then overwritten with attackForce.
            case "TechCenter":
                {
                    extraValue = 1 - ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("C_ImpResSpeed");
                    if (extraValue > 0)
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue) + "<color=#12f900ff>+" + ZaldeVexTools.FloatToPercentString(extraValue) + "</color>";
                    }
                    else
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue);
                    }
                    if (index == 1)
                    {
                        tempString = buildingLevel.attackForce.ToString();
                    }
                }
                break;
            // Every slot is shown as a percentage with a bonus of 1 minus the C_ReduUpLevelTime
            // buff.
            case "EquipLab":
                {
                    extraValue = 1 - ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("C_ReduUpLevelTime");
                    if (extraValue > 0)
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue) + "<color=#12f900ff>+" + ZaldeVexTools.FloatToPercentString(extraValue) + "</color>";
                    }
                    else
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue);
                    }
                }
                break;
            // Defence towers scale slots 0 to 2 by their own buffs: hit points, attack and
            // defence. For example, raw 200 with an A_ImpHp buff of 0.1 gives "200" plus "+20".
            case "LaserTower":
            case "TeslaCoil":
            case "GrandeCannon":
                #region 防御塔
                if (index == 0)
                {
                    extraValue = tempValue * ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("A_ImpHp");
                    if (extraValue > 0)
                    {
                        tempString = ((long)tempValue).ToString() + "<color=#12f900ff>+" + ((long)extraValue).ToString() + "</color>";
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                else if (index == 1)
                {
                    extraValue = tempValue * ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("A_ImpAtk");
                    if (extraValue > 0)
                    {
                        tempString = ((long)tempValue).ToString() + "<color=#12f900ff>+" + ((long)extraValue).ToString() + "</color>";
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                else if (index == 2)
                {
                    // With a bonus, slot 2 keeps one decimal place for both numbers. Without one,
                    // it falls back to the truncated integer.
                    extraValue = tempValue * ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("A_ImpDef");
                    if (extraValue > 0)
                    {
                        tempString = tempValue.ToString("f1") + "<color=#12f900ff>+" + extraValue.ToString("f1") + "</color>";
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                else
                {
                    // Slots 3 and up index datatype directly, with no length check. Datatype "2"
                    // shows a percentage and anything else a truncated integer.
                    if (building.datatype[index] == "2")
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue);
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                #endregion
                break;
            // Fence slots 0 and 1 add the buff as a flat amount instead of scaling the raw value.
            // For example, raw 10 with B_AddFenceSpace 5 gives "10" plus "+5".
            case "Fence":
                if (index == 0)
                {
                    extraValue = ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("B_AddFenceSpace");
                    if (extraValue > 0)
                    {
                        tempString = ((long)tempValue).ToString() + "<color=#12f900ff>+" + ((long)extraValue).ToString() + "</color>";
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                else if (index == 1)
                {
                    extraValue = ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("B_AddFenceHp");
                    if (extraValue > 0)
                    {
                        tempString = ((long)tempValue).ToString() + "<color=#12f900ff>+" + ((long)extraValue).ToString() + "</color>";
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                else
                {
                    if (building.datatype[index] == "2")
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue);
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                break;
            // Every slot is scaled by the B_ImpProtect buff. Slot 4 is then overwritten with
            // attackForce.
            case "LogisticsCenter":
                extraValue = tempValue * ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("B_ImpProtect");
                if (extraValue > 0)
                {
                    tempString = ((long)tempValue).ToString() + "<color=#12f900ff>+" + ((long)extraValue).ToString() + "</color>";
                }
                else
                {
                    tempString = ((long)tempValue).ToString();
                }

                // This overrides the protection figure computed just above for slot 4 only.
                if (index == 4)
                {
                    tempString = buildingLevel.attackForce.ToString();
                }
                break;
            // Slot 0 is a percentage with a bonus of 1 minus A_ReduDeathRate. Slot 1 adds the
            // B_AddHospCapa buff as a flat amount. Later slots follow datatype without a length
            // check.
            case "Hospital":
                if (index == 0)
                {
                    extraValue = 1 - ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("A_ReduDeathRate");
                    if (extraValue > 0)
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue) + "<color=#12f900ff>+" + ZaldeVexTools.FloatToPercentString(extraValue) + "</color>";
                    }
                    else
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue);
                    }
                }
                else if (index == 1)
                {
                    extraValue = ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("B_AddHospCapa");
                    if (extraValue > 0)
                    {
                        tempString = ((long)tempValue).ToString() + "<color=#12f900ff>+" + ((long)extraValue).ToString() + "</color>";
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                else
                {
                    if (building.datatype[index] == "2")
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue);
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                break;
            // Same layout as the hospital, with B_AddRepaCapa as the flat capacity bonus for slot
            // 1.
            case "Repairer":
                if (index == 0)
                {
                    extraValue = 1 - ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("A_ReduDeathRate");
                    if (extraValue > 0)
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue) + "<color=#12f900ff>+" + ZaldeVexTools.FloatToPercentString(extraValue) + "</color>";
                    }
                    else
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue);
                    }
                }
                else if (index == 1)
                {
                    extraValue = ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("B_AddRepaCapa");
                    if (extraValue > 0)
                    {
                        tempString = ((long)tempValue).ToString() + "<color=#12f900ff>+" + ((long)extraValue).ToString() + "</color>";
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                else
                {
                    if (building.datatype[index] == "2")
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue);
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                break;
            // Every slot is scaled by the B_AddPowerProd buff. For example, raw 500 with a buff of
            // 0.2 gives "500" plus "+100".
            case "NuclearReactor":
            case "PowerPlant":
                extraValue = tempValue * ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("B_AddPowerProd");
                if (extraValue > 0)
                {
                    tempString = ((long)tempValue).ToString() + "<color=#12f900ff>+" + ((long)extraValue).ToString() + "</color>";
                }
                else
                {
                    tempString = ((long)tempValue).ToString();
                }
                break;
            // Slots 0 and 1 add B_AddSoldNum and B_AddWarLimit as flat amounts. Any other slot
            // gives the empty string.
            case "WarLobby":
                if (index == 0)
                {
                    extraValue = ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("B_AddSoldNum");
                    if (extraValue > 0)
                    {
                        tempString = ((long)tempValue).ToString() + "<color=#12f900ff>+" + ((long)extraValue).ToString() + "</color>";
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                else if (index == 1)
                {
                    extraValue = ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("B_AddWarLimit");
                    if (extraValue > 0)
                    {
                        tempString = ((long)tempValue).ToString() + "<color=#12f900ff>+" + ((long)extraValue).ToString() + "</color>";
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                break;
            // The bonus is the raw value times the player's maxMarchCountFactor, truncated to int.
            // For example, 4 with a factor of 0.5 gives "4" plus "+2", while a factor of 0.2 gives
            // 0.8, which still passes the greater-than-zero test but prints as "+0".
            case "CommandPost":
                extraValue = tempValue * ANetModulesDataAtlas.userInfo.maxMarchCountFactor;
                if (extraValue > 0)
                {
                    tempString = ((int)tempValue).ToString() + "<color=#12f900ff>+" + ((int)extraValue).ToString() + "</color>";
                }
                else
                {
                    tempString = ((int)tempValue).ToString();
                }
                break;
            // Ignores the slot and this level's value. It shows the sum of slot 0 values over
            // every MilitarySchool the player owns, plus a flat B_AddSProdLimit bonus.
            case "MilitarySchool":
                tempValue = 0;
                foreach (var item in AHostDataBuffer.Instance.BuildingDataDic)
                {
                    if (item.Value.buildingID == "MilitarySchool")
                    {
                        // Level row ids are the building id followed by the level number. A school
                        // at level 4, for example, reads row "MilitarySchool4".
                        Buildinglevel tempBuildinglevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>("MilitarySchool" + item.Value.level);
                        tempValue += float.Parse(tempBuildinglevel.paramList[0]);
                    }
                }
                extraValue = ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("B_AddSProdLimit");
                if (extraValue > 0)
                {
                    tempString = ((int)tempValue).ToString() + "<color=#12f900ff>+" + ((int)extraValue).ToString() + "</color>";
                }
                else
                {
                    tempString = ((int)tempValue).ToString();
                }
                break;
            // Adds the GameConfig extra counts to slots 0 and 1 with no highlighted bonus. Other
            // slots give the empty string.
            case "Embassy":
                if (index == 0)
                {
                    tempValue += GameConfig.extraAssistanceCount;
                    tempString = ((long)tempValue).ToString();
                }
                else if (index == 1)
                {
                    tempValue += GameConfig.extraAssistanceEffect;
                    tempString = ((long)tempValue).ToString();
                }
                break;
            // Only slot 1 has text, which is attackForce. The view also blanks slot 1's number for
            // a Radar.
            case "Radar":
                if (index == 1)
                {
                    tempString = buildingLevel.attackForce.ToString();
                }
                break;
            // With no rule for the id, the building is formatted like the barracks group but with
            // no bonus. Slots covered by datatype are a percentage or integer, and later slots
            // show attackForce.
            default:
                if (building.datatype.Count > index)
                {
                    if (building.datatype[index] == "2")
                    {
                        tempString = ZaldeVexTools.FloatToPercentString(tempValue);
                    }
                    else
                    {
                        tempString = ((long)tempValue).ToString();
                    }
                }
                else
                {
                    tempString = buildingLevel.attackForce.ToString();
                }
                break;
        }
        return tempString;
    }
    /// <summary>
    /// Caches everything the bindings read, so it must run before Bind, BindModule handlers or
    /// GetDetailInfo. It throws if the building, level row or live record cannot be found.
    /// </summary>
    public override void StartBegin()
    {
        instance = this;
        building = ADataAtlasManager.GetDataWithTypeById<Building>(ANetModulesDataAtlas.currentBuilding.buildingID);
        // Levels are 1-based and levelDataList is 0-based. A building at level 3 uses
        // levelDataList[2], and level 0 would index -1 and throw.
        buildingLevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(building.levelDataList[ANetModulesDataAtlas.currentBuilding.level - 1]);
        // The dictionary indexer throws if dataBaseId has no entry in BuildingDataDic.
        buildingInfo = AHostDataBuffer.Instance.BuildingDataDic[ANetModulesDataAtlas.currentBuilding.dataBaseId];
    }

    /// <summary>
    /// For every building except SoldiersCamp, sets the cancel button's label to the
    /// cancelproduction string. GetDataBind must find the btn_cancelTraining_text key in this view.
    /// </summary>
    public override void StartEnd()
    {
        if (ANetModulesDataAtlas.currentBuilding.buildingID != "SoldiersCamp")
        {
            GetDataBind("btn_cancelTraining_text").Text.text = ZaldeVexTools.GetStringContentFormat("cancelproduction");
        }
    }
    /// <summary>
    /// Computes slot 0 of a building's current level plus a positive B_AddSoldNum buff. For
    /// example, "50" with a buff of 10 gives 60. Returns 0 for a null record. It uses no instance
    /// state and works without an open view.
    /// </summary>
    public static int GetJiJieSpace(BuildingInfo buildingInfo)
    {
        if (buildingInfo == null)
        {
            return 0;
        }
        // Side effect: this replaces the global current building with the one passed in. Any later
        // reader of currentBuilding, including this view's StartBegin, then sees this building.
        ANetModulesDataAtlas.currentBuilding = buildingInfo;
        Building building = ADataAtlasManager.GetDataWithTypeById<Building>(buildingInfo.buildingID);
        Buildinglevel buildingLevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(building.levelDataList[buildingInfo.level - 1]);
        // int.Parse, unlike float.Parse, throws on a decimal such as "12.5".
        int firstSpaceValue = int.Parse(buildingLevel.paramList[0]);
        // The buff is truncated before the test, so a buff of 0.9 becomes 0 and adds nothing.
        int extraValue = (int)ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("B_AddSoldNum");
        int firstSpace = 0;
        if (extraValue > 0)
        {
            firstSpace = firstSpaceValue + extraValue;
        }
        else
        {
            firstSpace = firstSpaceValue;
        }
        return firstSpace;
    }
    /// <summary>
    /// Restores the static instance when the view is reused from a pool before the base spawn logic
    /// runs.
    /// </summary>
    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }
    /// <summary>
    /// Runs the base despawn first, then clears the static instance so nothing keeps pointing at a
    /// pooled view.
    /// </summary>
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
