/// <summary>
/// 2017年12月22号世界地图队伍选择界面
/// </summary>
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Framework;
using UnityEngine.UI;

/// <summary>
/// Drives the world-map troop formation screen, where up to four rows (top, mid, bottom, sky) each
/// hold one soldier type for a saved formation slot chosen by three toggles. Awake caches the row
/// widgets, then BindModule wires the row buttons and Bind fills the coordinate, capacity and
/// weight texts. StartBegin resets the per-open state, and StartEnd loads the saved formation for
/// toggleIndex, with each count capped by the city's defending troops. Row clears and count changes
/// keep currentMarchCount and remainder in step, and SendFormationInfo reads the row input fields,
/// stores the formation locally and sends it over the game socket.
/// </summary>
public class ViewForceFormationLogic : UIViewDataBind
{
    /// <summary>
    /// Set on Awake and OnSpawn and cleared on OnDeSpawn, so Instance is null while the view sits
    /// despawned in the pool.
    /// </summary>
    static ViewForceFormationLogic instance;
    public static ViewForceFormationLogic Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Row number from 1 to 4 (1 top, 2 mid, 3 bottom, 4 sky), written by the icon and add buttons
    /// before another view picks a soldier; it is one higher than the matching soldierRowUIList
    /// index.
    /// </summary>
    public static int requiredRow;

    /// <summary>
    /// Holds the cached widgets of one troop row plus the last accepted count, space and weight,
    /// which ReleaseRow and the weight text read back.
    /// </summary>
    [System.Serializable] public class SoldierRowUI
    {
        public Transform transfrom;
        public GameObject panelNumber;
        public GameObject panelSelect;
        public GameObject panelAdd;
        public GameObject panelIcon;
        public Slider slider;
        public InputField inputField;
        public MyImage icon;
        public Text soldierName;
        public Button iconButton;
        public MyImage iconBG;
        public MyImage attackRange;
        public GameObject levelBG;
        public GameObject level3;
        public GameObject level2;
        public GameObject level1;
        public MyImage armyType;

        /// <summary>
        /// The soldier shown in this row; icon buttons hand it to
        /// ViewSelectSoldiersLogic.previousSoldier.
        /// </summary>
        public ExpeditionSoldier expeditionSoldier;
        /// <summary>
        /// soldierPrevCount times soldierPrevSpace is the capacity this row holds, e.g. 10 soldiers
        /// of space 2 use 20, which ReleaseRow returns.
        /// </summary>
        public int soldierPrevCount;
        public int soldierPrevSpace;
        public float soldierPrevWeight;

        public SoldierRowUI(Transform initTransfrom)
        {
            transfrom = initTransfrom;
        }
    }
    /// <summary>
    /// Holds the screen-level widgets captured during binding so other methods can grey or update
    /// them later.
    /// </summary>
    public class UINode
    {
        public Button expeditionButton;
        public Button clearButton;
        public Text arrivedTime;
        public Text FuZhong;
        public Text TiLi;

        public GameObject formationPanel;
        public Toggle formation1, formation2, formation3;
        public Button shortcutButton;
    }

    /// <summary>
    /// Current formation keyed by id; each entry's soldierRow (1 to 4) ties it to a row of
    /// soldierRowUIList.
    /// </summary>
    public Dictionary<string, ExpeditionSoldier> expeditionSoldiersDic = new Dictionary<string, ExpeditionSoldier>();
    /// <summary>
    /// Loaded from the user's basic march limit in StartBegin and shown as the right side of the
    /// "current/max" capacity text.
    /// </summary>
    public int marchCountMax = 0;
    public int currentMarchCount = 0;
    /// <summary>
    /// Capacity still free for adding soldiers; slider changes draw it down and ReleaseRow gives it
    /// back.
    /// </summary>
    public int remainder = 0;
    public int needClearRow = -1;

    public List<SoldierRowUI> soldierRowUIList;
    public UINode uiNode;
    public Text FuZhong;
    public int toggleIndex = 1;       //随机出兵ToggleIndex

    #region life cycle

    /// <summary>
    /// InitializeInnerUI must run before any binding, because BindModule writes into uiNode and the
    /// handlers index soldierRowUIList, and both stay null until it runs.
    /// </summary>
    public override void Awake()
    {
        instance = this;
        toggleIndex = 1;
        InitializeInnerUI();
        base.Awake();
    }
    /// <summary>
    /// Resets per-open state; the dictionary is replaced again in StartEnd, so this clear only
    /// matters until then.
    /// </summary>
    public override void StartBegin()
    {
        expeditionSoldiersDic.Clear();
        marchCountMax = ANetModulesDataAtlas.userInfo.maxMarchCountBasic;
        currentMarchCount = 0;
        needClearRow = -1;
    }

    #endregion


    #region get UI node
    /// <summary>
    /// reference初始化"保留panel里Siblers物体的引用"
    /// </summary>
    private void InitializeInnerUI()
    {
        // Finds the widgets of the four rows once and keeps them, so the handlers never search the
        // hierarchy again.
        soldierRowUIList = new List<SoldierRowUI>();

        // Insertion order fixes the index mapping: index 0 top, 1 mid, 2 bottom, 3 sky, matching
        // row numbers 1 to 4.
        soldierRowUIList.Add(new SoldierRowUI(ZaldeVexTools.FindDeepChild(transform, "troops_top")));        //部队位置组件
        soldierRowUIList.Add(new SoldierRowUI(ZaldeVexTools.FindDeepChild(transform, "troops_mid")));
        soldierRowUIList.Add(new SoldierRowUI(ZaldeVexTools.FindDeepChild(transform, "troops_bottom")));
        soldierRowUIList.Add(new SoldierRowUI(ZaldeVexTools.FindDeepChild(transform, "troops_sky")));

        for (int i = 0; i < soldierRowUIList.Count; i++)        //四个类型
        {
            // Starts every row empty: only the add panel is visible, and the number, select and
            // icon panels stay hidden until a soldier fills the row.
            soldierRowUIList[i].panelNumber = soldierRowUIList[i].transfrom.FindChild("Panel_number").gameObject;
            soldierRowUIList[i].panelNumber.SetActive(false);
            soldierRowUIList[i].panelSelect = soldierRowUIList[i].transfrom.FindChild("Panel_select").gameObject;
            soldierRowUIList[i].panelSelect.SetActive(false);
            soldierRowUIList[i].panelAdd = soldierRowUIList[i].transfrom.FindChild("soldier_add").gameObject;
            soldierRowUIList[i].panelAdd.SetActive(true);
            soldierRowUIList[i].panelIcon = soldierRowUIList[i].transfrom.FindChild("Panel_icon").gameObject;//士兵部队icon
            soldierRowUIList[i].panelIcon.SetActive(false);

            soldierRowUIList[i].slider = soldierRowUIList[i].panelSelect.transform.FindChild("Slider").GetComponent<Slider>();   //Slider组件
            soldierRowUIList[i].inputField = soldierRowUIList[i].panelSelect.transform.FindChild("InputField").GetComponent<InputField>(); //InputFile组件

            soldierRowUIList[i].icon = soldierRowUIList[i].panelIcon.transform.FindChild("icon").GetComponent<MyImage>();
            soldierRowUIList[i].soldierName = soldierRowUIList[i].icon.transform.FindChild("Text").GetComponent<Text>();
            soldierRowUIList[i].iconButton = soldierRowUIList[i].panelIcon.transform.FindChild("iconbtn").GetComponent<Button>();
            soldierRowUIList[i].iconBG = ZaldeVexTools.FindDeepChild(soldierRowUIList[i].panelIcon.transform, "textbg").GetComponent<MyImage>();
            soldierRowUIList[i].attackRange = ZaldeVexTools.FindDeepChild(soldierRowUIList[i].panelIcon.transform, "attackRange").GetComponent<MyImage>();
            soldierRowUIList[i].levelBG = ZaldeVexTools.FindDeepChild(soldierRowUIList[i].panelIcon.transform, "lvbg").gameObject;
            soldierRowUIList[i].level3 = ZaldeVexTools.FindDeepChild(soldierRowUIList[i].panelIcon.transform, "level3").gameObject;
            soldierRowUIList[i].level2 = ZaldeVexTools.FindDeepChild(soldierRowUIList[i].panelIcon.transform, "level2").gameObject;
            soldierRowUIList[i].level1 = ZaldeVexTools.FindDeepChild(soldierRowUIList[i].panelIcon.transform, "level1").gameObject;
        }

        // The tag objects carry a different name in each row, so they are looked up one by one
        // outside the loop.
        soldierRowUIList[0].armyType = ZaldeVexTools.FindDeepChild(soldierRowUIList[0].panelIcon.transform, "icon_soldiertag (4)").GetComponent<MyImage>();
        soldierRowUIList[1].armyType = ZaldeVexTools.FindDeepChild(soldierRowUIList[1].panelIcon.transform, "icon_soldiertag (3)").GetComponent<MyImage>();
        soldierRowUIList[2].armyType = ZaldeVexTools.FindDeepChild(soldierRowUIList[2].panelIcon.transform, "icon_soldiertag (2)").GetComponent<MyImage>();
        soldierRowUIList[3].armyType = ZaldeVexTools.FindDeepChild(soldierRowUIList[3].panelIcon.transform, "icon_soldiertag (1)").GetComponent<MyImage>();

        // Created empty here; its button and text fields are filled later as BindModule and Bind
        // meet the matching keys.
        uiNode = new UINode();
    }

    /// <summary>
    /// 数据绑定
    /// </summary>
    /// <param name="dataBind"></param>
    /// <param name="button"></param>
    public override void BindModule(DataBind dataBind, Button button)
    {
        // Each key adds one click listener; the listeners read soldierRowUIList when clicked, not
        // when bound, so they see the row's current soldier.
        switch (dataBind.key)
        {
            case "btn_icon_top":                //上面的士兵图标
                button.onClick.AddListener(() =>                        //部队按键监听
                {
                    // Icon buttons pass the row's current soldier as the one to replace, while add
                    // buttons pass null.
                    requiredRow = 1;
                    ViewSelectSoldiersLogic.previousSoldier = soldierRowUIList[0].expeditionSoldier;
                });
                break;
            case "btn_addSoldier_top":          //添加士兵
                button.onClick.AddListener(() =>
                {
                    requiredRow = 1;
                    ViewSelectSoldiersLogic.previousSoldier = null;
                });
                break;
            case "btn_icon_mid":                //中间的士兵图标
                button.onClick.AddListener(() =>
                {
                    requiredRow = 2;
                    ViewSelectSoldiersLogic.previousSoldier = soldierRowUIList[1].expeditionSoldier;
                });
                break;
            case "btn_addSoldier_mid":
                button.onClick.AddListener(() =>
                {
                    requiredRow = 2;
                    ViewSelectSoldiersLogic.previousSoldier = null;
                });
                break;
            case "btn_icon_bottom":             //下部士兵图标
                button.onClick.AddListener(() =>
                {
                    requiredRow = 3;
                    ViewSelectSoldiersLogic.previousSoldier = soldierRowUIList[2].expeditionSoldier;
                });
                break;
            case "btn_addSoldier_bottom":
                button.onClick.AddListener(() =>
                {
                    requiredRow = 3;
                    ViewSelectSoldiersLogic.previousSoldier = null;
                });
                break;
            case "btn_icon_fly":                //飞行士兵图标
                button.onClick.AddListener(() =>
                {
                    requiredRow = 4;
                    ViewSelectSoldiersLogic.previousSoldier = soldierRowUIList[3].expeditionSoldier;
                });
                break;
            case "btn_addSoldier_sky":
                button.onClick.AddListener(() =>
                {
                    requiredRow = 4;
                    ViewSelectSoldiersLogic.previousSoldier = null;
                });
                break;
            case "btn_delete_top":              //清除士兵
                button.onClick.AddListener(() =>
                {
                    // Empties the top row's display, drops its formation entry and returns its
                    // capacity; the other three delete cases do the same for rows 2 to 4.
                    SoldierRowUI row = instance.soldierRowUIList[0];
                    row.panelNumber.SetActive(false);
                    row.panelSelect.SetActive(false);
                    row.panelAdd.SetActive(true);
                    row.panelIcon.SetActive(false);
                    // Only the first entry with this row number is removed, and the break right
                    // after Remove ends the loop before the Keys enumerator advances again, which
                    // would otherwise throw because the dictionary changed.
                    foreach (string key in expeditionSoldiersDic.Keys)
                    {
                        if (expeditionSoldiersDic[key].soldierRow == 1)
                        {
                            expeditionSoldiersDic.Remove(key);
                            break;
                        }
                    }
                    // Gives back soldierPrevCount × soldierPrevSpace to remainder and refreshes
                    // the capacity and weight texts.
                    instance.ReleaseRow(row);
                });
                break;
            case "btn_delete_mid":
                button.onClick.AddListener(() =>
                {
                    SoldierRowUI row = instance.soldierRowUIList[1];
                    row.panelNumber.SetActive(false);
                    row.panelSelect.SetActive(false);
                    row.panelAdd.SetActive(true);
                    row.panelIcon.SetActive(false);
                    foreach (string key in expeditionSoldiersDic.Keys)
                    {
                        if (expeditionSoldiersDic[key].soldierRow == 2)
                        {
                            expeditionSoldiersDic.Remove(key);
                            break;
                        }
                    }
                    instance.ReleaseRow(row);
                });
                break;
            case "btn_delete_bottom":
                button.onClick.AddListener(() =>
                {
                    SoldierRowUI row = instance.soldierRowUIList[2];
                    row.panelNumber.SetActive(false);
                    row.panelSelect.SetActive(false);
                    row.panelAdd.SetActive(true);
                    row.panelIcon.SetActive(false);
                    foreach (string key in expeditionSoldiersDic.Keys)
                    {
                        if (expeditionSoldiersDic[key].soldierRow == 3)
                        {
                            expeditionSoldiersDic.Remove(key);
                            break;
                        }
                    }
                    instance.ReleaseRow(row);
                });
                break;
            case "btn_delete_fly":
                button.onClick.AddListener(() =>
                {
                    SoldierRowUI row = instance.soldierRowUIList[3];
                    row.panelNumber.SetActive(false);
                    row.panelSelect.SetActive(false);
                    row.panelAdd.SetActive(true);
                    row.panelIcon.SetActive(false);
                    foreach (string key in expeditionSoldiersDic.Keys)
                    {
                        if (expeditionSoldiersDic[key].soldierRow == 4)
                        {
                            expeditionSoldiersDic.Remove(key);
                            break;
                        }
                    }
                    instance.ReleaseRow(row);
                });
                break;
            case "btn_add_Army_cap":    //增加部队上限按键监听
                button.onClick.AddListener(() =>
                {
                    // Stores a shared property type value (3 here, 4 for the consume button),
                    // which is read elsewhere.
                    ANetModulesDataAtlas.propType = 3;
                });
                break;
            case "btn_add_consume":    //增加部队消耗上限按键监听
                button.onClick.AddListener(() =>
                {
                    ANetModulesDataAtlas.propType = 4;
                });
                break;
            case "btn_hold":                //参战按键监听 
                // Only captures the button; StartEnd and ClearAllRows grey it through this
                // reference.
                uiNode.expeditionButton = button;
                break;
            
        }
    }


    // 数据更新
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        // Runs for each bound key; RefreshDataBind with a key, as OnExpeditionTroopChange does,
        // re-runs the matching case so the texts follow the current fields.
        switch (dataBind.key)
        {
            case "btn_clear":               //清除部队按键监听
                uiNode.clearButton = dataBind.GetComponent<Button>();
                // AddListener runs each time this case runs, so a second refresh of "btn_clear"
                // would attach ClearAllRows a second time.
                uiNode.clearButton.onClick.AddListener(ClearAllRows);
                break;
            case "num_coordinate":          //玩家坐标
                Vector2 ul = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
                // Tile coordinates are cast to int, truncating e.g. (12.7, 4.2) to "12,4".
                dataBind.Text.text = string.Format("{0},{1}", (int)ul.x, (int)ul.y);
                break;
            case "num_Army_cap":            //队伍容量上限
                // Shows used against maximum capacity, e.g. "35/100".
                dataBind.Text.text = string.Format("{0}/{1}", currentMarchCount, marchCountMax);
                break;
            case "num_Weight":              //队伍负重
                uiNode.FuZhong = dataBind.GetComponent<Text>();
                // Sums count × unit weight over all four rows, e.g. 10 × 2.5 + 4 × 5 = 45, shown
                // as "45".
                float weight = 0f;
                for (int i = 0 ; i < soldierRowUIList.Count; i++ )
                {
                    weight += soldierRowUIList[i].soldierPrevCount * soldierRowUIList[i].soldierPrevWeight;
                }
                uiNode.FuZhong.text = weight.ToString();
                break;

            case "toggle_1":            //随机出兵1按键监听
                Toggle toggle1 = dataBind.GetComponent<Toggle>();
                // Each toggle maps to formation slot 1, 2 or 3, which becomes toggleIndex when it
                // turns on.
                SetToggle(toggle1, 1);
                break;
            case "toggle_2":            //随机出兵2按键监听
                Toggle toggle2 = dataBind.GetComponent<Toggle>();
                SetToggle(toggle2, 2);
                break;
            case "toggle_3":            //随机出兵3按键监听
                Toggle toggle3 = dataBind.GetComponent<Toggle>();
                SetToggle(toggle3, 3);
                break;
        }

        // The enumerator yields nothing; all its work is done synchronously before the first
        // MoveNext returns.
        yield break;
    }


    /// <summary>

    /// 数据刷新 符合规则的进数组，不符合的走人。
    /// </summary>
    public override void StartEnd()
    {
        // The send button starts grey each time the screen fills.
        ZaldeVexTools.MakeButtonGrey(uiNode.expeditionButton);
        // Slot without a saved formation yields an empty dictionary, leaving all rows empty.
        if (ANetModulesDataAtlas.formationInfo.formationInfoMapper.ContainsKey(toggleIndex))
            expeditionSoldiersDic = ConfirmFormation(ANetModulesDataAtlas.formationInfo.formationInfoMapper[toggleIndex]);
        else
            expeditionSoldiersDic = new Dictionary<string, ExpeditionSoldier>();
        // Resets currentMarchCount and then passes each loaded soldier to OnSelectSoldier.
        FillSoldiers(FillMode.Flexible);
    }


    private Dictionary<string, ExpeditionSoldier> ConfirmFormation(Dictionary<string, ExpeditionSoldier> dictionary)
    {
        // Copies each saved soldier and caps its count by the city's defending troops; every saved
        // soldier is kept, even when its count drops to 0.
        Dictionary<string, ExpeditionSoldier> resultDic = new Dictionary<string, ExpeditionSoldier>();
        CityInfo cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        foreach (ExpeditionSoldier expeditionSoldier in dictionary.Values)
        {
            // Copying leaves the stored formation's entries untouched while counts are capped
            // here.
            ExpeditionSoldier soldier = new ExpeditionSoldier(expeditionSoldier); ;
            if (cityInfo.roloArmyDic.ContainsKey(soldier.soldierFixedId))
            {
                Dictionary<ZaldeVexConst.ArmyState, RoleArmy> roloArmy = cityInfo.roloArmyDic[soldier.soldierFixedId];
                RoleArmy defendArmy;
                if (roloArmy.TryGetValue(ZaldeVexConst.ArmyState.defend, out defendArmy))
                {
                    // A defend entry with no troops keeps the soldier at count 0 and leaves
                    // soldierMaxCount as saved.
                    if (defendArmy.count <= 0)
                    {
                        soldier.soldierCount = 0;
                        resultDic.Add(soldier.soldierFixedId, soldier);
                    }
                    else
                    {
                        // Saved 120 with 80 defending gives count 80 and max 80; saved 50 with 80
                        // defending gives count 50 and max 80.
                        soldier.soldierCount = Mathf.Min(soldier.soldierCount, defendArmy.count);
                        soldier.soldierMaxCount = defendArmy.count;
                        resultDic.Add(soldier.soldierFixedId, soldier);
                    }
                }
                else
                {
                    // The city knows this soldier type but none are defending, so both count and
                    // max become 0.
                    soldier.soldierMaxCount = soldier.soldierCount = 0;
                    resultDic.Add(soldier.soldierFixedId, soldier);
                }
            }
            else
            {
                // Type absent from the city: only the count is zeroed and the saved max is kept.
                soldier.soldierCount = 0;
                resultDic.Add(soldier.soldierFixedId, soldier);
            }
        }
        return resultDic;
    }

    /// <summary>
    /// 设置toggle的监听方法
    /// </summary>
    /// <param name="toggle"></param>
    /// <param name="index"></param>
    private void SetToggle(Toggle toggle, int index)
    {
        // preIsOn is captured per toggle, so only an off-to-on change triggers a reload; when
        // switching slot 1 to 2, toggle 1's "off" event is ignored and toggle 2's "on" sets
        // toggleIndex 2.
        bool preIsOn = toggle.isOn;
        // Removing old listeners first keeps repeated Bind calls from stacking duplicate handlers
        // on the same toggle.
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener((flag) =>
        {
            if (!preIsOn && flag)
            {
                toggleIndex = index;
                RefreashDialog();
            }
            preIsOn = flag;
        });
    }
    /// <summary>
    /// 切换编队时，刷新面板
    /// </summary>
    public void RefreashDialog()
    {
        // Order matters: rows and the formation are cleared first, StartBegin resets the counters,
        // the binds are refreshed, and only then does StartEnd load the formation for the new
        // toggleIndex.
        ClearAllRows();
        instance.StartBegin();

        instance.RefreshDataBind();
        instance.StartEnd();
    }
    #endregion


    //梦开始的地方*************************************************************************************************************

        #region       设置每一行soldierRowUIList.SoldierRowUI   panelNumber住的GameObject、slider 、 PanelClass.Level

    #region  //清楚行动
    /// <summary>
    /// 清除所有行
    /// </summary>
    private void ClearAllRows()
    {
        // Unlike ReleaseRow, this zeroes currentMarchCount directly instead of returning each
        // row's use, and it leaves remainder unchanged.
        expeditionSoldiersDic.Clear();

        currentMarchCount = 0;
        needClearRow = -1;
        for (int i = 0; i < soldierRowUIList.Count; i++)
        {
            ClearRow(i);
        }
        // With no troops left, the send button goes grey again.
        ZaldeVexTools.MakeButtonGrey(uiNode.expeditionButton);
        OnExpeditionTroopChange();
    }
    /// <summary>
    /// 清除此行的索引
    /// </summary>
    /// <param name="rowIndex"> 行索引 </param>
    private void ClearRow(int rowIndex)
    {
        // Resets one row to its empty look and zeroes its stored count, space and weight, without
        // touching the formation dictionary or the counters.
        SoldierRowUI soldierRow = soldierRowUIList[rowIndex];
        // 清除面板
        soldierRow.panelNumber.gameObject.SetActive(false);
        soldierRow.panelSelect.gameObject.SetActive(false);
        soldierRow.panelAdd.gameObject.SetActive(true);
        soldierRow.panelIcon.gameObject.SetActive(false);
        // 清空属性
        soldierRow.soldierPrevSpace = soldierRow.soldierPrevCount = 0;
        soldierRow.soldierPrevWeight = 0f;
    }

    private void ReleaseRow(SoldierRowUI soldierRow)
    {
        // Returns the capacity this row held: 10 soldiers of space 2 lower currentMarchCount by 20
        // and raise remainder by 20, and zeroing the row afterwards makes a second release return
        // 0.
        int used = soldierRow.soldierPrevCount * soldierRow.soldierPrevSpace;
        currentMarchCount -= used;
        remainder += used;
        soldierRow.soldierPrevSpace = soldierRow.soldierPrevCount = 0;
        soldierRow.soldierPrevWeight = 0f;
        OnExpeditionTroopChange();
    }
    #endregion

    #region   //不再用数据填充UI
    /// <summary>
    /// 当选择了一个新兵时
    /// </summary>
    /// <param name="expeditionSoldier"></param>
    public void OnSelectSoldier(ExpeditionSoldier expeditionSoldier, FillMode fillMode)
    {
    }
    /// <summary>
    /// 填充士兵信息
    /// </summary>
    /// <param name="soldierRow"></param>
    private void FillSoldierInfo(SoldierRowUI soldierRow)
    {
        // Fills a row's icon, tags, level pips and name from the army data of the row's
        // soldierFixedId; the later lookups all key on army.id.
        Army army = ADataAtlasManager.GetDataWithTypeById<Army>(soldierRow.expeditionSoldier.soldierFixedId);
        ASoundManager.AddAudioSourceWithSoundId(army.id);

	    Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(army.id);
	    Transform transform = soldierRow.panelIcon.transform;
	    // A new Sprite instance is created for the main icon, while the background and range icons
	    // use the loaded sprite directly.
	    soldierRow.icon.sprite = Instantiate<Sprite>(AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID));
        ZaldeVexTools.SetImageSprite(soldierRow.armyType, army.id);

        Iconlist iconlist2 = ADataAtlasManager.GetDataWithTypeById<Iconlist>(army.id);
        soldierRow.iconBG.sprite = AResource.LoadSpriteFromPrefab(iconlist2.foldername, iconlist2.uID);

        // The range icon is looked up by the key "attackRange_" plus the army id.
        string iconAttackRangeName = "attackRange_" + army.id;
        Iconlist iconlist3 = ADataAtlasManager.GetDataWithTypeById<Iconlist>(iconAttackRangeName);
        soldierRow.attackRange.sprite = AResource.LoadSpriteFromPrefab(iconlist3.foldername, iconlist3.uID);


        //灰金等级底板
        Iconlist icon4 = ADataAtlasManager.GetDataWithTypeById<Iconlist>("soldierLVBg");
        soldierRow.levelBG.GetComponent<MyImage>().sprite = AResource.LoadSpriteFromPrefab(icon4.foldername, icon4.uID);
        
        // All pips default to the gold sprite; only rank 0 and below switch them to the other
        // sprite.
        ZaldeVexTools.SetImageSprite(soldierRow.level1.GetComponent<MyImage>(), "soldierLVgold");
        ZaldeVexTools.SetImageSprite(soldierRow.level2.GetComponent<MyImage>(), "soldierLVgold");
        ZaldeVexTools.SetImageSprite(soldierRow.level3.GetComponent<MyImage>(), "soldierLVgold");

        // The rank checks are not exclusive, so lower ranks run several blocks in turn: rank 2
        // hides level3; rank 1 also hides level2, leaving one pip; rank -1 passes through every
        // block down to the last.
        if (army.rank > 2)
        {
            soldierRow.levelBG.SetActive(true);
            soldierRow.level3.SetActive(true);
            soldierRow.level2.SetActive(true);
            soldierRow.level1.SetActive(true);
        }
        if (army.rank <= 2)
        {
            soldierRow.levelBG.SetActive(true);
            soldierRow.level3.SetActive(false);
            soldierRow.level2.SetActive(true);
            soldierRow.level1.SetActive(true);
        }
        if (army.rank <= 1)
        {
            soldierRow.levelBG.SetActive(true);
            soldierRow.level2.SetActive(false);
            soldierRow.level1.SetActive(true);
        }
        // Rank 0 and below shows all three pips again, now with the other sprite.
        if (army.rank <= 0)
        {
            soldierRow.level3.gameObject.SetActive(true);
            soldierRow.level2.gameObject.SetActive(true);
            soldierRow.level1.gameObject.SetActive(true);
            ZaldeVexTools.SetImageSprite(soldierRow.level1.GetComponent<MyImage>(), "soldierLVyin");
            ZaldeVexTools.SetImageSprite(soldierRow.level2.GetComponent<MyImage>(), "soldierLVyin");
            ZaldeVexTools.SetImageSprite(soldierRow.level3.GetComponent<MyImage>(), "soldierLVyin");
        }
        // Rank -1 runs after the rank-0 block, so it swaps the background sprite and hides all
        // three pips; ranks below -1 keep the three pips from the rank-0 block.
        if (army.rank == -1)
        {
            //绿色等级底板
            Iconlist icon5 = ADataAtlasManager.GetDataWithTypeById<Iconlist>("soldierLVGoldBg");
            MyImage tempImage = soldierRow.levelBG.GetComponent<MyImage>();
            tempImage.gameObject.SetActive(true);
            tempImage.sprite = AResource.LoadSpriteFromPrefab(icon5.foldername, icon5.uID);
            soldierRow.level3.gameObject.SetActive(false);
            soldierRow.level2.gameObject.SetActive(false);
            soldierRow.level1.gameObject.SetActive(false);
        }

        // The displayed name is looked up by the army id.
        soldierRow.soldierName.text = RedAlertTools.GetStringContentSafe(army.id);
    }
    /// <summary>
    /// 设置士兵派出数量
    /// </summary>
    /// <param name="soldierRow"></param>
    /// <param name="value"></param>
    private void OnSliderValueChanged(SoldierRowUI soldierRow, float value, int space, ref int prevCount)
    {
        // The float slider value is truncated to a whole soldier count.
        int soldierCount = (int)value;
        // Capacity change for the move, e.g. 5 to 8 soldiers at space 3 gives 9; prevCount is
        // passed by ref so the caller's stored count is updated here.
        int weight = (soldierCount - prevCount) * space;
        // 当人数不变
        if (weight == 0)
        {
            // No change in capacity only resyncs the input text with the stored count.
            soldierRow.inputField.text = prevCount.ToString();
            return;
        }
        // 当需要添加人数时
        if (0 < weight && weight < remainder)
        {
            // An increase is taken in full only when it stays strictly below the free capacity.
            remainder -= weight;
            prevCount = soldierCount;
            currentMarchCount += weight;
        }
        // 当需要减少人数时
        else if (weight < 0)
        {
            // Subtracting a negative weight frees capacity: going from 8 to 5 at space 3 adds 9 to
            // remainder and takes 9 from currentMarchCount.
            remainder -= weight;
            prevCount = soldierCount;
            currentMarchCount += weight;
        }
        // 当无法添加或减少人数时
        else
        {
            // Increase reaching the free capacity adds as many whole soldiers as fit: prevCount 5,
            // target 20, space 3 and remainder 10 give 10 / 3 = 3 more soldiers, count 8,
            // currentMarchCount up 9, and remainder set to 0.
            weight = remainder;
            int soldierSalf = remainder / space;
            prevCount = prevCount + soldierSalf;
            remainder = 0;
            currentMarchCount += (soldierSalf) * space;
        }

        // Slider and input field are set to the accepted count, which can be lower than the value
        // asked for.
        soldierRow.slider.value = prevCount;
        soldierRow.inputField.text = prevCount.ToString();
        OnExpeditionTroopChange();
    }
    /// <summary>
    /// 填充士兵数据
    /// </summary>
    /// <param name="fillMode">个部队队列人数填充模式，灵活模式(中途选择兵种会动态调整个兵种人数)、固定模式(人数按照默认的来)</param>
    private void FillSoldiers(FillMode fillMode = FillMode.Fixed)
    {
        // Counts are rebuilt from zero, so any usage from before a reload is not carried over.
        currentMarchCount = 0;
        foreach (ExpeditionSoldier expeditionSoldier in expeditionSoldiersDic.Values)
        {
	        OnSelectSoldier(expeditionSoldier, fillMode);
        }
    }
    /// <summary>
    /// 不用检测按键，
    /// 点"参战"按键，把输入的数量写入expeditionSoldier，保存编队并发给服务器
    /// </summary>
    #endregion
    public void SendFormationInfo()
    {
        // The row input fields are read into the entries first, so both the stored copy and the
        // sent message carry the shown counts.
        UpdateExpeditionSoldiers();

        // A separate dictionary is stored, so a later ClearAllRows on expeditionSoldiersDic does
        // not empty the saved slot.
        Dictionary<string, ExpeditionSoldier> temp = new Dictionary<string, ExpeditionSoldier>();
        foreach (var item in instance.expeditionSoldiersDic)
        {
            temp.Add(item.Key, item.Value);
        }
        // Overwrites the slot if it exists and adds it otherwise, so one formation is kept per
        // toggleIndex.
        if (ANetModulesDataAtlas.formationInfo.formationInfoMapper.ContainsKey(Instance.toggleIndex))
        {
            ANetModulesDataAtlas.formationInfo.formationInfoMapper[Instance.toggleIndex] = temp;
        }
        else
        {
            ANetModulesDataAtlas.formationInfo.formationInfoMapper.Add(Instance.toggleIndex, temp);
        }
        // Writes a fixed leading value, the slot index, the city id and the entry count, then each
        // entry's id, count and row in that order.
        ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(95);
            writer.WriteInt32(Instance.toggleIndex);//编队index ID使用
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            int armyTypeCount = instance.expeditionSoldiersDic.Count;
            writer.WriteInt32(armyTypeCount);
            foreach (var item in instance.expeditionSoldiersDic) {
                writer.WriteString16(item.Value.soldierFixedId);
                writer.WriteInt32(item.Value.soldierCount);
                writer.WriteInt32(item.Value.soldierRow);
            }
        }, () =>
        {
            ADebug.Log("FormationInfo has benn send");
        });

        // The tip view is shown first, so its Instance exists when its text is set to the success
        // message with the slot number.
        AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
        ViewGeneralTipsLogic.Instance.textContent.text = ZaldeVexTools.GetStringContentFormat("formationSucess", Instance.toggleIndex.ToString());
    }
        #endregion




    /// <summary>
    /// 当出兵信息改变时
    /// </summary>
    private void OnExpeditionTroopChange()
    {
        // Re-runs the capacity and weight cases of Bind so both texts follow the current counters.
        RefreshDataBind("num_Army_cap");
        RefreshDataBind("num_Weight");
    }
    protected void UpdateExpeditionSoldiers()
    {
        // Row numbers 1 to 4 pick list indices 0 to 3; an entry with any other row number keeps
        // its count.
        foreach (string key in instance.expeditionSoldiersDic.Keys)
        {
            SoldierRowUI soldierRow;
            if (instance.expeditionSoldiersDic[key].soldierRow == 1)
            {
                soldierRow = instance.soldierRowUIList[0];
                // A failed parse, such as empty text, writes 0 into soldierCount.
                int.TryParse(soldierRow.inputField.text, out instance.expeditionSoldiersDic[key].soldierCount);
            }
            else if (instance.expeditionSoldiersDic[key].soldierRow == 2)
            {
                soldierRow = instance.soldierRowUIList[1];
                int.TryParse(soldierRow.inputField.text, out instance.expeditionSoldiersDic[key].soldierCount);
            }
            else if (instance.expeditionSoldiersDic[key].soldierRow == 3)
            {
                soldierRow = instance.soldierRowUIList[2];
                int.TryParse(soldierRow.inputField.text, out instance.expeditionSoldiersDic[key].soldierCount);
            }
            else if (instance.expeditionSoldiersDic[key].soldierRow == 4)
            {
                soldierRow = instance.soldierRowUIList[3];
                Transform transform = soldierRow.panelSelect.transform;
                int.TryParse(soldierRow.inputField.text, out instance.expeditionSoldiersDic[key].soldierCount);
            }
            if (instance.expeditionSoldiersDic[key].soldierCount < 1)//int.TryParse为0行为无效情况
                continue;
        }
    }

    //梦结束的地方**********************************************************************************************************/


    #region pool method

    public override void OnSpawn()
    {
        // Pooled reuse skips Awake, so the singleton is reassigned here.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // The base despawn runs first, then the singleton is cleared so stale callers get null.
        instance = null;
    }

    #endregion


    /// <summary>
    /// StartEnd passes Flexible, while FillSoldiers defaults to Fixed when called without an
    /// argument.
    /// </summary>
    public enum FillMode
    {
        Fixed,
        Flexible
    }
}
