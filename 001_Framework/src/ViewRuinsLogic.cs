/*
 * Shows a ruins dungeon: the player's troops, the ruin's map prefab, the state of the reward chest
 * and the reset options, for the world object currently selected. The view looks up the ruin's
 * type from static data and reads its progress record from ANetModulesDataAtlas.roleCopys.
 * ReadRoleCopy fills that dictionary from network pushes, and the RoleRelic, Relic, Scene and
 * TroopsData readers parse each payload in a fixed field order. On each refresh the view runs
 * StartBegin to load the record, then the binding pass to collect UI parts, then StartEnd to draw
 * them. The static instance lets RefreshView redraw whichever view is currently spawned.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;

public class ViewRuinsLogic : UIViewDataBind
{
    /// <summary>
    /// Set in OnSpawn and StartBegin and cleared in OnDeSpawn; static helpers such as RefreshView
    /// act only while it is non-null.
    /// </summary>
    public new static ViewRuinsLogic instance;
    public GameObject freePanel;

    public GameObject propsPanel;//道具
    public Text propsResetNum;//道具重置次数

    /// <summary>
    /// The four-slot arrays are parallel: index i in each one belongs to troop panel i. Bind fills
    /// them from keys ending in 1 to 4, so suffix n lands at index n - 1.
    /// </summary>
    public GameObject[] panelObjs = new GameObject[4];
    public Image[] attakRanges = new Image[4];
    public Text[] armyNames = new Text[4];
    public Text[] armyNums = new Text[4];
    public Image[] icons = new Image[4];
    public MyImage[] armyTypes = new MyImage[4];
    public Image[] bgs = new Image[4];
    public MyImage[] panelStars = new MyImage[4];
    /// <summary>
    /// stars1 to stars4 hold the three badge objects of panels 1 to 4. Key force_lv_XY maps panel
    /// X, star Y to starsX[Y - 1], and SetTroops picks the array by slot.
    /// </summary>
    public GameObject[] stars1 = new GameObject[3];
    public GameObject[] stars2 = new GameObject[3];
    public GameObject[] stars3 = new GameObject[3];
    public GameObject[] stars4 = new GameObject[3];
    public Text pass;
    public Transform mapPanel;/**遗迹地图*/
    public static string prefabName;
    private Ruins ruin;
    private WorldTroop ruinTroop;
    public string passString;
    public Relic currentRelic;
    public RoleRelic roleRelic;
    public int type;
    /// <summary>
    /// Computed in StartBegin as currentFreeResetNum &gt; 0. SetResetButton offers a free reset
    /// ahead of an item reset.
    /// </summary>
    public bool isPermitFreeReset;//是否可以免费重置
    bool isPermitPropsReset;//是否可以道具重置

    /// <summary>
    /// Only btn_box gets a listener here; any other key binds no click handler.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_box":
                button.onClick.AddListener(delegate
                {
                    // Hands the chest rewards to the prize view. The record is read again from
                    // roleCopys at click time rather than from the cached roleRelic, so a record
                    // replaced by ReadRoleCopy since StartBegin is used. isGetReward 0 sets the
                    // prize ready, 1 or 2 clears it, and any other value leaves it unchanged.
                    ViewTaskPrizeCellAdapter.rewards = roleRelic.reward;
                    int tempType = ruin.Type;
                    RoleRelic tempRoleRelic = ANetModulesDataAtlas.roleCopys[tempType];
                    if (tempRoleRelic.isGetReward == 2 || tempRoleRelic.isGetReward == 1)
                    {
                        ViewTaskPrizeLogic.isPrizeReady = false;
                    }
                    else if (tempRoleRelic.isGetReward == 0)
                    {
                        ViewTaskPrizeLogic.isPrizeReady = true;
                    }
                });
                break;
        }
    }

    //绑定返回model
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        // Routes each bound component into its slot. Keys with only a break are accepted but store
        // nothing, and unknown keys are ignored. The method yields no values and finishes in one
        // step.
        switch (dataBind.key)
        {
            case "attackRange_1":
                attakRanges[0] = dataBind.GetComponent<Image>();
                break;
            case "attackRange_2":
                this.attakRanges[1] = dataBind.GetComponent<Image>();
                break;
            case "attackRange_3":
                this.attakRanges[2] = dataBind.GetComponent<Image>();
                break;
            case "attackRange_4":
                this.attakRanges[3] = dataBind.GetComponent<Image>();
                break;
            case "attackRangeBg_1":
                break;
            case "attackRangeBg_2":
                break;
            case "attackRangeBg_3":
                break;
            case "attackRangeBg_4":
                break;
            case "btn_box":
                break;
            case "btn_level1":
                break;
            case "btn_level10":
                break;
            case "btn_level2":
                break;
            case "btn_level3":
                break;
            case "btn_level4":
                break;
            case "btn_level5":
                break;
            case "btn_level6":
                break;
            case "btn_level7":
                break;
            case "btn_level8":
                break;
            case "btn_level9":
                break;
            case "force_icon_1":
                this.icons[0] = dataBind.GetComponent<Image>();
                break;
            case "force_icon_2":
                this.icons[1] = dataBind.GetComponent<Image>();
                break;
            case "force_icon_3":
                this.icons[2] = dataBind.GetComponent<Image>();
                break;
            case "force_icon_4":
                this.icons[3] = dataBind.GetComponent<Image>();
                break;
            case "force_lv_11":
                this.stars1[0] = dataBind.gameObject;
                break;
            case "force_lv_12":
                this.stars1[1] = dataBind.gameObject;
                break;
            case "force_lv_13":
                this.stars1[2] = dataBind.gameObject;
                break;
            case "force_lv_21":
                this.stars2[0] = dataBind.gameObject;
                break;
            case "force_lv_22":
                this.stars2[1] = dataBind.gameObject;
                break;
            case "force_lv_23":
                this.stars2[2] = dataBind.gameObject;
                break;
            case "force_lv_31":
                this.stars3[0] = dataBind.gameObject;
                break;
            case "force_lv_32":
                this.stars3[1] = dataBind.gameObject;
                break;
            case "force_lv_33":
                this.stars3[2] = dataBind.gameObject;
                break;
            case "force_lv_41":
                this.stars4[0] = dataBind.gameObject;
                break;
            case "force_lv_42":
                this.stars4[1] = dataBind.gameObject;
                break;
            case "force_lv_43":
                this.stars4[2] = dataBind.gameObject;
                break;
            case "force_name_1":
                this.armyNames[0] = dataBind.GetComponent<Text>();
                break;
            case "force_name_2":
                this.armyNames[1] = dataBind.GetComponent<Text>();
                break;
            case "force_name_3":
                this.armyNames[2] = dataBind.GetComponent<Text>();
                break;
            case "force_name_4":
                this.armyNames[3] = dataBind.GetComponent<Text>();
                break;
            case "force_num_1":
                this.armyNums[0] = dataBind.GetComponent<Text>();
                break;
            case "force_num_2":
                this.armyNums[1] = dataBind.GetComponent<Text>();
                break;
            case "force_num_3":
                this.armyNums[2] = dataBind.GetComponent<Text>();
                break;
            case "force_num_4":
                this.armyNums[3] = dataBind.GetComponent<Text>();
                break;
            case "force_panel_1":
                this.panelObjs[0] = dataBind.gameObject;
                break;
            case "force_panel_2":
                this.panelObjs[1] = dataBind.gameObject;
                break;
            case "force_panel_3":
                this.panelObjs[2] = dataBind.gameObject;
                break;
            case "force_panel_4":
                this.panelObjs[3] = dataBind.gameObject;
                break;
            case "nameBg1":
                this.bgs[0] = dataBind.GetComponent<Image>();
                break;
            case "nameBg2":
                this.bgs[1] = dataBind.GetComponent<Image>();
                break;
            case "nameBg3":
                this.bgs[2] = dataBind.GetComponent<Image>();
                break;
            case "nameBg4":
                this.bgs[3] = dataBind.GetComponent<Image>();
                break;
            case "soldier_levelBg_1":
                this.panelStars[0] = dataBind.GetComponent<MyImage>();
                break;
            case "soldier_levelBg_2":
                this.panelStars[1] = dataBind.GetComponent<MyImage>();
                break;
            case "soldier_levelBg_3":
                this.panelStars[2] = dataBind.GetComponent<MyImage>();
                break;
            case "soldier_levelBg_4":
                this.panelStars[3] = dataBind.GetComponent<MyImage>();
                break;
            case "Panel_map":
                mapPanel = dataBind.transform;
                break;
            case "Panel_free":
                freePanel = dataBind.gameObject;
                break;
            case "Panel_props":
                propsPanel = dataBind.gameObject;
                break;
            case "num_prop":
                propsResetNum = dataBind.GetComponent<Text>();
                break;
            case "icon_soldiertag1":
                this.armyTypes[0] = dataBind.GetComponent<MyImage>();
                break;
            case "icon_soldiertag2":
                this.armyTypes[1] = dataBind.GetComponent<MyImage>();
                break;
            case "icon_soldiertag3":
                this.armyTypes[2] = dataBind.GetComponent<MyImage>();
                break;
            case "icon_soldiertag4":
                this.armyTypes[3] = dataBind.GetComponent<MyImage>();
                break;
        }
        yield break;
    }

    //绑定后逻辑
    public override void StartBegin()
    {
        // Requires the selected world object to be a WorldDungeon. Its fixedID picks the Ruins
        // entry, and that entry's Type selects the progress record.
        instance = this;
        // Clears the panel slots. In RefreshView the binding pass runs between StartBegin and
        // StartEnd and refills them before SetTroops reads them.
        panelObjs = new GameObject[4];
        WorldDungeon worldDungeon = (WorldDungeon)ANetModulesDataAtlas.currentWorldObject;
        ruin = ADataAtlasManager.GetDataWithTypeById<Ruins>(worldDungeon.fixedID);
        type = ruin.Type;
        // The Dictionary indexer throws KeyNotFoundException when no record of this type has
        // arrived, or after ClearRuins. The relicArmys lookup below throws the same way when the
        // tile's position has no entry.
        roleRelic = ANetModulesDataAtlas.roleCopys[type];
        isPermitFreeReset = roleRelic.currentFreeResetNum > 0;//是否允许免费
        isPermitPropsReset = roleRelic.currentItemResetNum > 0;
        // Relics are keyed by the single integer position that MapTool derives from the tile's
        // coordinates.
        currentRelic = roleRelic.relicArmys[MapTool.Coordinate2Position(ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos)];
        ruinTroop = ANetModulesDataAtlas.currentWorldObject.GetRuinsTroop();
    }

    //绑定后逻辑
    public override void StartEnd()
    {
        // Order matters: the troops come from the ruinTroop loaded in StartBegin, and the chest
        // and reset buttons read the roleRelic loaded there.
        passString = GetDataBind("level_member").stringID;
        pass = GetDataBind("level_member").GetComponent<Text>();//关卡
        SetTroops(ruinTroop);

        // Only the first child is removed, and Unity's Destroy takes effect at the end of the
        // frame. The old map therefore stays a child while the new one is added in the same frame.
        if (mapPanel.childCount > 0)
        {
            Destroy(mapPanel.GetChild(0).gameObject);
        }
        var go = Instantiate(AResource.Load<GameObject>("default/Game/Prefabs/UIView/" + ruin.Prefab));
        go.transform.SetParent(mapPanel);
        // SetParent keeps world position and scale by default, so scale and local position are
        // reset to sit the map at the panel's origin.
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        RefreshRewardState();
        SetResetButton();
    }

    /// <summary>
    /// Starts from a closed chest with no particles. isGetReward 0 adds the particles and 1 shows
    /// the open chest. Any other value, such as 2, keeps the plain closed chest.
    /// </summary>
    public void RefreshRewardState()
    {
        GetDataBind("lizi").gameObject.SetActive(false);
        GetDataBind("box_close").gameObject.SetActive(true);
        GetDataBind("box_open").gameObject.SetActive(false);
        if (roleRelic.isGetReward == 0)
        {
            GetDataBind("lizi").gameObject.SetActive(true);
        }
        else if (roleRelic.isGetReward == 1)
        {
            GetDataBind("box_close").gameObject.SetActive(false);
            GetDataBind("box_open").gameObject.SetActive(true);
        }
    }
    public void SetResetButton()
    {
        Button reset = GetDataBind("btn_Reset").GetComponent<Button>();
        // The reset button appears only when the first scene has state 1. Per the field comments,
        // 1 means not yet attacked and -1 means fought. An empty scene list hides it.
        if (roleRelic.scenes.Count > 0 && roleRelic.scenes[0].state == 1)//state -1表示攻打过，1表示没有攻打过，返还次数判断依据
        {
            reset.gameObject.SetActive(true);
            // Free resets win: with both counts above zero, only the free panel shows.
            if (isPermitFreeReset)
            {
                propsPanel.SetActive(false);
                freePanel.SetActive(true);
            }
            else if (!isPermitFreeReset && isPermitPropsReset)
            {
                freePanel.SetActive(false);
                propsPanel.SetActive(true);
                GameItem item;
                // Shows how many "copy_resetting" items the user holds. When none is found it
                // shows a red 0 instead of hiding the panel.
                bool isTryGetItem = ANetModulesDataAtlas.userInfo.TryGetItemWithItemId("copy_resetting", out item);
                if (!isTryGetItem)
                {
                    propsResetNum.color = Color.red;
                    propsResetNum.text = "0";
                }
                else
                {
                    propsResetNum.color = Color.white;
                    propsResetNum.text = item.count.ToString();
                }
            }
            else
            {
                // With no free or item resets left, the button is hidden even though the scene
                // allows a reset.
                reset.gameObject.SetActive(false);
            }
        }
        else
        {
            reset.gameObject.SetActive(false);
        }
    }

    //设置军队数据
    public void SetTroops(WorldTroop ruinTroop)
    {
        // troopList is expected to hold at most four entries, one per panel slot.
        List<Troop> troopList = ruinTroop.playerArmy.troopList;
        int i = 0;
        for (; i < 4; i++)
        {
            // Hides all four panels first so that slots beyond troopList.Count stay hidden. For
            // example, two troops leave panels 2 and 3 hidden.
            panelObjs[i].SetActive(false);
        }
        for (i = 0; i < troopList.Count; i++)
        {
            panelObjs[i].SetActive(true);
            // Slots are filled in reverse. With troops [A, B, C], slot 0 gets C, slot 1 gets B,
            // slot 2 gets A, and slot 3 stays hidden.
            Army m = ADataAtlasManager.GetDataWithTypeById<Army>(troopList[troopList.Count - i - 1].armyFixedId);
            icons[i].sprite = ZaldeVexTools.GetSpriteWithIconListId(m.id);
            ZaldeVexTools.SetImageSprite(armyTypes[i], ZaldeVexConst.typeIconName[m.armyType]);
            bgs[i].sprite = ZaldeVexTools.GetSpriteWithIconListId(m.id);
            armyNames[i].text = ZaldeVexTools.GetStringContentFormat(m.armyName);
            attakRanges[i].sprite = ZaldeVexTools.GetSpriteWithIconListId("attackRange_" + m.id);
            armyNums[i].text = (troopList[troopList.Count - i - 1].count).ToString();
            GameObject[] temp;
            // Chooses the star objects that belong to this slot so SetSoldierBadge lights the
            // right panel's badges.
            switch (i)
            {
                case 0:
                    temp = stars1;
                    break;
                case 1:
                    temp = stars2;
                    break;
                case 2:
                    temp = stars3;
                    break;
                case 3:
                    temp = stars4;
                    break;
                default:
                    temp = new GameObject[0];
                    break;
            }
            ZaldeVexTools.SetSoldierBadge(m, panelStars[i], temp);
        }
    }

    /// <summary>
    /// Tests one display state for the currently selected tile. 0 means neither searching nor
    /// fought, 1 means an expedition targets the tile, and 2 means the tile has a relic entry in
    /// its type's record. Any other code returns false.
    /// </summary>
    public static bool TryGetRuinsTroopsState(int state)//0：不显示，1显示战斗中，2显示战斗过可以领取
    {
        bool isSeachTroops=false; //是否正在侦查里面去找到了
        bool isBattleTroops=false;

        // Any one of the player's expedition troops whose target is this tile's position marks the
        // tile as being searched.
        foreach (WorldExpeditionTroop nte in WorldExpeditionTroop.myExpeditionTroopList)
        {
            int position = MapTool.Coordinate2Position(ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos);
            if (nte.targetPosition == position)
            {
                isSeachTroops = true;
            }
        }

        WorldDungeon wo = (WorldDungeon)ANetModulesDataAtlas.currentWorldObject;
        //后去当前点击的遗迹类型
        string id = (wo).fixedID;
        Ruins Ruins = ADataAtlasManager.GetDataWithTypeById<Ruins>(wo.fixedID);

        int currentType = Ruins.Type;//每个遗迹类型独立的，类型相同的用同一个副本数据，所有根据类型来判断


        RoleRelic roleRelic;
        // An empty roleCopys, or one without this ruin type, leaves isBattleTroops false.
        // TryGetValue avoids the exception that StartBegin's indexer would throw.
        if (ANetModulesDataAtlas.roleCopys.Count == 0)
        {
            isBattleTroops = false;
        }
        else//可能已经打过
        {
            if (ANetModulesDataAtlas.roleCopys.TryGetValue(currentType, out roleRelic))
            {
                int position = MapTool.Coordinate2Position(ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos);
                if (roleRelic.relicArmys.ContainsKey(position))
                {
                    isBattleTroops = true;
                }
            }
        }

        switch (state)
        {
            case 0:
                return (!isSeachTroops && !isBattleTroops);
            case 1:
                return isSeachTroops;
            case 2:
                return isBattleTroops;
        }

        return false;
    }

    /// <summary>
    /// Redraws the spawned view in the same three steps as a fresh open, so new data in roleCopys
    /// replaces the cached roleRelic. Does nothing when no view is spawned.
    /// </summary>
    public static void RefreshView()
    {
        if (instance != null)
        {
            instance.StartBegin();
            instance.RefreshDataBind();
            instance.StartEnd();
        }
    }

    public static void CloseModule()
    {
        if (ANetModulesDataAtlas.currentWorldObject != null)
        {
            WorldTroop troop = ANetModulesDataAtlas.currentWorldObject.GetRuinsTroop();
        }
    }

    /// <summary>
    /// Set true only by RoleRelic.ReadFromNet, and only when the scene being challenged comes back
    /// with a battle report. Nothing shown here resets it.
    /// </summary>
    public static bool isDataGot = false;//判断是否获取到了全新数据

    //副本数据推送：一个遗迹类型的副本
    [NetAttribute(1, 0, 10240)]
    public static void ReadRoleCopy(NetStream reader)
    {
        // Parses one ruin type's record and stores it under its type, replacing any earlier record
        // of that type. A spawned view keeps its old roleRelic reference until RefreshView runs.
        RoleRelic roleRelic = new RoleRelic();
        roleRelic.ReadFromNet(reader);
        ANetModulesDataAtlas.roleCopys[roleRelic.type] = roleRelic;
    }

    public static void ClearRuins()
    {
        // Swaps in a new empty dictionary, so later StartBegin calls throw until a record arrives,
        // while TryGetRuinsTroopsState reports no battle.
        ANetModulesDataAtlas.roleCopys = new Dictionary<int, RoleRelic>();
    }

    //生成的时候的逻辑
    public override void OnSpawn()
    {
        // Set before the base spawn so that code run during binding can already reach the view
        // through instance.
        instance = this;
        base.OnSpawn();//绑定组件
    }
    //销毁的时候的逻辑
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after the base despawn, which makes RefreshView a no-op until the next spawn.
        instance = null;
    }
}





/// <summary>
/// 每个玩家内存总体的RelicDungeon
/// </summary>
public class RoleRelic
{
    /// <summary>
    /// Key under which ReadRoleCopy stores this record in roleCopys; it matches Ruins.Type.
    /// </summary>
    public int type;
    /// <summary>
    /// Relic per map position, keyed by the integer position from MapTool.Coordinate2Position.
    /// </summary>
    public Dictionary<int, Relic> relicArmys = new Dictionary<int, Relic>();
    public byte isGetReward = 0;//是否获取全体奖励 0未获取 1可领取 2已领取
    //之前打过的有写入reportid，场景1是没打过，场景2之类的表示打了，再次刷新从3开始
    public List<Scene> scenes = new List<Scene>();
    public List<string> reward;
    public int currentFreeResetNum = 0;//当前剩余免费次数
    public int currentItemResetNum = 0;//道具重置
    public string monsterHead;

    /// <summary>
    /// Wire order: relic count with key and relic pairs, reward byte, type, scene count with
    /// scenes, reward JSON, free resets, item resets, monster head. Each reader must consume
    /// exactly its own fields or every later field is misread.
    /// </summary>
    public void ReadFromNet(NetStream reader)
    {
        relicArmys.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; ++i)
        {
            int key = reader.ReadInt32();
            Relic relic = new Relic();
            relic.ReadFromNet(reader);
            // Add throws ArgumentException if the payload repeats a position key.
            relicArmys.Add(key, relic);
        }
        isGetReward = reader.ReadByte();
        type = reader.ReadInt32();
        scenes.Clear();
        int count1 = reader.ReadInt32();
        for (int i = 0; i < count1; ++i)
        {
            Scene scene = new Scene();
            scene.ReadFromNet(reader);
            // Checks only the scene that ViewRuinsCarbonView.index points to, counted from 1. For
            // example, index 3 checks scene i = 2, and a non-empty report there after a challenge,
            // while the HUD exists, sets isDataGot.
            if (ViewRuinsCarbonView.index - 1 == i)
            {
                if (scene.battleReport != "" && ViewRuinsMapLogic.isAfterChallenge)
                {
                    if (ViewHUDLogic.Instance != null)
                    {
                        ViewRuinsLogic.isDataGot = true;
                    }
                }
            }
            scenes.Add(scene);
        }

        string rewardJson = reader.ReadString16();
        // The reward list arrives as a JSON array of strings inside a length-prefixed string and
        // is parsed with LitJson.
        reward = JsonMapper.ToObject<List<string>>(rewardJson);
        currentFreeResetNum = reader.ReadInt32();
        currentItemResetNum = reader.ReadInt32();
        monsterHead = reader.ReadString16();
    }
}

/// <summary>
/// 基于位置对应的遗迹数据，updata1返回回来
/// </summary>
public class Relic
{
    public string id;
    public int position;
    public int armyState = 0;//军队当前状态 1,弱化 2,强化
    public long troopId;

    public void ReadFromNet(NetStream reader)
    {
        // Reads an id string, the position, the army state and the troop id as a 64-bit value, in
        // that order.
        id = reader.ReadString16();
        position = reader.ReadInt32();
        armyState = reader.ReadInt32();
        troopId = reader.ReadInt64();
    }
}

public class ArmyEntity
{
    public int id = -1;
    public string key;
    public int sane;
    public int injurie;
    public int died;
    public string pos;
    public Army temp;

    /// <summary>
    /// Reads only key, sane and pos, in that order. id stays -1, injurie and died stay 0, and temp
    /// stays null.
    /// </summary>
    public void ReadFromNet(NetStream reader)
    {
        key = reader.ReadString16();
        sane = reader.ReadInt32();
        pos = reader.ReadString16();
    }
}

public class Scene
{
    public string sceneId;//0,1234形式
    public int state;//-1战斗后1打之前
    public TroopsData monsterArmys = new TroopsData();
    public Dictionary<byte, Dictionary<string, int>> packages = new Dictionary<byte, Dictionary<string, int>>();
    public float dieProbability;
    public string battleReport;

    public void ReadFromNet(NetStream reader)
    {
        // Fields are read in declaration order. packages arrives as a count of byte-keyed groups,
        // each holding its own count of string-to-int pairs.
        sceneId = reader.ReadString16();
        state = reader.ReadInt32();
        monsterArmys.ReadFromNet(reader);
        packages.Clear();
        int len1 = reader.ReadInt32();
        for (int i = 0; i < len1; ++i)
        {
            byte k = reader.ReadByte();
            Dictionary<string, int> n = new Dictionary<string, int>();
            int len2 = reader.ReadInt32();
            for (int j = 0; j < len2; ++j)
            {
                string key = reader.ReadString16();
                int init = reader.ReadInt32();
                // Add throws if a group repeats a key, just as packages.Add does for a repeated
                // group byte.
                n.Add(key, init);
            }
            packages.Add(k, n);
        }
        battleReport = reader.ReadString16();
    }
}
public class TroopsData
{
    /// <summary>
    /// Only armys is filled from the network. The other fields keep their initial values unless set
    /// elsewhere.
    /// </summary>
    public MapRoleInfo info = new MapRoleInfo();
    public bool leader = true;
    public List<ArmyEntity> armys = new List<ArmyEntity>();
    public Dictionary<byte, Dictionary<string, int>> packages = new Dictionary<byte, Dictionary<string, int>>();
    public List<FightReport> reports = new List<FightReport>();
    public int comePosition;//v7.0
    public bool isLite = false;

    public void ReadFromNet(NetStream reader)
    {
        // Appends to armys without clearing it, so each call adds to any entries already present.
        // Scene uses a fresh TroopsData each time it reads.
        int count = reader.ReadInt32();
        for (int i = 0; i < count; ++i)
        {
            ArmyEntity item = new ArmyEntity();
            item.ReadFromNet(reader);
            armys.Add(item);
        }
    }
}

/// <summary>
/// 敌方玩家信息
/// </summary>
public class MapRoleInfo
{
    
    public long uid;
    public long unionId;

    public int cityId;
    public int position;//位置
    /// <summary>
    /// Starts at level 1 with a placeholder name and an empty icon, which stand until these fields
    /// are assigned.
    /// </summary>
    public int level = 1;//联盟等级
    public string name = "未知目标";
    public RoleIcon icon = new RoleIcon();
}
public class RoleIcon
{
    /// <summary>
    /// Icon type and id default to 0 and the name to an empty string.
    /// </summary>
    public byte iconType = 0;
    public byte iconId = 0;
    public string iconName = "";
}
