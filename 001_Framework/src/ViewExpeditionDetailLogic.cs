/*
 * Fills in an expedition detail panel for the troop in selectTroop, marching from the player's
 * main castle to the currently selected world object. StartBegin works out tile distance and march
 * seconds. Bind then captures Text and panel references, or writes fixed values, for each keyed
 * binding. StartEnd shows only the panels and the one button that fit the expedition type, and
 * Update refreshes the current and arrival clocks every frame. Buying extra monster attacks goes
 * through a confirm dialog, a socket message coded 231, and two static network handlers that
 * refresh the open view when the reply byte is 0.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ViewExpeditionDetailLogic : UIViewDataBind {
    /// <summary>
    /// Holds the view that last ran Awake; the static network handlers and the per-frame clock
    /// update reach the view through it.
    /// </summary>
    private static ViewExpeditionDetailLogic instance;
    public static ViewExpeditionDetailLogic Instance {
        get {
            return instance;
        }
    }
    /// <summary>
    /// Set by ViewTroopSelectAdapter before this view is opened; StartBegin dereferences it, so it
    /// must be non-null by then.
    /// </summary>
    public static TroopGroup selectTroop;

    private WorldBaseObject worldBaseObject;
    private TileDetailInfo tileDetailInfo;
    private ViewConfirmExpeditionLogic.ExpeditionType expeditionType;
    /// <summary>
    /// These references stay null until Bind meets their key; StartEnd, SetAttackMonsterCount and
    /// the per-frame update assume they were captured.
    /// </summary>
    private Text currentTime;
    private Text arriveTime;
    private Text marchTimeText;
    private Text attackMonsterRecoverTime;
    private Text expeditionTip;
    private GameObject panelDropItem;
    private GameObject panelGetResource;
    private GameObject panelDropExp;
    private GameObject panelAttackMonsterCount;

    private Vector2 endTile;
    private Vector2 startTile;
    private GameObject panelArmyStrength;
    private Text textArmyStrength;
    /// <summary>
    /// World distance between startTile and endTile, computed once in StartBegin and shown with one
    /// decimal by length_text_right.
    /// </summary>
    private float distance;

    void Awake() {
        instance = this;
        base.Awake();
    }

    void Update() {
        UpdateArrivedTimeEveryFrame();
    }

    /// <summary>
    /// Detaches the recovery-timer callback, which writes into this view's Text, so the shared
    /// timer stops touching a destroyed view.
    /// </summary>
    void OnDestroy() {
        if (ANetModulesDataAtlas.userInfo.attackMonstTimer != null) ANetModulesDataAtlas.userInfo.attackMonstTimer.doEveryFrame = null;
    }

    /// <summary>
    /// Must run before the bindings, which read distance, marchTime, expeditionType and
    /// worldBaseObject. March speed is the troop's ArmySpeed scaled by
    /// GameConfig.expediteSpeedFactor, and the expedition time is truncated to whole seconds.
    /// </summary>
    public override void StartBegin() {
        worldBaseObject = ANetModulesDataAtlas.currentWorldObject;
        tileDetailInfo = ANetModulesDataAtlas.currentTileDetailInfo;
        expeditionType = ViewConfirmExpeditionLogic.expeditionType;
        startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
        endTile = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        distance = MapTool.Tile2WorldDistance(startTile, endTile);
        float tmpSpeed = selectTroop.ArmySpeed * GameConfig.expediteSpeedFactor;
        marchTime = (int)WorldExpeditionLine.GetExpeditionTime(startTile, endTile, tmpSpeed);
    }

    /// <summary>
    /// Whole seconds of marching; marchTime_right formats it, and the per-frame clock adds it to
    /// server time to get the arrival time.
    /// </summary>
    protected int marchTime = 0;

    public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button) {
        string name = dataBind.key;
        switch (name) {
            case "Btn1":
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called once per keyed binding; some keys only stash a component for later code, others write
    /// their final text at once. Unlisted keys and keys with empty cases are left untouched.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind) {
        string name = dataBind.key;

        switch (name) {
            case "arrivalTime":
                
                break;
            case "arrivalTime_right":
                arriveTime = dataBind.GetComponent<Text>();
                break;
            case "Btn1":

                break;
            case "Btn2":

                break;
            case "Btn3":

                break;
            case "Btn4":

                break;
            case "chuzheng":

                break;
            case "chuzheng_tips":
                expeditionTip = dataBind.GetComponent<Text>();
                break;
            case "content":

                break;
            case "CurrentTime":

                break;
            case "CurrentTime_right":
                currentTime = dataBind.GetComponent<Text>();
                break;
            case "drop":

                break;
            case "drop_wupindaoju":

                break;
            case "length":

                break;
            case "length_text":

                break;
            case "length_text_right":
                dataBind.GetComponent<Text>().text = distance.ToString("f1");
                break;
            case "length_text_num": {
                    // isActive is false only for Other, Swept and Monster expeditions, and only
                    // those show the distance bonus line.
                    bool isActive = !(expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other || expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Swept || expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Monster);
                    if (!isActive) {
                        dataBind.gameObject.SetActive(true);
                        // Three hundredths per distance unit, capped at 2: distance 20 gives 0.6,
                        // while distance 100 would give 3 and is capped at 2.
                        float percent = Math.Min(distance * 0.03f, 2f);
                        dataBind.GetComponent<Text>().text = ZaldeVexTools.GetStringContentFormat("chuzhengtips_morenum", ZaldeVexTools.FloatToPercentString(percent, 0));
                    }
                    else {
                        dataBind.gameObject.SetActive(false);
                    }
                }
                break;
            case "marchTime":

                break;
            case "marchTime_right":
                dataBind.GetComponent<Text>().text = RATime.SecondsAsFormattedString(marchTime);
                break;
            case "enemyTime":

                break;
            case "enemyTime_right":

                break;
            case "rebelArmy":
                panelAttackMonsterCount = dataBind.gameObject;
                break;
            case "rebelArmy_btn":

                break;
            case "rebelArmy_right":
                dataBind.GetComponent<Text>().text = "todo";
                break;
            case "rebelArmy_time":
                attackMonsterRecoverTime = dataBind.GetComponent<Text>();
                break;
            case "strength":

                break;
            case "strength_right": {
                    dataBind.GetComponent<Text>().text = GameConfig.armyStrengthConsume.ToString();
                }
                break;
            case "strength_xingdongli":
                panelArmyStrength = dataBind.gameObject;
                break;
            case "strength_xingdongli_right":
                textArmyStrength = dataBind.GetComponent<Text>();
                break;
            case "target":

                break;
            case "target_left": {
                    string name_ = string.Empty;
                    if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Monster) {
                        // Monster names go through the string-content lookup; other objects supply
                        // their name directly.
                        name_ = ZaldeVexTools.GetStringContentFormat(worldBaseObject.MonsterName());
                    }
                    else {
                        name_ = worldBaseObject.GetName();
                    }
                    dataBind.GetComponent<Text>().text = name_;
                }
                break;
            case "target_right":
                dataBind.GetComponent<Text>().text = worldBaseObject.linkedTile.ToCoordinateText();
                break;
            case "title": {
                    // Any expedition type not matched below leaves the title empty.
                    string titleString = string.Empty;
                    if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Monster) {
                        titleString = ZaldeVexTools.GetStringContentFormat("panjuntips_pjts");
                    }
                    else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Collect) {
                        titleString = ZaldeVexTools.GetStringContentFormat("tuntiantips_ttts");
                    }
                    else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other ||
                        expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Swept) {
                        titleString = ZaldeVexTools.GetStringContentFormat("chuzhengtips_czts");
                    }
                    else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Garrison) {
                        titleString = ZaldeVexTools.GetStringContentFormat("garrison_tips");
                    }
                    else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Train) {
                        titleString = ZaldeVexTools.GetStringContentFormat("training_tips");
                    }
                    dataBind.GetComponent<Text>().text = titleString;
                }
                break;
            case "panelDropItem":
                panelDropItem = dataBind.gameObject;
                break;
            case "panelGetResource":
                panelGetResource = dataBind.gameObject;
                break;
            case "panelDropexp":
                panelDropExp = dataBind.gameObject;
                break;
        }
        yield break;
    }

    public override void StartEnd() {
        // Every optional panel and Btn1 to Btn5 are hidden first, so each branch below only
        // switches on what its type needs.
        panelArmyStrength.SetActive(false);
        expeditionTip.gameObject.SetActive(false);
        panelDropItem.SetActive(false);
        panelGetResource.SetActive(false);
        panelDropExp.SetActive(false);
        panelAttackMonsterCount.SetActive(false);

        for (int i = 1; i <= 5; i++) {
            GetDataBind(string.Format("Btn{0}", i)).gameObject.SetActive(false);
        }

        // Monster, Collect, Train and Garrison each enable their own panels and a single button:
        // Btn1, Btn3, Btn5 and Btn4 respectively. Train shows no tip.
        if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Monster) {
            panelDropItem.SetActive(true);
            SetDropItem();
            panelAttackMonsterCount.SetActive(true);
            SetAttackMonsterCount();
            expeditionTip.gameObject.SetActive(true);
            expeditionTip.text = ZaldeVexTools.GetStringContentFormat("rebelArmy_tips");
            GetDataBind(string.Format("Btn{0}", 1)).gameObject.SetActive(true);
        }
        else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Collect) {
            panelGetResource.SetActive(true);
            SetResources();
            expeditionTip.gameObject.SetActive(true);
            expeditionTip.text = ZaldeVexTools.GetStringContentFormat("tuntian_tips");
            GetDataBind(string.Format("Btn{0}", 3)).gameObject.SetActive(true);
        }
        else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Train) {
            panelDropExp.SetActive(true);
            SetDropExp();
            GetDataBind(string.Format("Btn{0}", 5)).gameObject.SetActive(true);
        }
        else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Garrison) {
            expeditionTip.gameObject.SetActive(true);
            expeditionTip.text = ZaldeVexTools.GetStringContentFormat("garrison_getWar_tips");
            GetDataBind(string.Format("Btn{0}", 4)).gameObject.SetActive(true);
        }

        // Collect and Train also show the strength cost taken from
        // GameConfig.playerStrengthConsume.
        if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Collect
            || expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Train) {
            panelArmyStrength.SetActive(true);
            textArmyStrength.text = GameConfig.playerStrengthConsume.ToString();
        }

        if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other ||
            expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Swept) {
            expeditionTip.gameObject.SetActive(true);
            // For Other and Swept the tip compares the selected troop with the tile's defender; if
            // either is missing, the tip is blank.
            SetExpeditionTip(selectTroop, tileDetailInfo.defender);
            GetDataBind(string.Format("Btn{0}", 1)).gameObject.SetActive(true);
        }

        // Runs after SetExpeditionTip so that, when territory is at or above its total and a
        // defender exists, this red warning replaces the strength tip.
        if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other) {
            if (ANetModulesDataAtlas.newHudHeadInfo.territory >= ANetModulesDataAtlas.newHudHeadInfo.totalTerritory
                && tileDetailInfo.defender != null) {
                expeditionTip.color = new Color(1f, 0.2549019607843137f, 0.2078431372549020f);
                expeditionTip.text = ZaldeVexTools.GetStringContentFormat("combatprompt_strength_tips4");
            }
        }
    }

    /// <summary>
    /// Picks one of three tips and colours from the ratio of own to enemy troop counts. For
    /// example, 300 against 200 is 1.5 and gives the green tip, 150 against 200 is 0.75 and gives
    /// the orange tip, and 100 against 200 is exactly 0.5, which is not above 0.5 and gives the red
    /// tip.
    /// </summary>
    private void SetExpeditionTip(TroopGroup myArmy, Monster enemy) {
        if (myArmy == null || enemy == null) {
            expeditionTip.text = string.Empty;
            return;
        }
        string tc = string.Empty;
        int myArmyCount = MyArmyCount(myArmy);
        int enemyCount = EnemyCount(enemy);

        // Float division: an enemy count of 0 gives infinity when the own count is positive, which
        // selects the first tip. When both counts are 0 the result is NaN, which fails every test
        // and gives the third.
        float result = (float)myArmyCount / (float)enemyCount;
        if (result >= 1.5f) {
            tc = "combatprompt_strength_tips";
            expeditionTip.color = new Color(0.1176470588235294f, 1f, 0f);
        }
        else if (result > 0.5) {
            tc = "combatprompt_strength_tips2";
            expeditionTip.color = new Color(1f, 0.5843137254901961f, 0.1411764705882353f);
        }
        else {
            tc = "combatprompt_strength_tips3";
            expeditionTip.color = new Color(1f, 0.2549019607843137f, 0.2078431372549020f);
        }
        expeditionTip.text = ZaldeVexTools.GetStringContentFormat(tc);
    }

    /// <summary>
    /// Sums the second colon-separated field of each troops entry and ignores the field before it:
    /// entries a:120 and b:80 give 200. An entry with no colon or a non-integer count throws.
    /// </summary>
    private int EnemyCount(Monster enemy) {
        int result = 0;
        for (int i = 0; i < enemy.troops.Count; i++) {
            int count = int.Parse(enemy.troops[i].Split(':')[1]);
            result += count;
        }
        return result;
    }

    private int MyArmyCount(TroopGroup troop) {
        return troop.ArmyCount;
    }

    private void SetDropExp() {
        GetDataBind("dropexp_num").GetComponent<Text>().text = tileDetailInfo.trainExp.ToString();
    }

    /// <summary>
    /// Shows used attacks against the limit, then either drives the recovery countdown or clears
    /// it, and shows the buy button only while attacks are below the limit. It runs from StartEnd
    /// and again after a successful purchase reply.
    /// </summary>
    private void SetAttackMonsterCount() {
        GetDataBind("rebelArmy_right").GetComponent<Text>().text = string.Format("{0}/{1}", ANetModulesDataAtlas.userInfo.attackMonstCount, ANetModulesDataAtlas.userInfo.attackMonstLimit);

        if (ANetModulesDataAtlas.userInfo.attackTimerCount > 0) {
            // Clearing before adding keeps exactly one handler on the shared timer, however many
            // times this method runs.
            ANetModulesDataAtlas.userInfo.attackMonstTimer.doEveryFrame = null;
            ANetModulesDataAtlas.userInfo.attackMonstTimer.doEveryFrame += (float elapsedSeconds, float totalSeconds) => {
                // Remaining seconds are truncated: a total of 600 with 125.7 elapsed shows 474.
                int restSeconds = (int)(totalSeconds - elapsedSeconds);
                string formatedSeconds = RATime.SecondsAsFormattedString(restSeconds);
                attackMonsterRecoverTime.text = formatedSeconds;
            };
        }
        else {
            if (ANetModulesDataAtlas.userInfo.attackMonstTimer != null) ANetModulesDataAtlas.userInfo.attackMonstTimer.doEveryFrame = null;
            attackMonsterRecoverTime.text = string.Empty;
        }

        var button = GetDataBind("rebelArmy_btn").GetComponent<Button>();
        // At or over the limit the countdown is cleared as well, even if the branch above had just
        // attached it.
        if (ANetModulesDataAtlas.userInfo.attackMonstCount >= ANetModulesDataAtlas.userInfo.attackMonstLimit) {
            button.gameObject.SetActive(false);
            if (ANetModulesDataAtlas.userInfo.attackMonstTimer != null) ANetModulesDataAtlas.userInfo.attackMonstTimer.doEveryFrame = null;
            attackMonsterRecoverTime.text = string.Empty;
        }
        else {
            button.gameObject.SetActive(true);
            // Removing first prevents a duplicate listener, and so a second dialog per click, when
            // this method runs again.
            button.onClick.RemoveListener(BuyAttackMonsterCount);
            button.onClick.AddListener(BuyAttackMonsterCount);
        }
    }

    /// <summary>
    /// Examines at most the first five drop-pool entries, not five shown items, and shows only
    /// entries typed item, filling slots from 1 in order. Each entry's second field is the item id
    /// and its fourth is the count text. For example, an item, then another type, then an item
    /// fills slots 1 and 2 and hides slots 3 to 5.
    /// </summary>
    private void SetDropItem() {
        var droppool = ADataAtlasManager.GetDataWithTypeById<Droppool>(worldBaseObject.Monster.droplist);
        int showCount = 0;
        for (int i = 0; i < droppool.itemWeight.Count && i < 5; i++) {
            string[] itemTypeAndId = droppool.itemWeight[i].Split(':');
            if (itemTypeAndId[0] == "item") {
                var item = ADataAtlasManager.GetDataWithTypeById<Item>(itemTypeAndId[1]);
                MyImage icon = GetDataBind(string.Format("rewardItemIcon{0}", 1 + showCount)).GetComponent<MyImage>();
                ZaldeVexTools.SetImageSprite(icon, item.iconId);
                Text itemFaceValue = GetDataBind(string.Format("rewardItemFaceValue{0}", 1 + showCount)).GetComponent<Text>();
                ZaldeVexTools.SetFaceValue(item, itemFaceValue, null);
                GetDataBind(string.Format("rewardItemCount{0}", 1 + showCount)).GetComponent<Text>().text = itemTypeAndId[3];
                showCount++;
            }
        }

        // Hides the unused reward slots through their rewardicon keys, up to slot 5.
        while (showCount < 5) {
            GetDataBind(string.Format("rewardicon{0}", showCount + 1)).gameObject.SetActive(false);
            showCount++;
        }
    }

    private void SetResources() {
        // Every label starts at 0, so resource types absent from the tile still show a number.
        GetDataBind("resGroup_food_num").GetComponent<Text>().text = "0";
        GetDataBind("resGroup_oil_num").GetComponent<Text>().text = "0";
        GetDataBind("resGroup_gold_num").GetComponent<Text>().text = "0";
        GetDataBind("resGroup_titanium_num").GetComponent<Text>().text = "0";

        List<TileDetailInfo.ResourceCollectionInfo> infos = tileDetailInfo.resourceCollectionInfo;
        for (int i = 0; i < infos.Count; ++i) {
            TileDetailInfo.ResourceCollectionInfo curData = infos[i];
            // metal feeds the gold label and alloy feeds the titanium label. Unknown types are
            // skipped, and a repeated type overwrites the earlier value.
            if (curData.resourceType == "food") {
                GetDataBind("resGroup_food_num").GetComponent<Text>().text = curData.count.ToString();
            }
            else if (curData.resourceType == "oil") {
                GetDataBind("resGroup_oil_num").GetComponent<Text>().text = curData.count.ToString();
            }
            else if (curData.resourceType == "metal") {
                GetDataBind("resGroup_gold_num").GetComponent<Text>().text = curData.count.ToString();
            }
            else if (curData.resourceType == "alloy") {
                GetDataBind("resGroup_titanium_num").GetComponent<Text>().text = curData.count.ToString();
            }
        }
    }

    private void BuyAttackMonsterCount() {
        // Opens an OK-style dialog showing the price and the remaining buy count. On confirm it
        // sends message 231, writing only that code, and closes the dialog; the reply arrives
        // through the two static handlers below.
        SecondConfirmView.Create()
             .SetTipsUseStringContent(string.Empty)
             .SetInfoUseStringContent("expeditionDetail_buyAttackCountPrice", GameConfig.buyAttackMonsterPrice)
             .SetTips(ZaldeVexTools.GetStringContentFormat("expeditionDetail_buyAttackCountLeft", ANetModulesDataAtlas.userInfo.attackMonstBuyLimit))
             .SetStyle(SecondConfirmView.ConfirmStyle.Ok)
             .SetSureAction(() => {
                 ANetManager.SocketGameSend((NetStream writer) => {
                     writer.WriteInt32(231);
                 }, () => {
                 });
                 AUIManager.CloseDialog("SecondConfirmView");
             });
    }

    /// <summary>
    /// Carries the reply byte from the reader handler to the event handler, which takes no
    /// arguments.
    /// </summary>
    static byte buyAttackMonsterCountResult;

    [Net(0, 0, 231)]
    public static void BuyAttackMonsterCountInstruct(NetStream reader) {
        byte result = reader.ReadByte();
        buyAttackMonsterCountResult = result;
    }

    [Net(0, 1, 231)]
    public static void BuyAttackMonsterCountInstructEvent() {
        // A result of 0 refreshes the counts and the button on the open view; any other result
        // changes nothing here.
        if (buyAttackMonsterCountResult == 0) {
            if (instance != null) {
                instance.SetAttackMonsterCount();
            }
        }
    }

    private void UpdateArrivedTimeEveryFrame() {
        if (Instance != null) {
            // Reads through the static Instance rather than this object, so the view that last ran
            // Awake is the one refreshed.
            DateTime marchArivedTime = Global.serverTime.AddSeconds(Instance.marchTime);
            Instance.currentTime.text = RATime.DateTimeAsFormattedString(Global.serverTime);
            Instance.arriveTime.text = RATime.DateTimeAsFormattedString(marchArivedTime);
        }
    }
}
