/*
 * Binds one cell of a troop-selection list: the list framework calls Bind with one DataBind at a
 * time, and the switch routes each key to a helper that shows, hides or fills that widget. Which
 * of the three main panels is visible comes from showType, and each state label comes from
 * comparing garssionInfo.GetState() with a fixed GarrisonInfoType for its key. Per-slot soldier
 * widgets read armyInfoDic and armyCountDic keyed by PositionType, so those dictionaries,
 * garssionInfo and showType must be set before binding. Clicks on the add button or a usable troop
 * write ANetModulesDataAtlas.startTile, set the expedition type and open the same view.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewSelectTroopsMapper : Framework.ListViewCell
{
    /// <summary>
    /// Within this class it is read only when the "panel_selected" key binds, so a later change
    /// shows only after the cell is bound again.
    /// </summary>
    public bool isSelect = false;
    /// <summary>
    /// SetViewType compares it with 0, 1 and 2 for the three panels, so exactly one panel is active
    /// for those values and none for any other value; the value 1 also makes panel_usable depend on
    /// the troop state.
    /// </summary>
    public int showType;
    public int enableLevel;
    public Vector2 startTile = new Vector2();
    /// <summary>
    /// May be null; many keys that read it check for null first and then leave their widget as it
    /// was.
    /// </summary>
    public WorldTroop garssionInfo;
    public Action<int> OnSelectChange;
    /// <summary>
    /// Keys into the two army dictionaries; each soldier slot in the cell reads the entry for its
    /// position.
    /// </summary>
    public enum PositionType
    {
        Top = 1,
        Mid = 2,
        Bottom = 3,
        Fly = 4
    }
    public Dictionary<PositionType, Army> armyInfoDic = new Dictionary<PositionType, Army>();
    /// <summary>
    /// SetTroopCount tests presence on armyInfoDic but reads this dictionary, so any slot present
    /// in armyInfoDic must also be here or the indexer throws KeyNotFoundException.
    /// </summary>
    public Dictionary<PositionType, long> armyCountDic = new Dictionary<PositionType, long>();
    /*
         showType 0 空闲
         showType 1 正常显示
         showType 2 锁住
    */
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        // Each call handles a single widget key; keys not listed leave the widget untouched, and
        // the coroutine ends at once without yielding a value.
        switch (dataBind.key)
        {
            case "panel_add":
                SetViewType(dataBind,0);
            break;
            case "btn_add"://加号
                if(showType==0)
                {
                    // This runs at bind time, not on click, and indexes cityDic by currentCityId,
                    // so the current city must already be in the dictionary.
                    ANetModulesDataAtlas.startTile = MapTool.Position2Coordinate(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position); //获取出发点位置 
                    // Listeners are cleared before adding, so binding the same button again does
                    // not stack another handler.
                    dataBind.GetComponent<Button>().onClick.RemoveAllListeners();
                    dataBind.GetComponent<Button>().onClick.AddListener( () =>
                    {
                        // Passes null for the troop and both extra parameters, unlike the
                        // panel_usable click, which passes garssionInfo and the first two entries
                        // of GetExpeditionParams.
                        ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.GetExpeditionType(),null,null,null);
                        ACustomExpression.ShowView(new object[]{"getWarView","default"});
                    } );//默认显示城市派遣的界面
                }
            break;
            case "Panel_troops"://正常显示
                SetViewType(dataBind, 1);
            break;
            case "panel_locked"://锁住
                SetViewType(dataBind, 2);
            break;
            case "panel_selected"://选中状态
                if(isSelect)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
            break;
            case "number_StrongholdCoordinates2":
                // The Vector2 components are formatted as floats here, not cast to int as in
                // fortressName; a tile of (12,34) renders as "(12,34)".
                int cityPosition = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position;
                Vector2 tile = MapTool.Position2Coordinate(cityPosition);
                dataBind.Text.text=string.Format("({0},{1})",tile.x,tile.y);
            break;
            case "num_meter"://距离
                SetTroopDistance(dataBind);
            break;

            case "text_open_locked"://Lv.X开放
                string source = dataBind.Text.text;
                // Every "[]" in the label's current text is replaced, so with enableLevel 15 the
                // text "Lv.[] open" becomes "Lv.[15] open"; a second bind finds no "[]" and leaves
                // the text as it is.
                dataBind.Text.text = source.Replace("[]", string.Format("[{0}]", enableLevel));
            break;
            case "fortressName"://坐标
                // Stays (1,1) when there is no troop. Otherwise the linked world object's tile
                // wins, and the expedition queue's target position is converted only when no world
                // object is linked.
                Vector2 targetTitle = Vector2.one;
                if(garssionInfo != null)
                {
                    if(garssionInfo.linkedWorldObj != null)
                    {
                        targetTitle = garssionInfo.linkedWorldObj.linkedTile.tilePos;
                    }
                    else
                    {
                        targetTitle = MapTool.Position2Coordinate(garssionInfo.linkedExpeditionQueue.targetPosition);
                    }
                }
                // The int casts truncate, so 12.7 shows as 12.
                dataBind.Text.text=string.Format("({0},{1})",(int)targetTitle.x,(int)targetTitle.y);
            break;
            case "soldierNum"://城镇军总数
                if(garssionInfo != null)
                {
                    // With no troop the text keeps its previous value.
                    long count = garssionInfo.playerArmy.GetTroopCount();
                    dataBind.Text.text = ZaldeVexTools.ToResourceString(count);
                }
            break;
            case "panel_usable": //显示标签
                // Starts true, so for showType 0 or 2 the button gets no handler; with showType 1
                // a handler is attached only when the troop state is ZhuZha.
                bool show = true;
                if(showType==1) //是否显示
                {
                    show = ( garssionInfo.GetState()!=WorldTroop.GarrisonInfoType.ZhuZha);
                }
                // Cleared for every showType, so a cell bound again into a state without a handler
                // loses the handler from its previous bind.
                dataBind.GetComponent<Button>().onClick.RemoveAllListeners();
                if(!show)
                {
                    dataBind.GetComponent<Button>().onClick.AddListener( () =>
                     {
                         ANetModulesDataAtlas.startTile = startTile; //获取堡垒位置
                         // The count is read at click time, not at bind time; zero troops shows
                         // the not_to_force tip instead of opening the view.
                         long troopCount = garssionInfo.playerArmy.GetTroopCount();
                         if(troopCount>0)
                         {
                             object[] exp = ViewConfirmExpeditionLogic.GetExpeditionParams();
                             // GetExpeditionParams must return at least two elements, or indexing
                             // exp throws.
                             ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.GetExpeditionType(),garssionInfo,exp[0],exp[1]);
                             ACustomExpression.ShowView(new object[]{"getWarView","default"});
                         }
                         else
                         {
                             ACommonDialogUtils.Instance.ShowInternationalTip ("not_to_force",
                                                                              null,
                                                                              null,
                                                                              "");
                         }

                     } );//默认显示城市派遣的界面
                }
            break;
            case "panel_unable":
                // With no troop the panel's active state is left as it was; otherwise it is hidden
                // exactly when the state is ZhuZha, the same state in which panel_usable attaches
                // its click handler.
                if(garssionInfo != null)
                {
                    if( garssionInfo.GetState()==WorldTroop.GarrisonInfoType.ZhuZha)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                }
            break;
            // Each state label below is active only when garssionInfo.GetState() equals the state
            // given for its key.
            case "panel_imageFont_jijie":
                SetArmyShowState(dataBind,WorldTroop.GarrisonInfoType.JiJie);
            break;
            case "panel_imageFont_InTheRuins":
                SetArmyShowState(dataBind,WorldTroop.GarrisonInfoType.Fuben);
            break;
            case "panel_imageFont_standby":
                SetArmyShowState(dataBind,WorldTroop.GarrisonInfoType.ZhuZha);
            break;
            case "imageFont_ZhuFang":
                SetArmyShowState(dataBind,WorldTroop.GarrisonInfoType.ZhuFang);
            break;
            case "panel_imageFont_InCollection":
                SetArmyShowState(dataBind,WorldTroop.GarrisonInfoType.Collected);
            break;
            case "panel_imageFont_InTheBattle":
                SetArmyShowState(dataBind,WorldTroop.GarrisonInfoType.GoOut);
            break;
            case "panel_imageFont_BackOnTheWay":
                SetArmyShowState(dataBind,WorldTroop.GarrisonInfoType.Back);
                SetArmyShowState(dataBind,WorldTroop.GarrisonInfoType.Back);
            break;


            //top
            case "soldier_icon_top":
                SetTroopIcon(dataBind, PositionType.Top);
            break;
            case "attackRange_1":
                SetTroopRange(dataBind, PositionType.Top);
            break;
            case "nameBg1":
                SetTroopBG(dataBind, PositionType.Top);
            break;
            case "soldier_levelBg_top":
                SetTroopLevelBG(dataBind, PositionType.Top);
            break;
            case "soldier_name_top":
                SetTroopName(dataBind, PositionType.Top);
            break;
            case "number_soldier_1":
                SetTroopCount(dataBind, PositionType.Top);
            break;


             //mid
            case "soldier_icon_mid":
                SetTroopIcon(dataBind, PositionType.Mid);
            break;
            case "attackRange_2":
                SetTroopRange(dataBind, PositionType.Mid);
            break;
            case "nameBg2":
                SetTroopBG(dataBind, PositionType.Mid);
            break;
            case "soldier_levelBg_mid":
                SetTroopLevelBG(dataBind, PositionType.Mid);
            break;
            case "soldier_name_mid":
                SetTroopName(dataBind, PositionType.Mid);
            break;
            case "number_soldier_2":
                SetTroopCount(dataBind, PositionType.Mid);
            break;


             //bottom
            case "soldier_icon_bottom":
                SetTroopIcon(dataBind, PositionType.Bottom);
            break;
            case "attackRange_3":
                SetTroopRange(dataBind, PositionType.Bottom);
            break;
            case "nameBg3":
                SetTroopBG(dataBind, PositionType.Bottom);
            break;
            case "soldier_levelBg_bottom":
                SetTroopLevelBG(dataBind, PositionType.Bottom);
            break;
            case "soldier_name_bottom":
                SetTroopName(dataBind, PositionType.Bottom);
            break;
            case "number_soldier_3":
                SetTroopCount(dataBind, PositionType.Bottom);
            break;


             //fly
            case "soldier_icon_fly":
                SetTroopIcon(dataBind, PositionType.Fly);
            break;
            case "attackRange_4":
                SetTroopRange(dataBind, PositionType.Fly);
            break;
            case "nameBg4":
                SetTroopBG(dataBind, PositionType.Fly);
            break;
            case "soldier_levelBg_fly":
                SetTroopLevelBG(dataBind, PositionType.Fly);
            break;
            case "soldier_name_fly":
                SetTroopName(dataBind, PositionType.Fly);
            break;
            case "number_soldier_4":
                SetTroopCount(dataBind, PositionType.Fly);
            break;


            // The tag keys map to slots in reverse order: tag1 reads Fly and tag4 reads Top.
            case "icon_soldiertag1":
                SetTroopType(dataBind, PositionType.Fly);
            break;
            case "icon_soldiertag2":
                SetTroopType(dataBind, PositionType.Bottom);
            break;
            case "icon_soldiertag3":
                SetTroopType(dataBind, PositionType.Mid);
            break;
            case "icon_soldiertag4":
                SetTroopType(dataBind, PositionType.Top);
            break;
        }

        yield break;
    }

    /// <summary>
    /// The btn_add case does nothing here; its click handler is set in Bind.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
        case "btn_add":
            break;
        }
    }
    /// <summary>
    /// For example, with showType 2 panel_add (0) and Panel_troops (1) are hidden and panel_locked
    /// (2) is shown.
    /// </summary>
    protected void SetViewType(DataBind dataBind,int type)
    {
        if(showType==type)
        {
            dataBind.gameObject.SetActive(true);
        }
        else
        {
            dataBind.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Leaves the widget untouched when garssionInfo is null, so state labels keep their previous
    /// visibility.
    /// </summary>
    protected void SetArmyShowState(DataBind dataBind,WorldTroop.GarrisonInfoType state)
    {
        if(garssionInfo!=null)
        {
            if(garssionInfo.GetState()==state)
            {
                dataBind.gameObject.SetActive(true);
            }
            else
            {
                dataBind.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Hides the widget when the slot has no army; otherwise it sets the soldier icon but does not
    /// call SetActive(true), so a widget hidden by an earlier bind stays hidden. SetTroopIcon below
    /// follows the same rule.
    /// </summary>
    protected void SetTroopType(DataBind dataBind,PositionType pType) {
        if(armyInfoDic.ContainsKey(pType)) {
            Army army = armyInfoDic[pType];
            MyImage image = dataBind.gameObject.GetComponent<MyImage>();
            SoldierHelper.SetIcon(image, army.id);
        }
        else{
            dataBind.gameObject.SetActive(false);
        }
    }
    protected void SetTroopIcon(DataBind dataBind, PositionType pType) {
        if(armyInfoDic.ContainsKey(pType)) {
            Army army = armyInfoDic[pType];
            MyImage image = dataBind.gameObject.GetComponent<MyImage>();
            SoldierHelper.SetIcon(image, army.id);
        }
        else{
            dataBind.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Unlike the icon helpers, a missing slot leaves the range, quality, level and name widgets as
    /// they were instead of hiding them.
    /// </summary>
    protected void SetTroopRange(DataBind dataBind, PositionType pType) {
        if(armyInfoDic.ContainsKey(pType)) {
            Army army = armyInfoDic[pType];
            MyImage image = dataBind.gameObject.GetComponent<MyImage>();
            SoldierHelper.SetAttackRange(image, army.id);
        }
    }
    void SetTroopBG(DataBind dataBind, PositionType pType) {
        if(armyInfoDic.ContainsKey(pType)) {
            Army army = armyInfoDic[pType];
            MyImage image = dataBind.gameObject.GetComponent<MyImage>();
            SoldierHelper.SetQuality(image, army.id);
        }
    }
    void SetTroopLevelBG(DataBind dataBind, PositionType pType) {
        if(armyInfoDic.ContainsKey(pType)) {
            Army army = armyInfoDic[pType];
            // Passes the army rank and the whole widget object, not an image, to
            // SoldierHelper.SetLevel.
            SoldierHelper.SetLevel(dataBind.gameObject, army.rank);
        }
    }
    /// <summary>
    /// Shows the widget when rank is at least compareLevel; for example, rank 3 shows with
    /// compareLevel 2 and hides with 4. Rank 0 then forces it visible and sets the soldierLVyin
    /// sprite, whatever the comparison gave.
    /// </summary>
    protected void SetTroopLevel(DataBind dataBind, PositionType pType, int compareLevel) {
        if(armyInfoDic.ContainsKey(pType)) {
            Army army = armyInfoDic[pType];
            int level = army.rank;
            if(level>=compareLevel) {
                dataBind.gameObject.SetActive(true);
            }
            else {
                dataBind.gameObject.SetActive(false);
            }
            if (level == 0)
            {
                dataBind.gameObject.SetActive(true);
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, "soldierLVyin");
            }
        }
    }
    /// <summary>
    /// With no garssionInfo, or with no linked world object, the text is "0" followed by the unit
    /// text.
    /// </summary>
    protected void SetTroopDistance(DataBind dataBind)
    {
        // The unit suffix is looked up by the kilometre id on every bind.
        Stringcontent str = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("kilometre");
        if(garssionInfo != null)
        {
            if(garssionInfo.linkedWorldObj != null)//城镇中的军队的linkedWorldObj为null
            {
                // Overwrites the startTile field as a side effect; the panel_usable click later
                // copies this value into ANetModulesDataAtlas.startTile.
                startTile = garssionInfo.linkedWorldObj.linkedTile.tilePos;
                Vector2 endTile = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
                float f = MapTool.Tile2WorldDistance(startTile, endTile);
                // Below 1000 one decimal is kept, so 523.46 shows as 523.5; at 1000 or more the
                // value is rounded to whole units, so 1523.6 shows as 1524.
                if (f < 1000f)
                {
                    dataBind.Text.text = f.ToString("F1") + str.content;
                }
                else
                {
                    dataBind.Text.text = f.ToString("F0") + str.content;
                }
            }
            else
            {
                dataBind.Text.text = "0" + str.content;
            }
        }
        else
        {
            dataBind.Text.text = "0" + str.content;
        }
    }
    protected void SetTroopName(DataBind dataBind, PositionType pType) {
        if(armyInfoDic.ContainsKey(pType))
        {
            Army army = armyInfoDic[pType];
            SoldierHelper.SetI18NName(dataBind.gameObject.GetComponent<Text>(), army.armyName);
        }
    }

    protected void SetTroopCount(DataBind dataBind, PositionType pType)
    {
        if(armyInfoDic.ContainsKey(pType))
        {
            long troopCount = armyCountDic[pType];
            dataBind.gameObject.SetActive(true);
            // Plain ToString is used, so 12000 shows as 12000, unlike soldierNum, which formats
            // with ToResourceString.
            dataBind.gameObject.GetComponent<Text>().text = troopCount.ToString();
        }
        else
        {
            dataBind.gameObject.SetActive(false);
        }
    }
}
