/*
 * Shows the detail dialog for one army card. Static OpenDetailView picks the card into the shared
 * currentArmy and opens the dialog prefab. Bind then stores each keyed widget into cardDetail or
 * wires a button. StartBegin loads the card's Army table row if missing, and StartEnd fills the
 * widgets through FillCardInfo and chooses between the activation and advance buttons. Army-change
 * and item-change notifications rerun both start steps through RefreshView. Activation sends
 * message 245, whose reply is read into the static result field and then acted on by a second
 * handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Every member that handlers, button lambdas or the network callbacks reach without an instance is
/// static, including currentArmy and the helpers that take a Cards argument.
/// </summary>
public class ViewCardDetailLogic : UIViewDataBind
{
    /// <summary>
    /// Indexed by army rank minus 3 in SetRareColor, so ranks 3, 4 and 5 pick entries 0, 1 and 2;
    /// any other rank falls outside this three-entry list.
    /// </summary>
    public static List<Color> rareColor = new List<Color>()
    {
        new Color(205 / 255.0f, 137 / 255.0f, 104 / 255.0f), //(0.80f,0.54f,0.41f)
        new Color(181 / 255.0f, 208 / 255.0f, 231 / 255.0f), //(0.71f,0.82f,0.91f)
        new Color(255 / 255.0f, 195 / 255.0f, 100 / 255.0f) //(1.00f,0.76f,0.39f)
    };
    /// <summary>
    /// Holds the widget references that Bind collects by key and FillCardInfo writes to. Each field
    /// stays null until its key is bound, and FillCardInfo skips most null fields, so a prefab that
    /// lacks a widget still fills the rest.
    /// </summary>
    public class CardDetail {
        public Text cardName;
        public MyImage cardIcon;
        public GameObject descPanel;
        public Text descText;
        public MyImage starBg;

        public MyImage debrisBar;
        public Text debrisCount;

        public MyImage cardLevel;
        public Text cardLevelText;

        public MyImage cardArmyCount;
        public Text cardArmyCountText;

        public MyImage cardStamina;
        public Text cardStaminaText;
        public Text cardPosition;
        public class SkillMapper {
            public GameObject skillPanel;
            public GameObject addSkillPanel;
            public GameObject unlockPanel;
            public Text skillLevel;
            public Text skillName;
        }
        /// <summary>
        /// The three entries match the key suffixes 1 to 3 (panel_skill1 is skills[0]), and they
        /// are created up front so Bind can set their fields in any order.
        /// </summary>
        public SkillMapper[] skills = new SkillMapper[3] {
            new SkillMapper(), new SkillMapper(), new SkillMapper()
        };
    }

    public CardDetail cardDetail = new CardDetail();

    public MyImage colorLeft;
    public MyImage colorRight;
    
    /// <summary>
    /// Shared card state: OpenDetailView sets it before the dialog opens, and StartBegin, StartEnd,
    /// RefreshView, the button lambdas and the advance reply handler all read it. It starts as an
    /// empty Cards with no army loaded.
    /// </summary>
    public static Cards currentArmy = new Cards();

    public ListView attrlist;

    private Text actText;

    /// <summary>
    /// Scans every slot without stopping early, so when several slots share an index the last one
    /// wins; returns null when none matches.
    /// </summary>
    public static Cards.skillSlot FindSS(int index, Cards currentArmy) {
        Cards.skillSlot targetSkillSlot = null;
        foreach (var ss in currentArmy.skillSlots) {
            if (ss.index == index) {
                targetSkillSlot = ss;
            }
        }
        return targetSkillSlot;
    }
    /// <summary>
    /// A found slot with a non-empty skillId opens that skill in upgrade state for the slot's own
    /// index. A missing slot or an empty skillId opens the army's first table skill in look-into
    /// state under slot 1.
    /// </summary>
    public static void SkillOperation(int index, Cards currentArmy) {
        var ss = FindSS(index, currentArmy);
        if (ss != null && ss.skillId != "") {
            SkillDetailView.Create(currentArmy.cardId, ss.index, ss.skillId, SkillDetailView.STATE_UPGRADE);
        } else {
            SkillDetailView.Create(currentArmy.cardId, 1, currentArmy.army.skill[0], SkillDetailView.STATE_LOOKINTO);
        }
    }
    public static void GoSkillDetail(Button button, int index) {
        // The lambda reads the static currentArmy at click time, not when the button is bound, so
        // the click follows the card loaded by a later RefreshView or OpenDetailView.
        button.onClick.AddListener(() => {
            SkillOperation(index, currentArmy);
        });
    }
    public static void GoChooseSkill(Button button, int index) {
        button.onClick.AddListener(() => {
                // Like GoSkillDetail, the slot is looked up on each click against whichever card
                // is current at that moment.
                var ss = FindSS(index, currentArmy);
                SkillSelectView.Create(currentArmy.cardId, ss.index);
        });
    }
    /// <summary>
    /// Called once per keyed widget. Keys that name a display widget only store its reference for
    /// FillCardInfo, and button keys attach click handlers. Keys with an empty case are matched and
    /// left unbound, and unknown keys fall through. Nothing here waits, so the coroutine ends on
    /// its first step.
    /// </summary>
    public override IEnumerator< float > Bind(DataBind dataBind) {
        switch (dataBind.key) {
            case "position_btn_help":
            {
                dataBind.GetComponent< Button >().AddSingleListener(
                    () => { AUIManager.ShowHelpTip("generalTips_detail", ZaldeVexTools.GetStringContentFormat("Arms_position_tips")); });
                break;
            }
            case "position_value":
            {
                cardDetail.cardPosition = dataBind.Text;
                break;
            }
            case "btn_add":
            {
                Button button = dataBind.GetComponent<Button>();
                // Clearing the listeners first keeps a single handler if this key is bound again
                // on the same button.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => {
                    ViewFragmentInfoLogic.ShowFragmentInfo(currentArmy.GetNeedDebrisId());
                });
                break;
            }
            case "btn_skill1":
            {
                GoSkillDetail(dataBind.GetComponent<Button>(), 1);
                break;
            }
            case "btn_skill2":
            {
                GoSkillDetail(dataBind.GetComponent<Button>(), 2);
                break;
            }
            case "btn_skill3":
            {
                GoSkillDetail(dataBind.GetComponent<Button>(), 3);
                break;
            }
            case "btn_skilladd1":
            {
                GoChooseSkill(dataBind.GetComponent<Button>(), 1);
                break;
            }
            case "btn_skilladd2":
            {
                GoChooseSkill(dataBind.GetComponent<Button>(), 2);
                break;
            }
            case "btn_skilladd3":
            {
                GoChooseSkill(dataBind.GetComponent<Button>(), 3);
                break;
            }
            case "barBtn1":
            {
                dataBind.GetComponent<Button>().onClick.AddListener(() => {
                    AUIManager.ShowHelpTip("generalTips_detail", ZaldeVexTools.GetStringContentFormat("Arms_lv_tips"));
                });
                break;
            }
            case "barBtn2":
            {
                dataBind.GetComponent<Button>().onClick.AddListener(() => {
                    AUIManager.ShowHelpTip("generalTips_detail", ZaldeVexTools.GetStringContentFormat("Arms_MilitaryStrength_tips"));
                });
                break;
            }
            case "barBtn3":
            {
                dataBind.GetComponent<Button>().onClick.AddListener(() => {
                    AUIManager.ShowHelpTip("generalTips_detail", ZaldeVexTools.GetStringContentFormat("Arms_PhysicalStrength_tips"));
                });
                break;
            }
            case "button_helpme":
            {
                // Toggles between the card picture and the text description, deciding by whether
                // the picture is currently active in the hierarchy, so each click shows the other
                // one.
                dataBind.GetComponent<Button>().onClick.AddListener(() =>
                {
                    if (cardDetail.cardIcon.gameObject.activeInHierarchy)
                    {
                        cardDetail.cardIcon.gameObject.SetActive(false);
                        cardDetail.descPanel.gameObject.SetActive(true);
                    }
                    else
                    {
                        cardDetail.cardIcon.gameObject.SetActive(true);
                        cardDetail.descPanel.gameObject.SetActive(false);
                    }
                });
                break;
            }
            case "starBg":
            {
                cardDetail.starBg = dataBind.MyImage;
                break;
            }
            case "add_ability_progressFill":
            {
                // The fill images pair with the counter texts by meaning, not by key name: ability
                // is stamina (num3), tech is army count (num2), vip is level (num1).
                cardDetail.cardStamina = dataBind.MyImage;
                break;
            }
            case "add_tech_progressFill":
            {
                cardDetail.cardArmyCount = dataBind.MyImage;
                break;
            }
            case "add_vip_progressFill":
            {
                cardDetail.cardLevel = dataBind.MyImage;
                break;
            }
            case "btn_add11":
            {
                break;
            }
            case "btn_add12":
            {
                break;
            }
            case "btn_skillunlock1":
            {
                break;
            }
            case "btn_skillunlock2":
            {
                // Unlike the other unlock keys, slot 2 gets a tip built from the text_unlock
                // format with the argument "1". The same text goes to text_unlock2 below.
                Button button = dataBind.GetComponent<Button>();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => {
                    string txt = ZaldeVexTools.GetStringContentFormat("text_unlock", new object[] {"1"});
                    ACommonDialogUtils.Instance.ShowInternationalTip(txt, null, null, txt);
                });
                break;
            }
            case "text_unlock2":
            {
                dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("text_unlock", new object[] {"1"});
                break;
            }
            case "btn_skillunlock3":
            {
                break;
            }
            case "fix_silder":
            {
                break;
            }
            case "hp_bar":
            {
                cardDetail.debrisBar = dataBind.MyImage;
                break;
            }
            case "info33":
            {
                cardDetail.descText = dataBind.Text;
                break;
            }
            case "namebg_colorleft":
            {
                colorLeft = dataBind.MyImage;
                break;
            }
            case "namebg_colorright":
            {
                colorRight = dataBind.MyImage;
                break;
            }
            case "nmb_hp":
            {
                cardDetail.debrisCount = dataBind.Text;
                break;
            }
            case "num1":
            {
                cardDetail.cardLevelText = dataBind.Text;
                break;
            }
            case "num2":
            {
                cardDetail.cardArmyCountText = dataBind.Text;
                break;
            }
            case "num3":
            {
                cardDetail.cardStaminaText = dataBind.Text;
                break;
            }
            case "panel_free":
            {
                break;
            }
            case "Panel_goldbtn":
            {
                break;
            }
            case "panel_skill1":
            {
                cardDetail.skills[0].skillPanel = dataBind.gameObject;
                break;
            }
            case "panel_skill2":
            {
                cardDetail.skills[1].skillPanel = dataBind.gameObject;
                break;
            }
            case "panel_skill3":
            {
                cardDetail.skills[2].skillPanel = dataBind.gameObject;
                break;
            }
            case "Panel_skilladd1":
            {
                cardDetail.skills[0].addSkillPanel = dataBind.gameObject;
                break;
            }
            case "Panel_skilladd2":
            {
                cardDetail.skills[1].addSkillPanel = dataBind.gameObject;
                break;
            }
            case "Panel_skilladd3":
            {
                cardDetail.skills[2].addSkillPanel = dataBind.gameObject;
                break;
            }
            case "Panel_skillunlock1":
            {
                cardDetail.skills[0].unlockPanel = dataBind.gameObject;
                break;
            }
            case "Panel_skillunlock2":
            {
                cardDetail.skills[1].unlockPanel = dataBind.gameObject;
                break;
            }
            case "Panel_skillunlock3":
            {
                cardDetail.skills[2].unlockPanel = dataBind.gameObject;
                break;
            }
            case "Panel_soldierinfo_txt":
            {
                cardDetail.descPanel = dataBind.gameObject;
                break;
            }
            case "soldier_name":
            {
                cardDetail.cardName = dataBind.Text;
                break;
            }
            case "soldier_pic":
            {
                cardDetail.cardIcon = dataBind.MyImage;
                break;
            }
            case "soldierProperty_list":
            {
                // The ListView sits on a child object, so it is searched below the bound object
                // rather than taken from it. RefreshView later reinitialises it.
                attrlist = dataBind.GetComponentInChildren<ListView>();
                break;
            }
            case "text_skilllv1":
            {
                cardDetail.skills[0].skillLevel = dataBind.Text;
                break;
            }
            case "text_skilllv2":
            {
                cardDetail.skills[1].skillLevel = dataBind.Text;
                break;
            }
            case "text_skilllv3":
            {
                cardDetail.skills[2].skillLevel = dataBind.Text;
                break;
            }
            case "text_skillname1":
            {
                cardDetail.skills[0].skillName = dataBind.Text;
                break;
            }
            case "text_skillname2":
            {
                cardDetail.skills[1].skillName = dataBind.GetComponent<Text>();
                break;
            }
            case "text_skillname3":
            {
                cardDetail.skills[2].skillName = dataBind.GetComponent<Text>();
                break;
            }
            case "title":
            {
                break;
            }
        }
        yield break;
    }

    /// <summary>
    /// Owned cards come from the user's army dictionary. Any other id gets a bare Cards holding
    /// only the id, whose Army row StartBegin loads when the dialog starts.
    /// </summary>
    public static void OpenDetailView(string id) {
        if (ANetModulesDataAtlas.userArmys.ContainsKey(id)) {
            currentArmy = ANetModulesDataAtlas.userArmys[id];
        } else {
            currentArmy = new Cards();
            currentArmy.cardId = id;
        }
        AUIManager.OpenDialog("default/Game/Prefabs/UIView/New1000soldierOperationView");
    }
    public static void OpenDetailView(Cards card) {
        if (card == null) {
            ADebug.LogError("兵种为null");
        }
        // Assigned even after the null log, so a null card still becomes current.
        currentArmy = card;
        AUIManager.OpenDialog("default/Game/Prefabs/UIView/New1000soldierOperationView");
    }
    /// <summary>
    /// Loading the Army row is needed for a card built by OpenDetailView(string), because
    /// FillCardInfo, SetRareColor and StartEnd all read currentArmy.army. The activation text is
    /// cached and hidden before StartEnd decides on the buttons.
    /// </summary>
    public override void StartBegin() {
        if (currentArmy.army == null) {
            currentArmy.army = ADataAtlasManager.GetDataWithTypeById<Army>(currentArmy.cardId) as Army;
        }
        actText = GetDataBind("text_activation").GetComponent<Text>();
        actText.SetActive(false);
    }

    /// <summary>
    /// Takes the card and the widget set as parameters, but the needed fragment count is read from
    /// the static currentArmy. Widgets are filled in this order: name, picture, description, stars,
    /// fragments, skills, level, army count, stamina and position.
    /// </summary>
    public static void FillCardInfo(Cards card, CardDetail cardDetail) {
        //名字
        if(cardDetail.cardName != null)
            cardDetail.cardName.text = ZaldeVexTools.GetStringContentFormat(card.army.armyName);
        // Each css entry is "key:value". For example, "picId:abc" yields two["picId"] = "abc",
        // which becomes the picture sprite id.
        Dictionary<string, string> two = new Dictionary<string, string>();
        try {
            two = card.army.css.ToDictionary(key => key.Split(':')[0], value => value.Split(':')[1]);
        } catch {
            ADebug.LogError("请检查 Army 表 {0} 兵种的css项，有无使用冒号分割", card.cardId);
            return;
        }
        //图片
        if (cardDetail.cardIcon != null) {
            ZaldeVexTools.SetImageSprite(cardDetail.cardIcon, two["picId"]);
        }
        //描述
        if (cardDetail.descText != null) {
            cardDetail.descText.text = ZaldeVexTools.GetStringContentFormat(card.army.armyDescription);
        }
        //星级
        if (cardDetail.starBg != null) {
            ZaldeVexTools.SetImageSprite(cardDetail.starBg, ZaldeVexConst.rankIconId[card.cardRank]);
        }
        //碎片比例控件
        int haveFragment = GetCardDebrisCount(card.GetNeedDebrisId());
        int needFragment = currentArmy.GetNeedDebrisCount();
        if (cardDetail.debrisBar != null) {
            // Forced to Filled so fillAmount has a visible effect whatever type the prefab set.
            cardDetail.debrisBar.type = Image.Type.Filled;
            if (card.isSupremeRank) {
                cardDetail.debrisBar.fillAmount = 1;
            } else {
                cardDetail.debrisBar.fillAmount = (float)haveFragment / needFragment;
            }
        }
        //碎片计数
        if (cardDetail.debrisCount != null) {
            if (card.isSupremeRank) {
                cardDetail.debrisCount.text = haveFragment.ToString() + "/" + ZaldeVexTools.GetStringContentFormat("Max");
            } else {
                cardDetail.debrisCount.text = haveFragment.ToString() + "/" + needFragment.ToString();
            }
        }
        //技能
        if (card.army.skill.Count > 0) {
            cardDetail.skills[0].unlockPanel.SetActive(false);
            cardDetail.skills[0].addSkillPanel.SetActive(false);
            cardDetail.skills[0].skillPanel.SetActive(true);
            MireViaSkill skill = LTSkillManager.Instance.GetSkill(card.army.skill[0]);
            cardDetail.skills[0].skillName.text = ZaldeVexTools.GetStringContentFormat(skill.SkillData.skillName);
            ZaldeVexTools.SetImageSprite(cardDetail.skills[0].skillPanel.GetComponentInChildren<MyImage>(), skill.Icon);
            cardDetail.skills[0].skillLevel.text = ZaldeVexTools.GetStringContentFormat("LV.") + 0.ToString();
            cardDetail.skills[1].unlockPanel.SetActive(true);
            cardDetail.skills[1].addSkillPanel.SetActive(false);
            cardDetail.skills[1].skillPanel.SetActive(false);
        }
        //cardDetail
        if (cardDetail.skills[0] != null) {
            if (card.cardLevel > 0) {
                // Only slots 1 and 2 (i = 0 and 1) are refreshed here, and skills[2] keeps
                // whatever state it had. Each pass hides all three panels, then shows exactly one.
                for (int i = 0; i < 2; i++) {
                    cardDetail.skills[i].unlockPanel.SetActive(false);
                    cardDetail.skills[i].addSkillPanel.SetActive(false);
                    cardDetail.skills[i].skillPanel.SetActive(false);
                    // Slot indexes start at 1, so array entry i matches slot i + 1.
                    var ss = FindSS(i + 1, card);
                    if (ss != null) {
                        // When isLock equals 1, the slot shows its skill, or the add-skill panel
                        // if no skill is set. Any other value, or no slot at all, shows the unlock
                        // panel.
                        if (ss.isLock == (byte)1) {
                            if (ss.skillId != string.Empty) {
                                //技能icon
                                MireViaSkill skill = LTSkillManager.Instance.GetSkill(ss.skillId);
                                cardDetail.skills[i].skillPanel.SetActive(true);
                                cardDetail.skills[i].skillName.text = ZaldeVexTools.GetStringContentFormat(skill.SkillData.skillName);
                                ZaldeVexTools.SetImageSprite(cardDetail.skills[i].skillPanel.GetComponentInChildren<MyImage>(), skill.Icon);
                                cardDetail.skills[i].skillLevel.text = ZaldeVexTools.GetStringContentFormat("LV.") + ss.skillLevel.ToString();
                            } else {
                                cardDetail.skills[i].addSkillPanel.SetActive(true);
                            }
                        } else {
                            cardDetail.skills[i].unlockPanel.SetActive(true);
                        }
                    } else {
                        cardDetail.skills[i].unlockPanel.SetActive(true);
                    }
                }
            }
        }
        // The level-up cost for level L is at index L - 1, and level 0 is clamped to index 0. At
        // level 3 the cost is levelupcost[2]: with 120 exp against a cost of 200 the bar reads 0.6
        // and the text "120/200". At supreme level the bar is full and the text shows the exp
        // alone.
        int needLv = int.Parse(card.army.levelupcost[(card.cardLevel - 1) < 0 ? 0 : card.cardLevel - 1]);
        if (cardDetail.cardLevel != null) {
            if(card.isSupremeLevel) {
                cardDetail.cardLevel.fillAmount = 1;
            } else {
                cardDetail.cardLevel.fillAmount = (float)card.cardExp/needLv;
            }
        }
        if (cardDetail.cardLevelText != null) {
            if (card.isSupremeLevel) {
                cardDetail.cardLevelText.text = card.cardExp.ToString();
            } else {
                cardDetail.cardLevelText.text = card.cardExp.ToString() + "/" + needLv.ToString();
            }
        }
        if (cardDetail.cardArmyCount != null) {
            // Army count and stamina follow the same current/limit pattern. For example, 40 of 80
            // soldiers gives a fill of 0.5 and the text "40/80".
            cardDetail.cardArmyCount.fillAmount = (float)card.count/card.limitCount;
        }
        if (cardDetail.cardArmyCountText != null) {
            cardDetail.cardArmyCountText.text = card.count.ToString() + "/" + card.limitCount.ToString();
        }

        if (cardDetail.cardStamina != null) {
            cardDetail.cardStamina.fillAmount = (float)card.stamina/card.staminaLimit;
        }
        if (cardDetail.cardStaminaText != null) {
            cardDetail.cardStaminaText.text = card.stamina.ToString() + "/" + card.staminaLimit.ToString();
        }

        if (cardDetail.cardPosition != null) {
            cardDetail.cardPosition.text = string.Empty;

            List<string> list = new List<string>();
            // An extend entry such as "position:1:3" keeps ["1","3"] after dropping the tag. Each
            // number indexes unitPos, and the localised names are joined with "/". If several
            // position entries exist, the last one is used, since list is replaced on each match.
            foreach (var item in card.army.extend) {
                string[] a = item.Split(':');
                if (a.Length > 0 && a[0] == "position") {
                    list = a.ToList();
                    list.RemoveAt(0);
                }
            }
            if (list.Count > 0) {
                for (int i = 0; i < list.Count; i++) {
                    if (i == 0) {
                        cardDetail.cardPosition.text = ZaldeVexTools.GetStringContentFormat(ZaldeVexConst.unitPos[int.Parse(list[i])]);
                    } else {
                        cardDetail.cardPosition.text += "/" + ZaldeVexTools.GetStringContentFormat(ZaldeVexConst.unitPos[int.Parse(list[i])]);
                    }
                }
            }
        }
    }
    public void SetRareColor() {
        // The name background on both sides and the card name share one colour, chosen by rank as
        // described at rareColor.
        colorLeft.color = rareColor[currentArmy.army.rank - 3];
        colorRight.color = rareColor[currentArmy.army.rank - 3];
        cardDetail.cardName.color = rareColor[currentArmy.army.rank - 3];
    }
    /// <summary>
    /// Runs after binding and again from RefreshView. It writes the level text, fills the widgets
    /// and sets the colour, then shows at most one of two buttons: activation for a card not yet
    /// activated, advance for an activated card below supreme rank, and neither at supreme rank.
    /// </summary>
    public override void StartEnd() {
        GetDataBind("text11").GetComponent<Text>().text = ZaldeVexTools.GetStringContentFormat("text_lvandnum", new object[] { currentArmy.cardLevel.ToString() });
        FillCardInfo(currentArmy, cardDetail);
        SetRareColor();
        int haveFragment = GetCardDebrisCount(currentArmy.GetNeedDebrisId());
        int needFragment = currentArmy.GetNeedDebrisCount();
        if (currentArmy.isAct == 0) {
            GetDataBind("Btn_activation").gameObject.SetActive(true);
            GetDataBind("btn_Advanced").gameObject.SetActive(false);
            Button button = GetDataBind("Btn_activation").GetComponent<Button>();
            // Enough fragments make the button send the activation request, which is AdvanceArmy
            // with type 0.
            if (haveFragment >= needFragment) {
                button.MakeButtonNormal();
                button.interactable = true;
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => {
                    AdvanceArmy(0, currentArmy.cardId);
                });
            } else {
                actText.gameObject.SetActive(false);
                // A grey button stays interactable so the click can open the general tips dialog
                // explaining why activation is unavailable. The tip text is set only after the
                // dialog is shown, through its Instance.
                button.MakeButtonGrey();
                button.interactable = true;
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => {
                    AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
                    ViewGeneralTipsLogic.Instance.textContent.text = ZaldeVexTools.GetStringContentFormat("Unable_activation_tips");
                });
            }
        } else if (!currentArmy.isSupremeRank) {
            GetDataBind("Btn_activation").gameObject.SetActive(false);
            GetDataBind("btn_Advanced").gameObject.SetActive(true);
            Button button = GetDataBind("btn_Advanced").GetComponent<Button>();
            // Fragments only change how the advance button looks. In both cases it stays clickable
            // and opens the advanced view.
            if (haveFragment >= needFragment) {
                button.MakeButtonNormal();
                button.interactable = true;
            } else {
                button.MakeButtonGrey();
                button.interactable = true;
            }
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                AUIManager.OpenDialog("default/Game/Prefabs/UIView/New1000soldierAdvancedView");
            });
        } else {
            GetDataBind("Btn_activation").gameObject.SetActive(false);
            GetDataBind("btn_Advanced").gameObject.SetActive(false);
            actText.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// ANotifications is reached through its type, so these events are static and would keep this
    /// view alive. OnDestroy removes the same handlers to stop refreshes on a destroyed view.
    /// </summary>
    public void Awake() {
        base.Awake();
        ANotifications.OnChangeArmyEvent += RefreshView;
        ANotifications.onItemChange += RefreshView;
    }
    public void OnDestroy() {
        ANotifications.OnChangeArmyEvent -= RefreshView;
        ANotifications.onItemChange -= RefreshView;
    }

    public static int GetCardDebrisCount(string id) {
        // The fragment manager's count is cast down to int for the ratio and counter math.
        return (int)FragmentManager.Instance.GetCount(id);
    }

    /// <summary>
    /// Server updates can replace the card object in the dictionary, so the current card is looked
    /// up again by id before redrawing. A card the user does not own stays the bare copy made by
    /// OpenDetailView. Both start steps rerun so the army data, texts, panels and buttons all
    /// follow the new values.
    /// </summary>
    public void RefreshView() {
        if (ANetModulesDataAtlas.userArmys.ContainsKey(currentArmy.cardId)) {
            currentArmy = ANetModulesDataAtlas.userArmys[currentArmy.cardId];
        }
        StartBegin();
        StartEnd();
        // The attribute list exists only if its key was bound, and its adapter is reinitialised
        // before the data refresh so the rows rebuild from the refreshed card.
        if (attrlist != null) {
            attrlist.Adapter.Initialize();
            attrlist.RefreshData();
        }
    }

    /// <summary>
    /// Writes the message number 245, then the type byte, then the card id. The completion callback
    /// only logs the send; the outcome arrives through the two 245 handlers below.
    /// </summary>
    public static void AdvanceArmy(byte type, string id) {
        ANetManager.SocketGameSend(writer => {
            writer.WriteInt32( 245 );
            writer.WriteByte(type);
            writer.WriteString16( id );
        }, () => {
            ADebug.Log("advance has been send");
        });
    }

    /// <summary>
    /// Carries the reply code from the reader handler to the event handler. The event handler
    /// depends on the reader having stored it first.
    /// </summary>
    private static byte result;
    [Net(0, 0, 245)]
    public static void OnAdvanceArmyReceived2(NetStream reader ) {
        result = reader.ReadByte();
    }

    [Net(0, 1, 245)]
    public static void OnAdvanceArmyReceivedEvent2() {
        // A result of 0 passes the current card to the success view, opens that view and closes
        // the advanced view. Any other code does nothing here.
        if (result == 0) {
            ViewCardAdvanceSucLogic.currentArmy = currentArmy;
            AUIManager.OpenDialog("default/Game/Prefabs/UIView/New1000soldierAdvancedSuccessfullyView");
            AUIManager.CloseDialog("soldierAdvancedView");
        }
    }
}
