/*
 * Drives the screen where a player confirms sending troops from the current city, or from an
 * existing world troop, to the selected world tile. Callers first set the static expedition type,
 * source troop and extra parameters, then the view opens. StartBegin builds the four soldier rows,
 * Bind and BindModule wire the data-bound widgets, and StartEnd fills the rows and shows either
 * stamina or carried weight. Soldier counts are held against a capacity budget kept in
 * marchCountMax, currentMarchCount and remainder, which the slider, release and clear methods
 * adjust together. Expedition finally sends the shared static soldier list to the server through
 * RequestOccupy and closes the related dialogs.
 */
using DG.Tweening;
using Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ViewConfirmExpeditionLogic : UIViewDataBind
{
    /// <summary>
    /// The order of these members matters: RequestOccupy casts the current value to a byte and
    /// sends it, so Expedition_BuildFortress goes out as 0, Expedition_SpyOn as 4 and
    /// Expedition_Swept as 13, and inserting or reordering members changes what the server
    /// receives.
    /// </summary>
    public enum ExpeditionType
    {
        Expedition_BuildFortress,
        Expedition_MoveCity,
        Expedition_Other,
        Expedition_Garrison,
        Expedition_SpyOn,
        Expedition_Allot,
        Expedition_Mass,
        Expedition_GoToMass,
        Expedition_UnionCollect,
        Expedition_Ruins,
        Expedition_Monster,
        Expedition_Collect,
        Expedition_Train,
        Expedition_Swept
    }

    /// <summary>
    /// Passed to OnSelectSoldier when rows are filled: formations and auto-configuration use
    /// Flexible, and rows rebuilt from an existing troop use the Fixed default of FillSoldiers.
    /// </summary>
    public enum FillMode
    {
        Fixed,
        Flexible
    }

    /// <summary>
    /// Holds the widgets and capacity bookkeeping for one of the four soldier rows; index 0 to 3 in
    /// soldierRowUIList matches soldierRow 1 to 4 on ExpeditionSoldier.
    /// </summary>
    public class SoldierRowUI
    {
        public Transform transfrom;
        public GameObject panelNumber;
        public GameObject panelSelect;
        public GameObject panelAdd;
        public GameObject panelIcon;
        public Slider slider;
        public InputField inputField;
        public RectTransform enableFillArea;
        public MyImage icon;
        public MyImage armyType;
        public Text soldierName;
        public Button iconButton;
        public MyImage iconBG;
        public MyImage attackRange;
        public GameObject levelBG;
        public GameObject level3;
        public GameObject level2;
        public GameObject level1;
        /// <summary>
        /// The soldier currently shown in this row; the icon buttons in BindModule hand it to the
        /// soldier picker so the pick replaces it.
        /// </summary>
        public ExpeditionSoldier expeditionSoldier;
        /// <summary>
        /// Count of soldiers this row has already charged against the capacity budget; ReleaseRow
        /// multiplies it by soldierPrevSpace to give that capacity back.
        /// </summary>
        public int soldierPrevCount;
        /// <summary>
        /// Capacity used by one soldier of this row. Zero marks the row as empty, and
        /// ChangeEnableFillArea skips such rows because it divides by this value.
        /// </summary>
        public int soldierPrevSpace;
        /// <summary>
        /// Per-soldier weight used by the num_Weight binding, multiplied by soldierPrevCount and by
        /// the bonus ratio for soldierType.
        /// </summary>
        public float soldierPrevWeight;
        /// <summary>
        /// Only values 1 to 4 pick a weight bonus in the num_Weight binding; 0 is written by
        /// ReleaseRow and ClearRow to mark the row as cleared.
        /// </summary>
        public int soldierType;

        public SoldierRowUI(Transform initTransfrom)
        {
            transfrom = initTransfrom;
        }
    }

    /// <summary>
    /// References to widgets found during binding, kept so later updates can change their text,
    /// state or visibility without searching the hierarchy again.
    /// </summary>
    public class UINode
    {
        public Button expeditionButton;
        public Text arrivedTime;
        public Text FuZhong;
        public Text TiLi;
        public GameObject formationPanel;
        public Toggle formation1;
        public Toggle formation2;
        public Toggle formation3;
        public Button shortcutButton;
        public Button troopsLimitBuffButton;
        public Button troopsAttackBuffButton;
        public Button troopsDefenseBuffButton;
        public Button troopsGatheringBuffButton;
    }

    /// <summary>
    /// Set on Awake and OnSpawn and cleared on OnDeSpawn, so the static timer callback and the
    /// delete buttons reach the live view through it.
    /// </summary>
    private static ViewConfirmExpeditionLogic instance;
    /// <summary>
    /// True when soldiers are picked from the home city and false when an existing world troop is
    /// sent; SetExpeditionType sets it, and StartEnd and OnExpeditionTroopChange branch on it.
    /// </summary>
    protected static bool selectFromHome = true;
    /// <summary>
    /// Row number from 1 to 4 written by the icon and add buttons in BindModule just before the
    /// soldier picker opens.
    /// </summary>
    public static int requiredRow;
    protected static WorldTroop worldGarrisonInfo;
    /// <summary>
    /// The list that Expedition sends to the server. It is shared between calls and cleared rather
    /// than replaced in most places, so every path that edits the rows must keep it in step with
    /// expeditionSoldiersDic.
    /// </summary>
    protected static List<ExpeditionSoldier> expeditionSoldiersList = new List<ExpeditionSoldier>();
    public static ViewConfirmExpeditionLogic.ExpeditionType expeditionType;
    public static bool isGoing2Collect = false;
    public static string resourceType = string.Empty;
    /// <summary>
    /// Extra arguments passed to SetExpeditionType; Expedition reads mParamA as a string source for
    /// Expedition_Mass and as a boxed Vector2 for Expedition_GoToMass.
    /// </summary>
    protected static object mParamA;
    protected static object mParamB;

    /// <summary>
    /// Built in InitializeInnerUI with exactly four rows in the order top, mid, bottom, sky.
    /// </summary>
    public List<ViewConfirmExpeditionLogic.SoldierRowUI> soldierRowUIList;
    /// <summary>
    /// Soldiers placed in the rows, keyed by soldierFixedId, so the same soldier type can fill at
    /// most one entry.
    /// </summary>
    public Dictionary<string, ExpeditionSoldier> expeditionSoldiersDic = new Dictionary<string, ExpeditionSoldier>();
    /// <summary>
    /// Reused scratch list of soldier IDs whose count is above zero, handed to the march time
    /// calculation.
    /// </summary>
    protected List<string> calCategorySoldier = new List<string>();
    public ViewConfirmExpeditionLogic.UINode uiNode = new ViewConfirmExpeditionLogic.UINode();
    /// <summary>
    /// Target tile captured in StartBegin and used by the num_meter binding for the distance shown.
    /// </summary>
    protected Vector2 endTile;
    /// <summary>
    /// March time in seconds from the last recalculation; 0 makes the arrival text show zero time.
    /// </summary>
    protected int marchTime = 0;

    /// <summary>
    /// The capacity budget for the current expedition type, recalculated by
    /// RecalculateMarchCountMax.
    /// </summary>
    [NonSerialized]
    public int marchCountMax = 0;
    /// <summary>
    /// Capacity already used by the filled rows; num_Army_cap shows it as current over max.
    /// </summary>
    [NonSerialized]
    public int currentMarchCount = 0;
    /// <summary>
    /// Capacity still free. The slider handler lowers it as counts grow and raises it as they fall,
    /// ReleaseRow adds back a cleared row's use, and OnMarchMaxCountChanged resets it to
    /// marchCountMax minus currentMarchCount.
    /// </summary>
    public int remainder = 0;
    public int needClearRow = -1;

    private ViewConfirmExpeditionLogic()
    {
    }

    public static ViewConfirmExpeditionLogic Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// The static instance must be set before the base Awake runs, so any code reached from the
    /// base can already find this view.
    /// </summary>
    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    /// <summary>
    /// Resets march time and used capacity each time the view is shown, and pairs the max-count
    /// subscription with the removal in OnDisable so the handler never stacks across repeated
    /// enables.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        marchTime = 0;
        currentMarchCount = 0;
        ANotifications.OnMarchMaxCountChangedHandler += OnMarchMaxCountChanged;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        ANotifications.OnMarchMaxCountChangedHandler -= OnMarchMaxCountChanged;
    }

    /// <summary>
    /// Clears the collect flag so the next expedition does not inherit it, and removes the timer
    /// added in StartBegin under the same type and key.
    /// </summary>
    public override void Destroy()
    {
        isGoing2Collect = false;
        GameTimerManager.Remove(GameTimerType.ConfirmExpedition, "ConfirmExpedition");
        base.Destroy();
    }

    /// <summary>
    /// Must run before the view opens, because StartBegin, Bind and StartEnd read the type, source
    /// troop and parameters it stores.
    /// </summary>
    public static void SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType eType, WorldTroop garssionInfo = null, object paramA = null, object paramB = null)
    {
        expeditionType = eType;
        worldGarrisonInfo = garssionInfo;

        // A troop on the map supplies its own soldiers, so rows are filled from it and cannot be
        // picked freely; with no troop the shared list is emptied for a fresh selection from home.
        if (garssionInfo != null)
        {
            selectFromHome = false;
            expeditionSoldiersList = garssionInfo.playerArmy.GetExpeditionSoldier();
        }
        else
        {
            selectFromHome = true;
            expeditionSoldiersList.Clear();
        }

        // Both parameters are overwritten on every call, so values from a previous expedition are
        // never reused.
        mParamA = paramA;
        mParamB = paramB;
    }

    /// <summary>
    /// Sends a spy request at once without opening the row screen, using a one-entry list of its
    /// own rather than the shared soldier list.
    /// </summary>
    public static void ExpeditionSpyOn()
    {
        SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_SpyOn, null, null, null);
        // The start tile is derived from the current city's map position number converted to tile
        // coordinates.
        int pos = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position;
        Vector2 startpos = MapTool.Position2Coordinate(pos);

        List<ExpeditionSoldier> expeditionArmyList = new List<ExpeditionSoldier>(1);
        ExpeditionSoldier uav = new ExpeditionSoldier();
        uav.soldierFixedId = "UAV_00";
        uav.soldierCount = 1;
        uav.soldierCol = 1;
        uav.soldierRow = 1;
        expeditionArmyList.Add(uav);
        // With no selected world object the destination stays at tile (0,0).
        Vector2 destpos = Vector2.zero;
        if (ANetModulesDataAtlas.currentWorldObject != null)
        {
            destpos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        }

        RequestOccupy(startpos, destpos, expeditionArmyList, "", "");
    }

    public static ViewConfirmExpeditionLogic.ExpeditionType GetExpeditionType()
    {
        return expeditionType;
    }

    /// <summary>
    /// Returns a new two-element array on each call, in the order mParamA then mParamB.
    /// </summary>
    public static object[] GetExpeditionParams()
    {
        return new object[]{mParamA, mParamB};
    }

    /// <summary>
    /// Sends the prepared shared soldier list for the current expedition type, choosing the extra
    /// string parameters by type, then closes the dialogs of the send flow. Expedition_SpyOn
    /// matches no branch, so only the dialogs are closed for it.
    /// </summary>
    public static void Expedition()
    {
        // The same start and destination derivation as ExpeditionSpyOn: city position for the
        // start, the selected world object's tile for the end, or (0,0) if none is selected.
        int pos = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position;
        Vector2 startpos = MapTool.Position2Coordinate(pos);

        Vector2 destpos = Vector2.zero;
        if (ANetModulesDataAtlas.currentWorldObject != null)
        {
            destpos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        }

        if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other
            || expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Garrison
            || expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Allot
            || expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_UnionCollect
            || expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Monster
            || expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Collect
            || expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Train
            || expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Swept)
        {
            RequestOccupy(startpos, destpos, expeditionSoldiersList, "", "");
        }
        else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_BuildFortress)
        {
            // Reads the name from the build-fortress confirmation view, so that view must have an
            // instance when this type is sent.
            RequestOccupy(startpos, destpos, expeditionSoldiersList, "true", ViewConfirmBuildFortressLogic.Instance.fortressName);
        }
        else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Mass)
        {
            // mParamA must be set for this type, as ToString is called on it directly.
            RequestOccupy(startpos, destpos, expeditionSoldiersList, mParamA.ToString(), "");
        }
        else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_GoToMass)
        {
            // Unboxes mParamA, so for Expedition_GoToMass the caller must have passed a Vector2,
            // and that tile replaces the selected object's tile as the destination.
            Vector2 targetPos = (Vector2)mParamA;
            RequestOccupy(startpos, targetPos, expeditionSoldiersList, "", "");
        }
        else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_MoveCity)
        {
            // The request is deferred to the Yes callback, which takes the destination from the
            // gesture's end place at the moment of confirmation rather than the selected object's
            // tile.
            Dialog dialog = ACommonDialogUtils.Instance.ShowYesOrNoDialog("WhetherToMoveToTheCityHere", "ok", "cancel", delegate
            {
                destpos = WorldFoundtionGestureEvent.Instance.endPlacePos;
                ViewConfirmExpeditionLogic.RequestOccupy(startpos, destpos, ViewConfirmExpeditionLogic.expeditionSoldiersList, "", "");
            }, null, "generalTips_yesORno");
        }
        else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Ruins)
        {
            RequestOccupy(startpos, destpos, expeditionSoldiersList, "", "");
        }

        // Runs straight after the branches, so for Expedition_MoveCity the dialogs close while the
        // Yes or No prompt is still open.
        OnExpeditionComplete();
    }

    /// <summary>
    /// Writes one occupy message: a leading integer, the selected troop ID as a string or "0" when
    /// none is selected, the start and destination converted back to map position numbers, the type
    /// byte and the two string parameters, then closes the troop select and enemy info dialogs.
    /// </summary>
    protected static void RequestOccupy(Vector3 startpos, Vector2 destpos, List<ExpeditionSoldier> expeditionArmyList, string paramA = "", string paramB = "")
    {
        // Taken before the writer delegate is built, so the message carries the type as it was at
        // this call even if the delegate runs after expeditionType changes.
        byte type = (byte)expeditionType;

        ANetManager.SocketGameSend(delegate(NetStream writer)
        {
            writer.WriteInt32(16);
            writer.WriteString16(ViewExpeditionDetailLogic.selectTroop != null ? ViewExpeditionDetailLogic.selectTroop.TroopId.ToString() : "0");
            writer.WriteInt32(MapTool.Coordinate2Position(startpos));
            writer.WriteInt32(MapTool.Coordinate2Position(destpos));
            writer.WriteByte(type);
            writer.WriteString16(paramA);
            writer.WriteString16(paramB);
        },
            delegate
        {
            ADebug.Log("occupy request has been sent");
        }
        );

        AUIManager.CloseDialog("TroopSelectView");
        AUIManager.CloseDialog("enemyInfo");
    }

    /// <summary>
    /// Rebuilds the shared send list from the dictionary, taking each row's count from its input
    /// field text.
    /// </summary>
    protected void UpdateExpeditionSoldiers()
    {
        expeditionSoldiersList.Clear();

        foreach (ExpeditionSoldier expeditionSoldier in expeditionSoldiersDic.Values)
        {
            int row = expeditionSoldier.soldierRow;
            // Only entries placed in rows 1 to 4 have an input field; other entries keep the count
            // already stored on them.
            if (row > 0 && row < 5)
            {
                // TryParse writes 0 on text that is not a number, such as an empty field, so the
                // entry is then dropped by the count check below.
                int.TryParse(soldierRowUIList[row - 1].inputField.text, out expeditionSoldier.soldierCount);
            }

            if (expeditionSoldier.soldierCount < 1)
            {
                continue;
            }

            expeditionSoldiersList.Add(expeditionSoldier);
        }
    }

    /// <summary>
    /// Closes each dialog of the send flow by name so the player returns to the map after an
    /// expedition is issued.
    /// </summary>
    protected static void OnExpeditionComplete()
    {
        AUIManager.CloseDialog("getWarSelectTroopsView");
        AUIManager.CloseDialog("fortification_confirm");
        AUIManager.CloseDialog("getWarView");
        AUIManager.CloseDialog("fortification_require");
        AUIManager.CloseDialog("garrisonView");
        AUIManager.CloseDialog("fortresstroops");
        AUIManager.CloseDialog("modulesDialogWorld");
        AUIManager.CloseDialog("allianceView");
        AUIManager.CloseDialog("allianceWarInfoView");
    }

    /// <summary>
    /// The row widgets must exist before the capacity and target are read, and the timer added here
    /// is removed again in Destroy under the same key.
    /// </summary>
    public override void StartBegin()
    {
        InitializeGlobalUI();
        InitializeInnerUI();
        // Computed here so the budget is ready before StartEnd fills rows and before bindings
        // format num_Army_cap.
        RecalculateMarchCountMax();
        needClearRow = -1;
        // Requires a selected world object; its tile becomes the target used by the distance
        // binding.
        endTile = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;

        // Starts the timer at the current server time with a long fixed duration, so it stays
        // registered for as long as the view is open.
        BuildingTimer timer = new BuildingTimer();
        timer.start = timer.now = Global.serverTimeJava;
        timer.last = 100000000L;
        GameTimerManager.Add("ConfirmExpedition", timer, GameTimerType.ConfirmExpedition, null);
    }

    /// <summary>
    /// Hides the HUD and world map UI while the view is open and registers the close handlers that
    /// bring them back, then closes overlapping dialogs.
    /// </summary>
    private void InitializeGlobalUI()
    {
        ViewHUDLogic HUDLogic = ViewHUDLogic.Instance;
        // openedHideHUDDialogDic works as a set of open dialogs that hide the HUD; the key is
        // added only once, so reopening does not move the HUD out twice.
        if (!ASceneManager.Instance.openedHideHUDDialogDic.ContainsKey("getWarView"))
        {
            ASceneManager.Instance.openedHideHUDDialogDic.Add("getWarView", 1);
            HUDLogic.MoveOut();
            AWorldMapLogic.instance.SetAllUIVisible(false);
        }

        // On begin-close the HUD moves back in only when no other HUD-hiding dialog remains and
        // the player is not in the city.
        dialog.AddBeginClose(delegate(Dialog d)
            {
                // Removing a key that is already gone returns false without throwing, so this
                // handler and the closed handler below can both remove the same key.
                ASceneManager.Instance.openedHideHUDDialogDic.Remove("getWarView");
                if (ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
                {
                    if (ASceneManager.Instance.isInCity)
                    {
                        return;
                    }
                    
                    HUDLogic.MoveIn();
                }
            }
        );

        // After the close finishes, the world UI and distance label return only when no HUD-hiding
        // dialog is left, and the camera glides back first if a restore point is pending.
        dialog.AddClosed(delegate(Dialog d)
            {
                ASceneManager.Instance.openedHideHUDDialogDic.Remove("getWarView");
                if (ASceneManager.Instance.isInCity)
                {
                    return;
                }

                if (ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
                {
                    if (CameraGestureEvent.Instance.needRestore)
                    {
                        Camera.main.transform.DOMove(CameraGestureEvent.Instance.restorePoint, 0.3f).SetEase(Ease.InOutSine).OnComplete(delegate
                            {
                                AWorldMapLogic.instance.SetAllUIVisible(true);
                                HUDLogic.SetDistanceLabelVisibility(true);
                            }
                        );
                        // Cleared right after starting the 0.3 second tween so a later close does
                        // not repeat the camera move; the UI is shown again in the tween's
                        // OnComplete.
                        CameraGestureEvent.Instance.needRestore = false;
                    }
                    else
                    {
                        AWorldMapLogic.instance.SetAllUIVisible(true);
                        HUDLogic.SetDistanceLabelVisibility(true);
                    }

                    // Removes the map highlight only when the last HUD-hiding dialog has closed
                    // and the player is on the world map.
                    ATiledMap.Instance.CancelHighlight();
                }
            }
        );

        // The distance label is hidden only on the world map; the closed handler shows it again.
        if (ASceneManager.Instance.isInWorld)
        {
            HUDLogic.SetDistanceLabelVisibility(false);
        }

        AUIManager.CloseDialog("modulesDialogWorld");
        AUIManager.CloseDialog("enemyInfo");
        AUIManager.CloseDialog("getWarSelectTroopsView");
    }

    /// <summary>
    /// Finds the widgets of the four row panels by name and sets each row to its empty state, with
    /// only the add panel shown.
    /// </summary>
    private void InitializeInnerUI()
    {
        // The add order fixes the row mapping used everywhere: index 0 top, 1 mid, 2 bottom, 3
        // sky, matching soldierRow values 1 to 4.
        soldierRowUIList = new List<ViewConfirmExpeditionLogic.SoldierRowUI>(4);
        soldierRowUIList.Add(new ViewConfirmExpeditionLogic.SoldierRowUI(ZaldeVexTools.FindDeepChild(base.transform, "troops_top")));
        soldierRowUIList.Add(new ViewConfirmExpeditionLogic.SoldierRowUI(ZaldeVexTools.FindDeepChild(base.transform, "troops_mid")));
        soldierRowUIList.Add(new ViewConfirmExpeditionLogic.SoldierRowUI(ZaldeVexTools.FindDeepChild(base.transform, "troops_bottom")));
        soldierRowUIList.Add(new ViewConfirmExpeditionLogic.SoldierRowUI(ZaldeVexTools.FindDeepChild(base.transform, "troops_sky")));

        for (int i = 0; i < soldierRowUIList.Count; i++)
        {
            ViewConfirmExpeditionLogic.SoldierRowUI soldierRow = soldierRowUIList[i];
            soldierRow.panelNumber = soldierRow.transfrom.FindChild("Panel_number").gameObject;
            soldierRow.panelNumber.SetActive(false);
            soldierRow.panelSelect = soldierRow.transfrom.FindChild("Panel_select").gameObject;
            soldierRow.panelSelect.SetActive(false);
            soldierRow.panelAdd = soldierRow.transfrom.FindChild("soldier_add").gameObject;
            soldierRow.panelAdd.SetActive(true);
            Transform oPanel_icon = soldierRow.transfrom.FindChild("Panel_icon");
            soldierRow.panelIcon = oPanel_icon.gameObject;
            soldierRow.panelIcon.SetActive(false);
            soldierRow.slider = soldierRow.panelSelect.transform.FindChild("Slider").GetComponent<Slider>();
            soldierRow.inputField = soldierRow.panelSelect.transform.FindChild("InputField").GetComponent<InputField>();
            // The slider's second child is used as the fill area that ChangeEnableFillArea scales
            // to show how far the row can still grow.
            soldierRow.enableFillArea = (RectTransform)soldierRow.slider.transform.GetChild(1);
            soldierRow.icon = oPanel_icon.FindChild("icon").GetComponent<MyImage>();
            soldierRow.soldierName = soldierRow.icon.transform.FindChild("Text").GetComponent<Text>();
            soldierRow.iconButton = oPanel_icon.FindChild("iconbtn").GetComponent<Button>();
            soldierRow.iconBG = ZaldeVexTools.FindDeepChild(oPanel_icon, "textbg").GetComponent<MyImage>();
            soldierRow.attackRange = ZaldeVexTools.FindDeepChild(oPanel_icon, "attackRange").GetComponent<MyImage>();
            soldierRow.levelBG = ZaldeVexTools.FindDeepChild(oPanel_icon, "lvbg").gameObject;
            soldierRow.level3 = ZaldeVexTools.FindDeepChild(oPanel_icon, "level3").gameObject;
            soldierRow.level2 = ZaldeVexTools.FindDeepChild(oPanel_icon, "level2").gameObject;
            soldierRow.level1 = ZaldeVexTools.FindDeepChild(oPanel_icon, "level1").gameObject;
        }

        // Each row's army type icon has its own numbered name, so these lookups sit outside the
        // shared loop.
        soldierRowUIList[0].armyType = ZaldeVexTools.FindDeepChild(soldierRowUIList[0].panelIcon.transform, "icon_soldiertag (1)").GetComponent<MyImage>();
        soldierRowUIList[1].armyType = ZaldeVexTools.FindDeepChild(soldierRowUIList[1].panelIcon.transform, "icon_soldiertag (2)").GetComponent<MyImage>();
        soldierRowUIList[2].armyType = ZaldeVexTools.FindDeepChild(soldierRowUIList[2].panelIcon.transform, "icon_soldiertag (3)").GetComponent<MyImage>();
        soldierRowUIList[3].armyType = ZaldeVexTools.FindDeepChild(soldierRowUIList[3].panelIcon.transform, "icon_soldiertag (4)").GetComponent<MyImage>();
    }

    /// <summary>
    /// Adds click listeners by binding key. The icon and add buttons only record the row and
    /// previous soldier for the picker; the delete buttons empty a row and return its capacity.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_icon_top":
            {
                // Pointing the picker at the row's current soldier lets the next pick replace it;
                // the add buttons below pass null to start a new pick.
                button.onClick.AddListener(() =>
                {
                    requiredRow = 1;
                    ViewSelectSoldiersLogic.previousSoldier = soldierRowUIList[0].expeditionSoldier;
                });
                break;
            }
            case "btn_addSoldier_top":
            {
                button.onClick.AddListener(() =>
                {
                    requiredRow = 1;
                    ViewSelectSoldiersLogic.previousSoldier = null;
                });
                break;
            }
            case "btn_icon_mid":
            {
                button.onClick.AddListener(() =>
                {
                    requiredRow = 2;
                    ViewSelectSoldiersLogic.previousSoldier = soldierRowUIList[1].expeditionSoldier;
                });
                break;
            }
            case "btn_addSoldier_mid":
            {
                button.onClick.AddListener(() =>
                {
                    requiredRow = 2;
                    ViewSelectSoldiersLogic.previousSoldier = null;
                });
                break;
            }
            case "btn_icon_bottom":
            {
                button.onClick.AddListener(() =>
                {
                    requiredRow = 3;
                    ViewSelectSoldiersLogic.previousSoldier = soldierRowUIList[2].expeditionSoldier;
                });
                break;
            }
            case "btn_addSoldier_bottom":
            {
                button.onClick.AddListener(() =>
                {
                    requiredRow = 3;
                    ViewSelectSoldiersLogic.previousSoldier = null;
                });
                break;
            }
            // The sky row is bound as btn_icon_fly, btn_addSoldier_sky and btn_delete_fly, all
            // writing row 4 or using index 3.
            case "btn_icon_fly":
            {
                button.onClick.AddListener(() =>
                {
                    requiredRow = 4;
                    ViewSelectSoldiersLogic.previousSoldier = soldierRowUIList[3].expeditionSoldier;
                });
                break;
            }
            case "btn_addSoldier_sky":
            {
                button.onClick.AddListener(() =>
                {
                    requiredRow = 4;
                    ViewSelectSoldiersLogic.previousSoldier = null;
                });
                break;
            }
            // Each delete button hides the row's panels, drops the first dictionary entry placed
            // in that row, then gives the row's capacity back through ReleaseRow.
            case "btn_delete_top":
            {
                button.onClick.AddListener(() =>
                {
                    ViewConfirmExpeditionLogic.SoldierRowUI soldierRow = ViewConfirmExpeditionLogic.instance.soldierRowUIList[0];
                    soldierRow.panelNumber.SetActive(false);
                    soldierRow.panelSelect.SetActive(false);
                    soldierRow.panelAdd.SetActive(true);
                    soldierRow.panelIcon.SetActive(false);
                    // The loop must break right after Remove: changing the dictionary while
                    // enumerating it throws on the next step of the loop.
                    foreach (string soldierFixedId in expeditionSoldiersDic.Keys)
                    {
                        if (expeditionSoldiersDic[soldierFixedId].soldierRow == 1)
                        {
                            expeditionSoldiersDic.Remove(soldierFixedId);
                            break;
                        }
                    }
                    // ReleaseRow runs after the entry is removed, so the march time it
                    // recalculates no longer counts that soldier.
                    ReleaseRow(soldierRow);
                });
                break;
            }
            case "btn_delete_mid":
            {
                button.onClick.AddListener(() =>
                {
                    ViewConfirmExpeditionLogic.SoldierRowUI soldierRow = ViewConfirmExpeditionLogic.instance.soldierRowUIList[1];
                    soldierRow.panelNumber.SetActive(false);
                    soldierRow.panelSelect.SetActive(false);
                    soldierRow.panelAdd.SetActive(true);
                    soldierRow.panelIcon.SetActive(false);
                    foreach (string soldierFixedId in expeditionSoldiersDic.Keys)
                    {
                        if (expeditionSoldiersDic[soldierFixedId].soldierRow == 2)
                        {
                            expeditionSoldiersDic.Remove(soldierFixedId);
                            break;
                        }
                    }
                    ReleaseRow(soldierRow);
                });
                break;
            }
            case "btn_delete_bottom":
            {
                button.onClick.AddListener(() =>
                {
                    ViewConfirmExpeditionLogic.SoldierRowUI soldierRow = ViewConfirmExpeditionLogic.instance.soldierRowUIList[2];
                    soldierRow.panelNumber.SetActive(false);
                    soldierRow.panelSelect.SetActive(false);
                    soldierRow.panelAdd.SetActive(true);
                    soldierRow.panelIcon.SetActive(false);
                    foreach (string soldierFixedId in expeditionSoldiersDic.Keys)
                    {
                        if (expeditionSoldiersDic[soldierFixedId].soldierRow == 3)
                        {
                            expeditionSoldiersDic.Remove(soldierFixedId);
                            break;
                        }
                    }
                    ReleaseRow(soldierRow);
                });
                break;
            }
            case "btn_delete_fly":
            {
                button.onClick.AddListener(() =>
                {
                    ViewConfirmExpeditionLogic.SoldierRowUI soldierRow = ViewConfirmExpeditionLogic.instance.soldierRowUIList[3];
                    soldierRow.panelNumber.SetActive(false);
                    soldierRow.panelSelect.SetActive(false);
                    soldierRow.panelAdd.SetActive(true);
                    soldierRow.panelIcon.SetActive(false);
                    foreach (string soldierFixedId in expeditionSoldiersDic.Keys)
                    {
                        if (expeditionSoldiersDic[soldierFixedId].soldierRow == 4)
                        {
                            expeditionSoldiersDic.Remove(soldierFixedId);
                            break;
                        }
                    }
                    ReleaseRow(soldierRow);
                });
                break;
            }
            // Only sets the prop type for the view that this button opens through its own binding.
            case "btn_add_consume":
            {
                button.onClick.AddListener(() =>
                {
                    ANetModulesDataAtlas.propType = 4;
                });
                break;
            }
            case "btn_help":
            {
                button.onClick.AddListener(new UnityAction(() =>
                {
                    ViewGeneralTipsDeatilLogic.textContent = ZaldeVexTools.GetStringContentFormat("DescriptionOfWeight");
                }));
                break;
            }
            case "btn_consumehelp":
            {
                button.onClick.AddListener(new UnityAction(() =>
                {
                    ViewGeneralTipsDeatilLogic.textContent = ZaldeVexTools.GetStringContentFormat("physicalTips");
                }));
                break;
            }
            // These two buttons are only stored here; StartEnd and the formation toggles turn them
            // grey or normal.
            case "btn_getWar":
            {
                uiNode.expeditionButton = button;
                break;
            }
            case "btn_shortcut":
            {
                uiNode.shortcutButton = button;
                break;
            }
        }
    }

    /// <summary>
    /// Binds or refreshes one data-bound widget by key; RefreshDataBind calls with these keys
    /// re-run the same cases. Every case finishes before the single yield break, so the enumerator
    /// yields no values.
    /// </summary>
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // All four buff buttons open the city buff view for the city center, and each turns
            // grey when its buff flag is off.
            case "btn_buff3":
                {
                    uiNode.troopsLimitBuffButton = dataBind.GetComponent<Button>();
                    uiNode.troopsLimitBuffButton.AddSingleListener(delegate
                    {
                        ANetModulesDataAtlas.currentBuilding = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].GetCityCenter();
                        ACustomExpression.ShowView(new object[]
						{
							"cityBuffView",
							"default"
						});
                    });
                    if (ANetModulesDataAtlas.isTroopsLimitBuffOn)
                    {
                        dataBind.MyImage.SetGray(false);
                    }
                    else
                    {
                        dataBind.MyImage.SetGray(true);
                    }
                    break;
                }
            case "btn_buff2":
                {
                    uiNode.troopsAttackBuffButton = dataBind.GetComponent<Button>();
                    uiNode.troopsAttackBuffButton.AddSingleListener(delegate
                    {
                        ANetModulesDataAtlas.currentBuilding = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].GetCityCenter();
                        ACustomExpression.ShowView(new object[]
						{
							"cityBuffView",
							"default"
						});
                    });
                    if (ANetModulesDataAtlas.isAttackBuffOn)
                    {
                        dataBind.MyImage.SetGray(false);
                    }
                    else
                    {
                        dataBind.MyImage.SetGray(true);
                    }
                    break;
                }
            case "btn_buff1":
                {
                    uiNode.troopsDefenseBuffButton = dataBind.GetComponent<Button>();
                    uiNode.troopsDefenseBuffButton.AddSingleListener(delegate
                    {
                        ANetModulesDataAtlas.currentBuilding = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].GetCityCenter();
                        ACustomExpression.ShowView(new object[]
						{
							"cityBuffView",
							"default"
						});
                    });
                    if (ANetModulesDataAtlas.isDefenseBuffOn)
                    {
                        dataBind.MyImage.SetGray(false);
                    }
                    else
                    {
                        dataBind.MyImage.SetGray(true);
                    }
                    break;
                }
            case "btn_buff4":
                {
                    uiNode.troopsGatheringBuffButton = dataBind.GetComponent<Button>();
                    uiNode.troopsGatheringBuffButton.AddSingleListener(delegate
                    {
                        ANetModulesDataAtlas.currentBuilding = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].GetCityCenter();
                        ACustomExpression.ShowView(new object[]
						{
							"cityBuffView",
							"default"
						});
                    });
                    if (ANetModulesDataAtlas.isGatheringBuffOn)
                    {
                        dataBind.MyImage.SetGray(false);
                    }
                    else
                    {
                        dataBind.MyImage.SetGray(true);
                    }
                    break;
                }
            // The capacity boost button is hidden for ruins, whose capacity comes from the ruins
            // data in RecalculateMarchCountMax rather than from the city.
            case "btn_add_Army_cap":
                {
                    if (ViewConfirmExpeditionLogic.expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Ruins)
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(true);
                        Button btn = dataBind.GetComponent<Button>();
                        btn.AddSingleListener(delegate
                            {
                                ANetModulesDataAtlas.propType = 3;
                                ViewCityBuffPropAdapter.citybuffId = "TROOPS_LIMIT";
                                View view = ADataAtlasManager.GetDataWithTypeById<View>("CityBuffPropView");
                                Dialog dialog = AUIManager.OpenDialog(view.path + view.uID, null, null);
                            }
                        );
                    }

                    break;
                }
            // Shows the target tile as whole numbers, for example tile (12.0, 7.0) as "12,7".
            case "num_coordinate":
                {
                    Vector2 tile = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
                    dataBind.Text.text = string.Format("{0},{1}", (int)tile.x, (int)tile.y);
                    break;
                }
            // Distance from the start tile to the target tile captured in StartBegin, shown with
            // one decimal and the localized unit, so 12.345 reads as "12.3" plus the unit.
            case "num_meter":
                {
                    float distance = MapTool.Tile2WorldDistance(ANetModulesDataAtlas.startTile, endTile);
                    Stringcontent kilometreSC = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("kilometre");
                    dataBind.Text.text = distance.ToString("F1") + kilometreSC.content;
                    break;
                }
            // Shows marchTime as kept by OnExpeditionTroopChange, which refreshes this key after
            // each recalculation.
            case "time_Marching_time":
                {
                    dataBind.Text.text = RATime.SecondsAsFormattedString(marchTime);
                    break;
                }
            // Only stored; UpdateArrivedTimeEveryFrame writes the arrival time into it.
            case "time_arrival_time":
                {
                    uiNode.arrivedTime = dataBind.GetComponent<Text>();
                    break;
                }
            // The format places argument 1 first, so it reads used over max, for example
            // 1200/3000.
            case "num_Army_cap":
                {
                    dataBind.Text.text = string.Format("{1}/{0}", marchCountMax, currentMarchCount);
                    break;
                }
            case "num_consume":
                {
                    uiNode.TiLi = dataBind.GetComponent<Text>();
                    break;
                }
            // The label names the resource being gathered when collecting, and a generic weight
            // text otherwise; an unknown resource type leaves the label unchanged.
            case "text_Weight":
                {
                    Text weightText = dataBind.GetComponent<Text>();
                    if (ViewConfirmExpeditionLogic.isGoing2Collect)
                    {
                        var resource = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(ViewConfirmExpeditionLogic.resourceType);
                        if (resource != null)
                        {
                            SoldierHelper.SetI18NName(weightText, resource.name);
                        }
                    }
                    else
                    {
                        SoldierHelper.SetI18NName(weightText, "weight2");
                    }
                    break;
                }
            // Sums count times unit weight times (1 + bonus) over the four rows. For example 100
            // soldiers of weight 2 with a bonus of 0.25 give 250; when collecting, that is divided
            // by the resource's weight, so with weight 5 it shows 50.
            case "num_Weight":
                {
                    uiNode.FuZhong = dataBind.GetComponent<Text>();
                    float weight = 0f;
                    for (int i = 0; i < soldierRowUIList.Count; i++)
                    {
                        float ratio = 1f;
                        ViewConfirmExpeditionLogic.SoldierRowUI soldierRow = soldierRowUIList[i];
                        int type = soldierRow.soldierType;
                        // Rows with type 0, as after a clear, use ratio 1; they also add nothing
                        // because their count and weight were reset to 0.
                        if (type >= 1 && type <= 4)
                        {
                            // The bonus list is indexed by the type itself, so it must hold
                            // entries up to index 4.
                            ratio = 1f + ANetModulesDataAtlas.userInfo.soldierFuZhongList[type];
                        }

                        weight += soldierRow.soldierPrevCount * soldierRow.soldierPrevWeight * ratio;
                    }

                    if (ViewConfirmExpeditionLogic.isGoing2Collect)
                    {
                        var resource = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(ViewConfirmExpeditionLogic.resourceType);
                        if (resource != null)
                        {
                            weight /= resource.weight;
                        }
                    }

                    // F0 rounds to a whole number with no decimals.
                    uiNode.FuZhong.text = weight.ToString("F0");
                    break;
                }
            case "panel_formation":
                {
                    uiNode.formationPanel = dataBind.gameObject;
                    break;
                }
            // Each formation toggle clears all rows when it changes, whether it turns on or off,
            // and refills only when it turns on and that formation slot has saved data.
            case "btn_formation_1":
                {
                    uiNode.formation1 = dataBind.GetComponent<Toggle>();
                    uiNode.formation1.onValueChanged.AddListener(delegate(bool isOn)
                    {
                        ClearAllRows();
                        if (isOn)
                        {
                            if (ANetModulesDataAtlas.formationInfo.formationInfoMapper.ContainsKey(1))
                            {
                                for (int i = 0; i < soldierRowUIList.Count; i++)
                                {
                                    soldierRowUIList[i].panelAdd.SetActive(true);
                                }

                                // The saved formation is first matched against the soldiers
                                // currently defending in the city, so no row asks for more than is
                                // available.
                                Dictionary<string, ExpeditionSoldier> soldiersDic = ConfirmFormation(ANetModulesDataAtlas.formationInfo.formationInfoMapper[1]);
                                FillSoldiers(soldiersDic, ViewConfirmExpeditionLogic.FillMode.Flexible);
                                OnExpeditionTroopChange();
                                // The send button is turned on once a formation has been applied.
                                ZaldeVexTools.MakeButtonNormal(uiNode.expeditionButton);
                            }
                        }
                    }
                    );
                    break;
                }
            case "btn_formation_2":
                {
                    uiNode.formation2 = dataBind.GetComponent<Toggle>();
                    uiNode.formation2.onValueChanged.AddListener(delegate(bool isOn)
                    {
                        ClearAllRows();
                        if (isOn)
                        {
                            if (ANetModulesDataAtlas.formationInfo.formationInfoMapper.ContainsKey(2))
                            {
                                for (int i = 0; i < soldierRowUIList.Count; i++)
                                {
                                    soldierRowUIList[i].panelAdd.SetActive(true);
                                }

                                Dictionary<string, ExpeditionSoldier> soldiersDic = ConfirmFormation(ANetModulesDataAtlas.formationInfo.formationInfoMapper[2]);
                                FillSoldiers(soldiersDic, ViewConfirmExpeditionLogic.FillMode.Flexible);
                                OnExpeditionTroopChange();
                                ZaldeVexTools.MakeButtonNormal(uiNode.expeditionButton);
                            }
                        }
                    }
                    );
                    break;
                }
            case "btn_formation_3":
                {
                    uiNode.formation3 = dataBind.GetComponent<Toggle>();
                    uiNode.formation3.onValueChanged.AddListener(delegate(bool isOn)
                    {
                        ClearAllRows();
                        if (isOn)
                        {
                            if (ANetModulesDataAtlas.formationInfo.formationInfoMapper.ContainsKey(3))
                            {
                                for (int i = 0; i < soldierRowUIList.Count; i++)
                                {
                                    soldierRowUIList[i].panelAdd.SetActive(true);
                                }

                                Dictionary<string, ExpeditionSoldier> soldiersDic = ConfirmFormation(ANetModulesDataAtlas.formationInfo.formationInfoMapper[3]);
                                FillSoldiers(soldiersDic, ViewConfirmExpeditionLogic.FillMode.Flexible);
                                OnExpeditionTroopChange();
                                ZaldeVexTools.MakeButtonNormal(uiNode.expeditionButton);
                            }
                        }
                    }
                    );
                    break;
                }
        }

        yield break;
    }

    /// <summary>
    /// Runs after binding: fills the rows from a world troop or readies them for picking, then
    /// shows stamina or carried weight depending on the target.
    /// </summary>
    public override void StartEnd()
    {
        // A troop already on the map sends exactly its soldiers, so the add panels and formation
        // panel are hidden and the shortcut is greyed out.
        if (!selectFromHome)
        {
            for (int i = 0; i < soldierRowUIList.Count; i++)
            {
                soldierRowUIList[i].panelAdd.SetActive(false);
            }

            // Rebuilt from the shared list filled by SetExpeditionType; Add throws if two entries
            // share a soldierFixedId.
            expeditionSoldiersDic.Clear();

            for (int i = 0; i < expeditionSoldiersList.Count; i++)
            {
                // Each soldier's maximum is set to the count it already holds, so a row can only
                // lower its count, never go above the troop's size.
                expeditionSoldiersList[i].soldierMaxCount = expeditionSoldiersList[i].soldierCount;
                expeditionSoldiersDic.Add(expeditionSoldiersList[i].soldierFixedId, expeditionSoldiersList[i]);
            }

            // With no argument FillSoldiers keeps the current collections and places each soldier
            // with the Fixed mode default.
            FillSoldiers();

            ZaldeVexTools.MakeButtonNormal(uiNode.expeditionButton);
            ZaldeVexTools.MakeButtonGrey(uiNode.shortcutButton);
            uiNode.formationPanel.SetActive(false);
        }
        else
        {
            // From home the send button stays grey until soldiers are chosen, for example by a
            // formation toggle.
            ZaldeVexTools.MakeButtonGrey(uiNode.expeditionButton);
            ZaldeVexTools.MakeButtonNormal(uiNode.shortcutButton);
            uiNode.formationPanel.SetActive(true);
        }

        // Runs for both branches so march time, used capacity and weight match the rows before the
        // panels below are chosen.
        OnExpeditionTroopChange();

        // Union city targets count only for the Other, Mass and GoToMass types, and fortress and
        // camp targets only for Other; monster and ectype targets count for any type.
        bool isGetAllianceMass = ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UNION_CITY && expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other;
        bool isMonster = ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_MONSTER;
        bool isEcType = ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_ECTYPE;
        bool isFortress = ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_FORTRESS && expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other;
        bool isCamp = ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_CAMP && expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other;
        bool isAllianceMass = ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UNION_CITY && expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Mass;
        bool isAllianceTarget = ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UNION_CITY && expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_GoToMass;

        // These targets cost stamina instead of carrying loot, so the weight panel is swapped for
        // the stamina panel.
        if (isFortress
            || isAllianceMass
            || isGetAllianceMass
            || isMonster
            || isEcType
            || isCamp
            || isAllianceTarget)
        {
            uiNode.FuZhong.transform.parent.gameObject.SetActive(false);
            uiNode.TiLi.transform.parent.gameObject.SetActive(true);
            // Ectype targets use their own stamina cost; every other matching target uses the
            // monster cost.
            if (ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_ECTYPE)
            {
                uiNode.TiLi.text = GameConfig.StaminaCostFuBen.ToString();
            }
            else
            {
                uiNode.TiLi.text = GameConfig.StaminaCostMonster.ToString();
            }
        }
        else
        {
            uiNode.FuZhong.transform.parent.gameObject.SetActive(true);
            uiNode.TiLi.transform.parent.gameObject.SetActive(false);
            // Refreshes the weight again now that the weight panel is shown.
            RefreshDataBind("num_Weight");
        }
    }

    /// <summary>
    /// Picks soldiers automatically: the collection rules when gathering, either by type or by the
    /// collect flag, otherwise the battle rules, and then puts the result into the rows.
    /// </summary>
    public void AutoConfig()
    {
        List<RoleArmy> finals;
        if (ViewConfirmExpeditionLogic.expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_UnionCollect || isGoing2Collect)
        {
            finals = AutoConfigForCollection();
        }
        else
        {
            finals = AutoConfigForBattle();
        }
        FillFinals(finals);
    }

    /// <summary>
    /// Replaces every row with the given armies, giving each its preferred row, column 1, and a
    /// maximum equal to its count.
    /// </summary>
    private void FillFinals(List<RoleArmy> finals)
    {
        ClearAllRows();
        for (int i = 0; i < finals.Count; i++)
        {
            ExpeditionSoldier soldier = new ExpeditionSoldier();
            soldier.soldierFixedId = finals[i].ID;
            soldier.soldierMaxCount = soldier.soldierCount = finals[i].count;
            soldier.soldierRow = finals[i].preferredRow;
            soldier.soldierCol = 1;
            // Entries with count 0 are skipped, so they never take a row or appear in the
            // dictionary.
            if (soldier.soldierCount != 0)
            {
                // Add throws if two entries share an ID, so each army type must appear at most
                // once in the list.
                expeditionSoldiersDic.Add(soldier.soldierFixedId, soldier);
                OnSelectSoldier(soldier, ViewConfirmExpeditionLogic.FillMode.Flexible);
            }
        }
    }

    /// <summary>
    /// Gathers copies of the city's defending armies that qualify for a row, with preferredRow set
    /// on each copy.
    /// </summary>
    private List<RoleArmy> AutoConfigForCollection()
    {
        CityInfo cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];

        List<RoleArmy> roleArmies = new List<RoleArmy>();

        foreach (string armyType in cityInfo.roloArmyDic.Keys)
        {
            Dictionary<ZaldeVexConst.ArmyState, RoleArmy> roleArmyMapper = cityInfo.roloArmyDic[armyType];
            RoleArmy armyInfo;
            if (roleArmyMapper.TryGetValue(ZaldeVexConst.ArmyState.defend, out armyInfo))
            {
                Army armyItemInfo = ADataAtlasManager.GetDataWithTypeById<Army>(armyInfo.ID);
                // The row number is the first comma-separated part of the army's ID, so an ID such
                // as "2,..." belongs to row 2; int.Parse throws if that part is not a number.
                string[] idArr = armyItemInfo.id.Split(',');
                int row = int.Parse(idArr[0]);

                // Only rows 1 to 4, armies with soldiers left and a nonzero rank are kept.
                if (row >= 1 && row <= 4 && armyInfo.count > 0 && armyItemInfo.rank != 0)
                {
                    RoleArmy roleArmy = new RoleArmy(armyInfo);
                    roleArmy.preferredRow = row;

                    roleArmies.Add(roleArmy);
                }
            }
        }

        int marchCount = marchCountMax;
        List<RoleArmy> results = new List<RoleArmy>();
        
        return results;
    }

    /// <summary>
    /// Sorts the city's defending armies into four row buckets, then takes one army per row in row
    /// order and fits as many of it as the remaining capacity allows, using rank as the capacity
    /// per soldier.
    /// </summary>
    private List<RoleArmy> AutoConfigForBattle()
    {
        CityInfo cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];

        List<List<RoleArmy>> roleArmyBuckets = new List<List<RoleArmy>>();
        roleArmyBuckets.Add(new List<RoleArmy>());
        roleArmyBuckets.Add(new List<RoleArmy>());
        roleArmyBuckets.Add(new List<RoleArmy>());
        roleArmyBuckets.Add(new List<RoleArmy>());

        // Uses the same row, count and rank filter as the collection path.
        foreach (var armyTypeKV in cityInfo.roloArmyDic)
        {
            string armyType = armyTypeKV.Key;
            Dictionary<ZaldeVexConst.ArmyState, RoleArmy> roleArmyMapper = armyTypeKV.Value;
            RoleArmy armyInfo;
            if (roleArmyMapper.TryGetValue(ZaldeVexConst.ArmyState.defend, out armyInfo))
            {
                Army armyItemInfo = ADataAtlasManager.GetDataWithTypeById<Army>(armyInfo.ID);
                string[] idArr = armyItemInfo.id.Split(',');
                int row = int.Parse(idArr[0]);

                if (row >= 1 && row <= 4 && armyInfo.count > 0 && armyItemInfo.rank != 0)
                {
                    // Unlike the collection path, this writes preferredRow onto the RoleArmy held
                    // in the city data rather than onto a copy.
                    armyInfo.preferredRow = row;
                    roleArmyBuckets[row - 1].Add(armyInfo);
                }
            }
        }

        int marchCount = marchCountMax;

        List<RoleArmy> results = new List<RoleArmy>();

        for (int i = 0; i < roleArmyBuckets.Count; i++)
        {
            if (roleArmyBuckets[i].Count > 0)
            {
                // The last army added to the bucket is picked, so the choice follows the
                // enumeration order of the city's army dictionary.
                RoleArmy last = roleArmyBuckets[i].Last();
                Army armyItemInfo = ADataAtlasManager.GetDataWithTypeById<Army>(last.ID);
                RoleArmy picked = new RoleArmy(last);
                // Count is the smaller of what is available and the whole soldiers that fit. For
                // example 1000 capacity left, rank 3 and 500 available give min(500, 333) = 333,
                // leaving 1000 - 999 = 1; a next row of rank 2 then gets 1 / 2 = 0.
                picked.count = Mathf.Max(0, Mathf.Min(last.count, Mathf.Max(marchCount, 0) / armyItemInfo.rank));
                results.Add(picked);
                // A pick of 0 still enters the results, and FillFinals later skips it.
                marchCount -= picked.count * armyItemInfo.rank;
                for (int j = i + 1; j < roleArmyBuckets.Count; j++)
                {
                    roleArmyBuckets[j].Remove(last);
                }
            }
        }

        // The tip shows only when no row had a qualifying army at all; picks with a count of 0
        // still count as results here.
        if (results.Count == 0)
        {
            ACommonDialogUtils.Instance.ShowInternationalTip("noSoldiers", null, null, string.Empty);
        }

        return results;
    }

    /// <summary>
    /// Empties both soldier collections and every row and sets used capacity to 0, then
    /// recalculates march time, capacity text and weight.
    /// </summary>
    private void ClearAllRows()
    {
        expeditionSoldiersDic.Clear();
        expeditionSoldiersList.Clear();
        currentMarchCount = 0;
        needClearRow = -1;

        for (int i = 0; i < soldierRowUIList.Count; i++)
        {
            ClearRow(i);
        }

        // Called last so the bindings read the emptied rows.
        OnExpeditionTroopChange();
    }

    /// <summary>
    /// Returns a row's capacity to the budget and zeroes its bookkeeping. For example 50 soldiers
    /// at 3 capacity each take 150 off currentMarchCount and add 150 to remainder.
    /// </summary>
    private void ReleaseRow(ViewConfirmExpeditionLogic.SoldierRowUI soldierRow)
    {
        int used = soldierRow.soldierPrevCount * soldierRow.soldierPrevSpace;
        currentMarchCount -= used;
        remainder += used;
        soldierRow.soldierPrevSpace = soldierRow.soldierPrevCount = 0;
        soldierRow.soldierPrevWeight = 0f;
        soldierRow.soldierType = 0;
        // Once remainder has grown, the fill areas of the other rows are rescaled to show their
        // new room.
        ChangeEnableFillArea(soldierRow);
        OnExpeditionTroopChange();
    }

    /// <summary>
    /// Resets one row's panels to the empty state and zeroes its bookkeeping without changing
    /// currentMarchCount or remainder; the caller adjusts those.
    /// </summary>
    private void ClearRow(int rowIndex)
    {
        var soldierRow = soldierRowUIList[rowIndex];
        soldierRow.panelNumber.gameObject.SetActive(false);
        soldierRow.panelSelect.gameObject.SetActive(false);
        soldierRow.panelAdd.gameObject.SetActive(true);
        soldierRow.panelIcon.gameObject.SetActive(false);
        soldierRow.soldierPrevSpace = soldierRow.soldierPrevCount = 0;
        soldierRow.soldierPrevWeight = 0f;
        soldierRow.soldierType = 0;
    }

    /// <summary>
    /// Makes a new ExpeditionSoldier for every saved formation entry, keyed by soldierFixedId, with
    /// counts limited to what currently defends in the city; entries that cannot be met stay in the
    /// result with count 0.
    /// </summary>
    private Dictionary<string, ExpeditionSoldier> ConfirmFormation(Dictionary<string, ExpeditionSoldier> dictionary)
    {
        Dictionary<string, ExpeditionSoldier> results = new Dictionary<string, ExpeditionSoldier>();
        CityInfo cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];

        foreach (ExpeditionSoldier soldier in dictionary.Values)
        {
            // All edits below go to the new object, so the saved formation entry itself is not
            // changed.
            ExpeditionSoldier realSoldier = new ExpeditionSoldier(soldier);
            if (cityInfo.roloArmyDic.ContainsKey(realSoldier.soldierFixedId))
            {
                Dictionary<ZaldeVexConst.ArmyState, RoleArmy> armyMapper = cityInfo.roloArmyDic[realSoldier.soldierFixedId];
                RoleArmy armyInfo;
                if (armyMapper.TryGetValue(ZaldeVexConst.ArmyState.defend, out armyInfo))
                {
                    // With no defending soldiers left the count becomes 0, while the maximum keeps
                    // the value built from the saved entry.
                    if (armyInfo.count <= 0)
                    {
                        realSoldier.soldierCount = 0;
                        results.Add(realSoldier.soldierFixedId, realSoldier);
                    }
                    else
                    {
                        // The count is capped by what is available, and the maximum becomes the
                        // available amount; for example 800 saved with 500 defending gives count
                        // 500 and maximum 500.
                        realSoldier.soldierCount = Mathf.Min(realSoldier.soldierCount, armyInfo.count);
                        realSoldier.soldierMaxCount = armyInfo.count;
                        results.Add(realSoldier.soldierFixedId, realSoldier);
                    }
                }
                else
                {
                    // Without a defending state for the type, both count and maximum become 0.
                    realSoldier.soldierCount = 0;
                    realSoldier.soldierMaxCount = 0;
                    results.Add(realSoldier.soldierFixedId, realSoldier);
                }
            }
            else
            {
                // A type the city no longer holds is kept with count and maximum 0.
                realSoldier.soldierMaxCount = realSoldier.soldierCount = 0;
                results.Add(realSoldier.soldierFixedId, realSoldier);
            }
        }

        return results;
    }

    /// <summary>
    /// Optionally replaces both soldier collections with the given entries, then places each
    /// soldier from the shared list in order; used capacity restarts at 0 because the rows are
    /// placed again from scratch.
    /// </summary>
    private void FillSoldiers(
        Dictionary<string, ExpeditionSoldier> soldiersDic = null,
        ViewConfirmExpeditionLogic.FillMode fillMode = ViewConfirmExpeditionLogic.FillMode.Fixed)
    {
        currentMarchCount = 0;
        // With no argument the existing collections are kept, as StartEnd does after loading a
        // world troop.
        if (soldiersDic != null)
        {
            expeditionSoldiersDic.Clear();
            expeditionSoldiersList.Clear();
            foreach (string key in soldiersDic.Keys)
            {
                expeditionSoldiersDic.Add(key, soldiersDic[key]);
                expeditionSoldiersList.Add(expeditionSoldiersDic[key]);
            }
        }

        // The shared list is walked, so soldiers appear in the order they were added to it.
        foreach (ExpeditionSoldier soldier in expeditionSoldiersList)
        {   
            OnSelectSoldier(soldier, fillMode);
        }
    }

    public void OnSelectSoldier(ExpeditionSoldier expeditionSoldier, ViewConfirmExpeditionLogic.FillMode fillMode)
    {
    }

    /// <summary>
    /// Fills one row's icon panel from the army data of the row's soldier: icons, attack range,
    /// name and the rank stars.
    /// </summary>
    private void FillSoldierInfo(ViewConfirmExpeditionLogic.SoldierRowUI soldierRow)
    {
        Army soldierInfo = ADataAtlasManager.GetDataWithTypeById<Army>(soldierRow.expeditionSoldier.soldierFixedId);

        // Also registers the soldier's sound under its army ID.
        ASoundManager.AddAudioSourceWithSoundId(soldierInfo.id);

        Iconlist iconInfo = ADataAtlasManager.GetDataWithTypeById<Iconlist>(soldierInfo.id);

        Transform iconObj = soldierRow.panelIcon.transform;
        ZaldeVexTools.SetImageSprite(soldierRow.icon, iconInfo.uID);
        ZaldeVexTools.SetImageSprite(soldierRow.armyType, soldierInfo.id);

        Iconlist iconBGInfo = ADataAtlasManager.GetDataWithTypeById<Iconlist>(soldierInfo.id);
        ZaldeVexTools.SetImageSprite(soldierRow.iconBG, iconBGInfo.uID);
        // The attack range icon is found by prefixing the army ID with "attackRange_".
        string rangeId = "attackRange_" + soldierInfo.id;
        Iconlist iconRangeInfo = ADataAtlasManager.GetDataWithTypeById<Iconlist>(rangeId);
        ZaldeVexTools.SetImageSprite(soldierRow.attackRange, iconRangeInfo.uID);

        // All three stars start with the gold sprite here; the blocks below choose how many are
        // shown and may swap the sprite.
        Iconlist soldierLVBGIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>("soldierLVBg");

        ZaldeVexTools.SetImageSprite(soldierRow.levelBG.GetComponent<MyImage>(), soldierLVBGIcon.uID);
        ZaldeVexTools.SetImageSprite(soldierRow.level1.GetComponent<MyImage>(), "soldierLVgold");
        ZaldeVexTools.SetImageSprite(soldierRow.level2.GetComponent<MyImage>(), "soldierLVgold");
        ZaldeVexTools.SetImageSprite(soldierRow.level3.GetComponent<MyImage>(), "soldierLVgold");

        // The rank blocks run in sequence and later ones override earlier ones: rank 3 or more
        // shows three stars, rank 2 two, rank 1 one.
        if (soldierInfo.rank > 2)
        {
            soldierRow.levelBG.SetActive(true);
            soldierRow.level3.SetActive(true);
            soldierRow.level2.SetActive(true);
            soldierRow.level1.SetActive(true);
        }

        if (soldierInfo.rank <= 2)
        {
            soldierRow.levelBG.SetActive(true);
            soldierRow.level3.SetActive(false);
            soldierRow.level2.SetActive(true);
            soldierRow.level1.SetActive(true);
        }

        // For rank 1 the block above already hid the third star, and this one hides the second,
        // leaving one.
        if (soldierInfo.rank <= 1)
        {
            soldierRow.levelBG.SetActive(true);
            soldierRow.level2.SetActive(false);
            soldierRow.level1.SetActive(true);
        }

        // Rank 0 and below shows all three stars again with a different sprite.
        if (soldierInfo.rank <= 0)
        {
            soldierRow.level3.gameObject.SetActive(true);
            soldierRow.level2.gameObject.SetActive(true);
            soldierRow.level1.gameObject.SetActive(true);
            ZaldeVexTools.SetImageSprite(soldierRow.level1.GetComponent<MyImage>(), "soldierLVyin");
            ZaldeVexTools.SetImageSprite(soldierRow.level2.GetComponent<MyImage>(), "soldierLVyin");
            ZaldeVexTools.SetImageSprite(soldierRow.level3.GetComponent<MyImage>(), "soldierLVyin");
        }

        // Rank -1 overrides the block above: the stars are hidden and the background sprite is
        // replaced.
        if (soldierInfo.rank == -1)
        {
            Iconlist resourceLVBGIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>("soldierLVGoldBg");
            var lvBg = soldierRow.levelBG.GetComponent<MyImage>();
            lvBg.gameObject.SetActive(true);
            ZaldeVexTools.SetImageSprite(lvBg, resourceLVBGIcon.uID);

            soldierRow.level3.gameObject.SetActive(false);
            soldierRow.level2.gameObject.SetActive(false);
            soldierRow.level1.gameObject.SetActive(false);
        }

        // The name is taken from the localized text keyed by the army ID.
        soldierRow.soldierName.text = RedAlertTools.GetStringContentSafe(soldierInfo.id);
    }

    /// <summary>
    /// Applies a slider move to the capacity budget and writes the accepted count back through
    /// prevCount. Growth is taken in full only while it costs less than what remains; otherwise
    /// only whole soldiers that fit are added. For example with space 2, prevCount 10 and remainder
    /// 7, moving to 20 adds 3 soldiers, leaving remainder 1 and prevCount 13.
    /// </summary>
    private void OnSliderValueChanged(ViewConfirmExpeditionLogic.SoldierRowUI soldierRow, float value, int space, ref int prevCount)
    {
        // The slider value is cut to a whole soldier count.
        int currentCount = (int)value;
        // The change in capacity, which is negative when the slider moves down.
        int offset = (currentCount - prevCount) * space;

        // No change in count: only the input field text is synced back to the current count.
        if (offset == 0)
        {
            soldierRow.inputField.text = prevCount.ToString();
            return;
        }

        // An increase exactly equal to remainder falls through to the last branch, which gives the
        // same result; with space 2 and remainder 6, +3 soldiers ends at remainder 0.
        if (0 < offset && offset < remainder)
        {
            remainder -= offset;
            prevCount = currentCount;
            currentMarchCount += offset;
        }
        else if (offset < 0)
        {
            // Subtracting a negative offset gives capacity back, so a drop of 5 soldiers at space
            // 2 adds 10 to remainder.
            remainder -= offset;
            prevCount = currentCount;
            currentMarchCount += offset;
        }
        else
        {
            offset = remainder;

            // Whole soldiers that still fit in what remains; any leftover smaller than one
            // soldier's space stays in remainder.
            int finalSoldierCount = remainder / space;
            remainder -= finalSoldierCount * space;
            remainder = Mathf.Max(remainder, 0);
            prevCount = prevCount + finalSoldierCount;
            currentMarchCount += finalSoldierCount * space;
        }

        // The other rows' fill areas are rescaled first, then the slider and text are set to the
        // accepted count, which may be lower than the value the player dragged to.
        ChangeEnableFillArea(soldierRow);
        soldierRow.slider.value = prevCount;
        soldierRow.inputField.text = prevCount.ToString();
        OnExpeditionTroopChange();
    }

    /// <summary>
    /// For every row other than the one given, scales the fill area to the share of the slider the
    /// row could reach with the current remainder. For example with value 10, remainder 7, space 2
    /// and max 40, it reaches (10 + 3) / 40 = 0.325.
    /// </summary>
    public void ChangeEnableFillArea(ViewConfirmExpeditionLogic.SoldierRowUI soldierRow)
    {
        for (int i = 0; i < soldierRowUIList.Count; i++)
        {
            ViewConfirmExpeditionLogic.SoldierRowUI currentSoldierRow = soldierRowUIList[i];

            // Empty rows have space 0 and are skipped, which also keeps the division below from
            // dividing by zero.
            if (currentSoldierRow != soldierRow && currentSoldierRow.soldierPrevSpace != 0)
            {
                // A slider with maximum 0 gets an empty fill area instead of a division by zero.
                if (currentSoldierRow.slider.maxValue == 0f)
                {
                    currentSoldierRow.enableFillArea.localScale = new Vector3(0f, 1f, 1f);
                }
                else
                {
                    // remainder / soldierPrevSpace is integer division, so only whole extra
                    // soldiers count toward the reach.
                    float ratio = (currentSoldierRow.slider.value + remainder / currentSoldierRow.soldierPrevSpace)
                                  / currentSoldierRow.slider.maxValue;
                    // Clamped to 0..1 so the fill never passes the slider's ends.
                    ratio = Mathf.Min(ratio, 1f);
                    ratio = Mathf.Max(ratio, 0f);
                    currentSoldierRow.enableFillArea.localScale = new Vector3(ratio, 1f, 1f);
                }
            }
        }
    }

    /// <summary>
    /// Recalculates march time from the soldiers with a count above zero, then refreshes the march
    /// time, capacity and weight bindings.
    /// </summary>
    protected void OnExpeditionTroopChange()
    {
        calCategorySoldier.Clear();
        // From home the counts come from the row input fields and the start is the city's tile;
        // for a world troop the stored counts and the shared start tile are used.
        if (selectFromHome)
        {
            if (expeditionSoldiersDic.Count != 0)
            {
                foreach (KeyValuePair<string, ExpeditionSoldier> keyValue in expeditionSoldiersDic)
                {
                    ExpeditionSoldier expeditionSoldier = keyValue.Value;
                    int soldierCount = expeditionSoldier.soldierCount;
                    int row = expeditionSoldier.soldierRow;
                    // Entries outside rows 1 to 4 keep the count stored on them, as in
                    // UpdateExpeditionSoldiers.
                    if (row >= 1 && row <= 4)
                    {
                        // Text that does not parse gives 0, leaving that soldier out of the time
                        // calculation.
                        int.TryParse(soldierRowUIList[row - 1].inputField.text, out soldierCount);
                    }

                    if (soldierCount > 0)
                    {
                        calCategorySoldier.Add(keyValue.Key);
                    }
                }

                // These locals shadow the endTile field; the time uses the city tile and the
                // current target directly.
                int pos = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position;
                Vector2 startTile = MapTool.Position2Coordinate(pos);
                Vector2 endTile = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
                marchTime = (int)WorldExpeditionLine.GetExpeditionTime(startTile, endTile, calCategorySoldier);
                // With no soldier above zero the time is forced to 0 whatever the calculation
                // returned.
                if (calCategorySoldier.Count == 0)
                {
                    marchTime = 0;
                }

                RefreshDataBind("time_Marching_time");
            }
            else
            {
                marchTime = 0;
                RefreshDataBind("time_Marching_time");
            }
        }
        else
        {
            foreach (ExpeditionSoldier item in expeditionSoldiersList)
            {
                if (item.soldierCount > 0)
                {
                    calCategorySoldier.Add(item.soldierFixedId);
                }
            }

            // The world troop starts from the shared start tile rather than from the city.
            Vector2 startTile = ANetModulesDataAtlas.startTile;
            Vector2 endTile = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
            marchTime = (int)WorldExpeditionLine.GetExpeditionTime(startTile, endTile, calCategorySoldier);
            RefreshDataBind("time_Marching_time");
        }

        // Refreshed on every path so the capacity text and weight follow each change of the rows.
        RefreshDataBind("num_Army_cap");
        RefreshDataBind("num_Weight");
    }

    /// <summary>
    /// Called by the max-count notification while the view is enabled: recalculates the cap, then
    /// rebuilds remainder from it so the rows' reach matches the new budget.
    /// </summary>
    private void OnMarchMaxCountChanged()
    {
        RecalculateMarchCountMax();
        RefreshDataBind("num_Army_cap");
        // For example a new max of 5000 with 1200 used leaves 3800 free.
        remainder = marchCountMax - currentMarchCount;
        // Each call skips the row it is given, so calling it for every row rescales all rows' fill
        // areas.
        for (int i = 0; i < soldierRowUIList.Count; i++)
        {
            ChangeEnableFillArea(soldierRowUIList[i]);
        }
    }

    /// <summary>
    /// Writes the arrival time, which is the server time plus marchTime, into the stored text; with
    /// marchTime 0 it shows zero time, with no live instance it does nothing, and it returns false
    /// in every case.
    /// </summary>
    public static bool UpdateArrivedTimeEveryFrame(GameTimer timer)
    {
        if (Instance != null)
        {
            if (Instance.marchTime == 0)
            {
                Instance.uiNode.arrivedTime.text = RATime.SecondsAsFormattedString(0);
            }
            else
            {
                DateTime date = Global.serverTime.AddSeconds(Instance.marchTime);
                Instance.uiNode.arrivedTime.text = RATime.DateTimeAsFormattedString(date);
            }
        }

        return false;
    }

    /// <summary>
    /// Re-runs the four buff bindings so each button's grey state follows the current buff flags.
    /// </summary>
    public void RefreshBuff()
    {
        RefreshDataBind("btn_buff1");
        RefreshDataBind("btn_buff2");
        RefreshDataBind("btn_buff3");
        RefreshDataBind("btn_buff4");
    }

    /// <summary>
    /// Sets the capacity budget from the expedition type; every branch is capped by or falls back
    /// to the city's own max march count, except ruins, whose cap comes from the ruins data.
    /// </summary>
    public void RecalculateMarchCountMax()
    {
        // A mass is capped by the smaller of the city max and the space from the WarLobby
        // building, for example min(3000, 2000) = 2000.
        if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Mass)
        {
            int jiJieSpace = 0;
            BuildingInfo buildingInfo = ZaldeVexTools.GetBuildingInfoWithBuildingId("WarLobby");
            jiJieSpace = ViewDetailLogic.GetJiJieSpace(buildingInfo);
            // A space of 0 is taken as no limit from the building, so the city max applies alone.
            if (jiJieSpace == 0)
            {
                marchCountMax = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].maxMarchCount;
            }
            else
            {
                marchCountMax = Mathf.Min(
                    ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].maxMarchCount,
                    jiJieSpace);
            }
        }
        else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_GoToMass)
        {
            // Joining a mass is capped by the room left in the union battle as well as by the city
            // max.
            int space = ANetModulesDataAtlas.unionBattleInfo.GetRemainingSpace();
            marchCountMax = Mathf.Min(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].maxMarchCount, space);
        }
        else if (expeditionType == ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Ruins)
        {
            // Ruins use their own point limit only when the selected object is a dungeon; any
            // other object falls back to the city max.
            WorldDungeon worldDungeon = ANetModulesDataAtlas.currentWorldObject as WorldDungeon;
            if (worldDungeon == null)
            {
                marchCountMax = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].maxMarchCount;
            }
            else
            {
                Ruins ruinsInfo = ADataAtlasManager.GetDataWithTypeById<Ruins>(worldDungeon.fixedID);
                marchCountMax = ruinsInfo.maxPoint;
            }
        }
        else
        {
            marchCountMax = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].maxMarchCount;
        }
    }

    /// <summary>
    /// Sets the static instance again when taken from a pool, since Awake does not run then.
    /// </summary>
    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after the base despawn so static callbacks such as UpdateArrivedTimeEveryFrame
        // stop touching a pooled view.
        instance = null;
    }
}
