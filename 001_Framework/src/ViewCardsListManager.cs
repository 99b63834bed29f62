/*
 * Shows cards in a scrolling list, three to a row. ViewCardsListAdapter.Initialize builds
 * showCards from the Army table, filtered by the static cardsType and with the player's owned
 * cards swapped in, then sorts them. GetCount turns that list into rows, and FillItemData copies
 * each row's three cards into a ViewCardsCellMapper and draws each through
 * CardsUIMapper.FillCardUIMapper. The cell mapper's Bind and BindModule first route UI elements by
 * key into the three CardsUIMapper slots and attach click handlers. Binding must finish before
 * filling, because filling dereferences iconBg, btn and the three tag panels without null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Framework;
using UnityEngine.UI;

/// <summary>
/// 卡牌UI信息映射表
/// </summary>
public class CardsUIMapper
{
    public MyImage icon;
    public MyImage iconBg;
    public MyImage iconType;
    public Text iconTypeNum;
    public MyImage effectImage;
    public MyImage starBg;
    public GameObject upgradePanel;
    public GameObject synthesisPanel;
    public GameObject effectPanel;
    public Text num;
    public Text cardName;
    public Text soldierCount;
    public Text debris;
    public GameObject troopPanel;
    public Text troopIndex;
    public MyImage iconFrameLeft;
    public MyImage iconFrameRight;
    public MyImage iconTypeBg;
    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    public Button btn;

    /// <summary>
    /// Card id last drawn into this slot, set by the adapter before each fill.
    /// </summary>
    public string id = string.Empty;

    /// <summary>
    /// Reads display data from card.army, so army must already be set on the card.
    /// </summary>
    public void FillCardUIMapper(Cards card)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>(); ;
        try
        {
            // Each css entry is split at its first colon into key and value, so "iconId:abc"
            // becomes key iconId with value abc. An entry with no colon, or a repeated key,
            // throws, and the catch logs and returns before any element is touched.
            dic = card.army.css.ToDictionary(
                    key => key.Split(':')[0],
                    value => value.Split(':')[1]);
        }
        catch
        {
            ADebug.LogError("请检查 Army 表 {0} 兵种的css项，有无使用冒号分割", card.cardId);
            return;
        }

        // The css must contain an iconId key; the rank, type and star sprites are then looked up
        // by army.rank, army.armyType and cardRank.
        ZaldeVexTools.SetImageSprite(this.icon, dic["iconId"]);
        ZaldeVexTools.SetImageSprite(this.iconBg, ZaldeVexConst.rankBg[card.army.rank]);
        // effectImage is optional and is only bound by the Notactivated keys.
        if (this.effectImage != null)
        {
            ZaldeVexTools.SetImageSprite(this.effectImage, ZaldeVexConst.rankBg[card.army.rank]);
        }
        ZaldeVexTools.SetImageSprite(this.iconType, ZaldeVexConst.typeIconName[card.army.armyType]);
        ZaldeVexTools.SetImageSprite(this.starBg, ZaldeVexConst.rankIconId[card.cardRank]);
        ZaldeVexTools.SetImageSprite(this.iconTypeBg, ZaldeVexConst.typeIconBg[card.army.rank]);

        this.cardName.text = ZaldeVexTools.GetStringContentFormat(card.army.armyName);
        this.num.text = card.cardLevel.ToString();
        // The type value shown is the range entry for the card's current rank.
        this.iconTypeNum.text = card.army.range[card.cardRank].ToString();


        // At the top rank only the owned fragment count is shown; otherwise it shows owned over
        // needed, for example "12/30".
        if (this.debris != null)
        {
            int debrisCount = ViewCardDetailLogic.GetCardDebrisCount(card.GetNeedDebrisId());
            int needDebrisCount = card.GetNeedDebrisCount();
            if (card.isSupremeRank)
            {
                this.debris.text = debrisCount.ToString();
            }
            else
            {
                this.debris.text = L2RUtils.MergeStr(debrisCount.ToString(), "/", needDebrisCount.ToString());
            }
        }

        if (this.soldierCount != null)
        {
            this.soldierCount.text = card.count.ToString();
        }

        // The troop panel shows only when the card sits in a troop; for an unplaced card the
        // method returns here, so the troop name is left unchanged.
        if (this.troopPanel != null)
        {
            var pos = ArmyTroopManager.Instance.GetInTroopPosition(card.cardId);
            this.troopPanel.SetActive(pos != null);
            if (null == pos)
            {
                return;
            }

            // Item1 of the position is the troop index, and the name is set only when TroopName
            // has an entry for it.
            if (ZaldeVexConst.TroopName.ContainsKey(pos.Item1))
            {
                this.troopIndex.text = RedAlertTools.GetStringContentSafe(ZaldeVexConst.TroopName[pos.Item1]);
            }
        }

    }
}

/// <summary>
/// Per-row binding target: routes UI elements and buttons into three card slots and keeps the card
/// each slot currently shows, so clicks open the right detail view.
/// </summary>
public class ViewCardsCellMapper : UIViewDataBind
{
    /// <summary>
    /// Three slots, matching the adapter's lineCounts of 3.
    /// </summary>
    public CardsUIMapper[] cardMappers = new CardsUIMapper[3]{ 
                                                                    new CardsUIMapper(),
                                                                    new CardsUIMapper(),
                                                                    new CardsUIMapper()
                                                                };

    /// <summary>
    /// Start as blank placeholders; the click handlers read cards[i] at click time, so they open
    /// whatever card the adapter last placed in that slot.
    /// </summary>
    public Cards[] cards = new Cards[3] { new Cards(), new Cards(), new Cards() };

    /// <summary>
    /// Handles the same three button keys as Bind but receives the Button directly.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_click1":
                cardMappers[0].btn = button;
                button.onClick.AddListener(() =>
                {
                    ViewCardDetailLogic.OpenDetailView(cards[0]);
                });
                break;
            case "btn_click2":
                cardMappers[1].btn = button;
                button.onClick.AddListener(() =>
                {
                    ViewCardDetailLogic.OpenDetailView(cards[1]);
                });
                break;
            case "btn_click3":
                cardMappers[2].btn = button;
                button.onClick.AddListener(() =>
                {
                    ViewCardDetailLogic.OpenDetailView(cards[2]);
                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each key ends in a digit 1 to 3 that selects slot 0 to 2, so "cell_icon2" fills
    /// cardMappers[1].icon.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "btn_click1":
                cardMappers[0].btn = dataBind.GetComponent<Button>();
                cardMappers[0].btn.onClick.AddListener(() =>
                {
                    ViewCardDetailLogic.OpenDetailView(cards[0]);
                });
                break;
            case "btn_click2":
                cardMappers[1].btn = dataBind.GetComponent<Button>();
                cardMappers[1].btn.onClick.AddListener(() =>
                {
                    ViewCardDetailLogic.OpenDetailView(cards[1]);
                });
                break;
            case "btn_click3":
                cardMappers[2].btn = dataBind.GetComponent<Button>();
                cardMappers[2].btn.onClick.AddListener(() =>
                {
                    ViewCardDetailLogic.OpenDetailView(cards[2]);
                });
                break;
            ///取得编队界面小人.
            case "panel_troop1":
                cardMappers[0].troopPanel = dataBind.gameObject;
                break;
            case "panel_troop2":
                cardMappers[1].troopPanel = dataBind.gameObject;
                break;
            case "panel_troop3":
                cardMappers[2].troopPanel = dataBind.gameObject;
                break;
            case "troop_name1":
                cardMappers[0].troopIndex = dataBind.Text;
                break;
            case "troop_name2":
                cardMappers[1].troopIndex = dataBind.Text;
                break;
            case "troop_name3":
                cardMappers[2].troopIndex = dataBind.Text;
                break;
            ///头像背景图片.
            case "cell_bg1":
                cardMappers[0].iconBg = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg2":
                cardMappers[1].iconBg = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg3":
                cardMappers[2].iconBg = dataBind.GetComponent<MyImage>();;
                break;
            ///卡牌图片
            case "cell_icon1":
                cardMappers[0].icon = dataBind.GetComponent<MyImage>();;
                break;
            case "cell_icon2":
                cardMappers[1].icon = dataBind.GetComponent<MyImage>();;
                break;
            case "cell_icon3":
                cardMappers[2].icon = dataBind.GetComponent<MyImage>();;
                break;
           
             //屏闭.
            case "cell_soldiercolor1":
                // These keys are recognised but bind nothing.
                break;
            case "cell_soldiercolor2":
                break;
            case "cell_soldiercolor3":
                break;
            ///兵种图标图片
            case "cell_soldiertype1":
                cardMappers[0].iconTypeBg = dataBind.GetComponent<MyImage>();
                break;
            case "cell_soldiertype2":
                cardMappers[1].iconTypeBg = dataBind.GetComponent<MyImage>();
                break;
            case "cell_soldiertype3":
                cardMappers[2].iconTypeBg = dataBind.GetComponent<MyImage>();;
                break;
            //碎片数量.
            case "fgmenticon_num1":
                cardMappers[0].debris = dataBind.GetComponent<Text>(); ;
                break;
            case "fgmenticon_num2":
                cardMappers[1].debris = dataBind.GetComponent<Text>(); ;
                break;
            case "fgmenticon_num3":
                cardMappers[2].debris = dataBind.GetComponent<Text>(); ;
                break;
            ///星级图片
            case "icon_star11":
                // Both the icon_star keys and the starBg keys write starBg, so whichever is bound
                // later is the one used.
                cardMappers[0].starBg = dataBind.GetComponent<MyImage>()  ; 
                break;
            case "icon_star21":
                cardMappers[1].starBg = dataBind.GetComponent<MyImage>()  ; 
                break;
            case "icon_star31": 
                cardMappers[2].starBg = dataBind.GetComponent<MyImage>()  ; 
                break;
            
            //两边阴影。
            case "imageleft1":
                cardMappers[0].iconFrameLeft = dataBind.GetComponent<MyImage>();
                break;
            case "imageleft2":
                cardMappers[1].iconFrameLeft = dataBind.GetComponent<MyImage>();
                break;
            case "imageleft3":
                cardMappers[2].iconFrameLeft = dataBind.GetComponent<MyImage>();
                break;
            case "imageright1":
                cardMappers[0].iconFrameRight = dataBind.GetComponent<MyImage>();
                break;
            case "imageright2":
                cardMappers[1].iconFrameRight = dataBind.GetComponent<MyImage>();
                break;
            case "imageright3":
                cardMappers[2].iconFrameRight = dataBind.GetComponent<MyImage>();
                break;
           ///未激活效果.
            case "Notactivated1":
                // The not-activated element is both the panel the adapter toggles and the image
                // FillCardUIMapper tints with the rank background.
                cardMappers[0].effectPanel = dataBind.gameObject;
                cardMappers[0].effectImage = dataBind.GetComponent<MyImage>();
                break;
            case "Notactivated2":
                cardMappers[1].effectPanel = dataBind.gameObject;
                cardMappers[1].effectImage = dataBind.GetComponent<MyImage>();
                break;
            case "Notactivated3":
                cardMappers[2].effectPanel = dataBind.gameObject;
                cardMappers[2].effectImage = dataBind.GetComponent<MyImage>();
                break;
            //名字
            case "soldier_name1":
                cardMappers[0].cardName = dataBind.GetComponent<Text>(); ;
                break;
            case "soldier_name2":
                cardMappers[1].cardName = dataBind.GetComponent<Text>(); ;
                break;
            case "soldier_name3":
                cardMappers[2].cardName = dataBind.GetComponent<Text>(); ;
                break;
            ///等级
            case "soldier_num1":
                cardMappers[0].num = dataBind.GetComponent<Text>(); ;
                break;
            case "soldier_num2":
                cardMappers[1].num = dataBind.GetComponent<Text>(); ;
                break;
            case "soldier_num3":
                cardMappers[2].num = dataBind.GetComponent<Text>(); ;
                break;
            ///提升父表示层
            case "tag_Synthesis1":
                cardMappers[0].synthesisPanel = dataBind.gameObject;
                break;
            case "tag_Synthesis2":
                cardMappers[1].synthesisPanel = dataBind.gameObject;
                break;
            case "tag_Synthesis3":
                cardMappers[2].synthesisPanel = dataBind.gameObject;
                break;
            ///升阶部分。
            case "tag_upgrade1":
                cardMappers[0].upgradePanel = dataBind.gameObject;
                break;
            case "tag_upgrade2":
                cardMappers[1].upgradePanel = dataBind.gameObject;
                break;
            case "tag_upgrade3":
                cardMappers[2].upgradePanel = dataBind.gameObject;
                break;
            ///类型数值
            case "type_value1":
                cardMappers[0].iconTypeNum = dataBind.GetComponent<Text>(); 
                break;
            case "type_value2":
                cardMappers[1].iconTypeNum = dataBind.GetComponent<Text>(); 
                break;
            case "type_value3":
                cardMappers[2].iconTypeNum = dataBind.GetComponent<Text>(); ;
                break;
            ///兵种类型图片
            case "typeicon1":
                cardMappers[0].iconType = dataBind.GetComponent<MyImage>();
                break;
            case "typeicon2":
                cardMappers[1].iconType = dataBind.GetComponent<MyImage>();
                break;
            case "typeicon3":
                cardMappers[2].iconType = dataBind.GetComponent<MyImage>();
                break;
            ///等级星数
            case "starBg1":
                cardMappers[0].starBg = dataBind.GetComponent<MyImage>();
                break;
            case "starBg2":
                cardMappers[1].starBg = dataBind.GetComponent<MyImage>();
                break;
            case "starBg3":
                cardMappers[2].starBg = dataBind.GetComponent<MyImage>();;
                break;
            default:
                break;
        }
        // Every assignment above is synchronous, so the enumerator finishes on its first step.
        yield break;
    }

    public void Start()
    {
        // Requires the SoldierBackPackView dialog to be open, since the indexer throws if the key
        // is missing.
        int order = AUIManager.openedDialogs["SoldierBackPackView"].container.GetComponent<UIDepth>().order;
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
        {
            // One above the dialog's order, so particle effects in this row, including those under
            // inactive children, draw over the dialog.
            ps.GetComponent<Renderer>().sortingOrder = order + 1;
        }
    }
}

public class ViewCardsListAdapter : ListViewAdapter
{
    /// <summary>
    /// 每一排卡牌的数量
    /// </summary>
    const int lineCounts = 3;

    /// <summary>
    /// Set in Initialize so other code can reach the active adapter.
    /// </summary>
    public static ViewCardsListAdapter instance;

    /// <summary>
    /// 卡牌数据
    /// </summary>
    public Dictionary<string, Cards> myCards = new Dictionary<string, Cards>();

    ///加载到界面的数据
    public List<Cards> showCards = new List<Cards>();
    /// <summary>
    /// Maps cardId to the rect of the button currently showing it, refreshed on every fill.
    /// </summary>
    public Dictionary<string, RectTransform> cardRect = new Dictionary<string, RectTransform>();

    /// <summary>
    /// 取得列表中元素的个数.
    /// </summary>
    /// <returns>item个数</returns>
    public override int GetCount()
    {
        // Counts rows rather than cards, rounding up, so 7 cards give ceil(7 / 3) = 3 rows and the
        // last row has one card.
        return Mathf.CeilToInt((float)showCards.Count / lineCounts);
    }
    /// <summary>
    /// 0 shows every army; any other value keeps only armies whose armyType equals it.
    /// </summary>
    public static int cardsType;
    public static string clickId;

    /// <summary>
    /// 填充数据.
    /// </summary>
    /// <param name="item">Item.</param>
    /// <param name="cellindex"></param>
    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewCardsCellMapper mapper = item.GetComponent<ViewCardsCellMapper>();
        // Row cellindex starts at card cellindex * 3, so row 2 covers cards 6, 7 and 8.
        int index = cellindex * 3;
        for (int i = 0; i < lineCounts; i++)
        {
            int ci = index + i;
            if (showCards.Count > ci)
            {
                mapper.cards[i] = showCards[ci];
                mapper.cardMappers[i].iconBg.gameObject.SetActive(true);
                mapper.cardMappers[i].id = showCards[ci].cardId;
                mapper.cardMappers[i].FillCardUIMapper(showCards[ci]);

                // Requires the slot's button to have been bound, since btn is dereferenced here.
                cardRect[showCards[ci].cardId] = mapper.cardMappers[i].btn.transform as RectTransform;

                int debrisCount = ViewCardDetailLogic.GetCardDebrisCount(showCards[ci].GetNeedDebrisId());
                int needDebrisCount = showCards[ci].GetNeedDebrisCount();
                // All three tag panels are reset first because rows are reused, and the checks
                // below switch on only what applies.
                mapper.cardMappers[i].synthesisPanel.SetActive(false);
                mapper.cardMappers[i].upgradePanel.SetActive(false);
                mapper.cardMappers[i].effectPanel.SetActive(false);
                // Below the top rank, enough fragments shows the synthesis tag on an inactive card
                // or the upgrade tag on an active one, and every inactive card also shows the
                // not-activated overlay. At the top rank none of the three shows.
                if (!showCards[ci].isSupremeRank)
                {
                    if (debrisCount >= needDebrisCount)
                    {
                        if (showCards[ci].isAct == 0)
                        {
                            mapper.cardMappers[i].synthesisPanel.SetActive(true);
                        }
                        else
                        {
                            mapper.cardMappers[i].upgradePanel.SetActive(true);
                        }
                    }
                    if (showCards[ci].isAct == 0)
                    {
                        mapper.cardMappers[i].effectPanel.SetActive(true);
                    }
                }

            }
            else
            {
                // A row with fewer than three cards hides the empty slots by their background
                // object.
                mapper.cardMappers[i].iconBg.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 取得需要加载的模板ID
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public override int GetCellPrefabIndex(int index)
    {
        // Every row uses the same prefab.
        return 0;
    }

    /// <summary>
    /// 初始化.
    /// </summary>
    public override void Initialize()
    {
        instance = this;
        Dictionary<string, Army> armyDic = ADataAtlasManager.GetDataWithType<Army>();
        // The player's owned cards, keyed by army id.
        myCards = ANetModulesDataAtlas.userArmys;

        this.showCards.Clear();
        if (cardsType != 0)   //兵営
        {
            foreach (var army in armyDic.Values)
            {
                // Armies whose id contains "Monster" are never listed.
                if (army.id.Contains("Monster")) continue;
                if (cardsType == army.armyType)
                {
                    Cards card = new Cards();
                    card.cardId = army.id;
                    card.army = army;
                    // An owned card replaces the placeholder; an unowned placeholder keeps
                    // cardLevel 0 and so counts as not activated.
                    if (myCards.ContainsKey(army.id))
                    {
                        card.cardLevel = myCards[army.id].cardLevel;
                        card.count = myCards[army.id].count;
                        card = myCards[army.id];
                    }
                    this.showCards.Add(card);
                }
            }
        }
        else  //展示
        {
            foreach (var army in armyDic.Values)
            {
                if (army.id.Contains("Monster")) continue;
                Cards card = new Cards();
                card.cardId = army.id;
                card.army = army;
                if (myCards.ContainsKey(army.id))
                {
                    card = myCards[army.id];
                }
                this.showCards.Add(card);
            }
        }

        // Sort keys in priority order: activated before inactive; ready to rank up before not
        // ready; lower troop index first, with unplaced cards last; then, only among inactive
        // cards, more fragments first; then higher army rank; then higher cardRank. For example,
        // two activated ready cards in troops 0 and 2 sort troop 0 first.
        this.showCards.Sort((c1, c2) =>
        {
            int isOk1, isOk2;
            int debrisCount1 = ViewCardDetailLogic.GetCardDebrisCount(c1.GetNeedDebrisId());
            int needDebrisCount1 = c1.GetNeedDebrisCount();
            isOk1 = (debrisCount1 >= needDebrisCount1 ? 1 : 0);
            // A card at the top rank is never treated as ready, even though its needed count may
            // be 0.
            if (c1.isSupremeRank) isOk1 = 0;

            int debrisCount2 = ViewCardDetailLogic.GetCardDebrisCount(c2.GetNeedDebrisId());
            int needDebrisCount2 = c2.GetNeedDebrisCount();
            isOk2 = (debrisCount2 >= needDebrisCount2 ? 1 : 0);
            if (c2.isSupremeRank) isOk2 = 0;

            int inTroopIndex1;
            var pos1 = ArmyTroopManager.Instance.GetInTroopPosition(c1.cardId);
            if (null == pos1)
            {
                // 6 places unplaced cards after any troop index below 6.
                inTroopIndex1 = 6;
            }
            else
            {
                inTroopIndex1 = pos1.Item1;
            }

            int inTroopIndex2;
            var pos2 = ArmyTroopManager.Instance.GetInTroopPosition(c2.cardId);
            if (null == pos2)
            {
                inTroopIndex2 = 6;
            }
            else
            {
                inTroopIndex2 = pos2.Item1;
            }
            if (c2.isAct == c1.isAct)
            {
                if (isOk1 == isOk2)
                {
                    if (inTroopIndex1 == inTroopIndex2)
                    {
                        // For activated cards the fragment count is skipped and ordering falls
                        // through to rank.
                        if (debrisCount1 == debrisCount2 || c1.isAct == 1)
                        {
                            if (c2.army.rank == c1.army.rank)
                            {
                                return c2.cardRank - c1.cardRank;
                            }
                            else
                            {
                                return c2.army.rank - c1.army.rank;
                            }
                        }
                        else
                        {
                            return debrisCount2 - debrisCount1;
                        }
                    }
                    else
                    {
                        return inTroopIndex1 - inTroopIndex2;
                    }
                }
                else
                {
                    return isOk2 - isOk1;
                }
            }
            else
            {
                return c2.isAct - c1.isAct;
            }
        });
    }
}
