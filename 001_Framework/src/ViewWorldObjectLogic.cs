/*
 * Drives the info dialog shown when an object on the world map is selected. On enable it copies
 * the selected object from ANetModulesDataAtlas, highlights its tile and picks that object's
 * module list from config data. ExecuteModules then evaluates each module's condition and tags the
 * matching button slots with module IDs, and BindModule wires those buttons. StartEnd fills
 * whichever panel matches the object's type, using widgets that BindOnAwake cached into the nested
 * UINode by data-bind key. The live instance is kept in a static field, which the static per-frame
 * timer callbacks read and which is cleared on despawn, and closing the dialog refreshes the
 * object and removes the map highlight.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Framework;



/// <summary>
/// Overrides the data-bind view hooks of UIViewDataBind. Widget lookup happens once in BindOnAwake,
/// per-object button wiring in BindModule, and per-object text in StartEnd, which also runs again
/// whenever the user name changes.
/// </summary>
public class ViewWorldObjectLogic : UIViewDataBind
{
	/// <summary>
	/// Written into all four resource output labels before any per-resource value is filled in, so
	/// a resource with no entry in the config shows zero and not text left over from the previous
	/// object.
	/// </summary>
	public const string STRING_ZERO = "0";

	/// <summary>
	/// Set in Awake and OnSpawn and cleared in OnDeSpawn; the static Update...EveryFrame callbacks
	/// and the closed handler check it for null before touching the view.
	/// </summary>
	private static ViewWorldObjectLogic instance = null;


	/// <summary>
	/// Holds widget references for every panel the dialog can show. Nearly all fields are filled by
	/// BindOnAwake from data-bind keys; a field whose key is missing from the prefab stays null,
	/// and any StartEnd branch that writes to it then needs that key to exist.
	/// </summary>
	public class UINode
	{
		public GameObject panelTitle;

		public GameObject resourcePointPanel;
		public GameObject tagPanel;
		/// <summary>
		/// Bound from the "Panel_addedbtn" key; hidden by several StartEnd branches together with
		/// addButton.
		/// </summary>
		public GameObject addedButton;
		/// <summary>
		/// Not set by BindOnAwake: BindModule assigns it only while binding the atlas_CoordCollect
		/// module, by searching the whole view for a child named "btn_add", so StartEnd branches
		/// that hide it rely on that module having been bound.
		/// </summary>
		public GameObject addButton;
		/// <summary>
		/// Found by a deep search under the Panel_defense bind for a child named "btn_add_city" at
		/// awake time.
		/// </summary>
		public GameObject addDefenseButton;
        public GameObject buildingInfoPanel;

        public GameObject myTroopPanel;
        public GameObject otherTroopPanel;

        public GameObject cityPanel;
		/// <summary>
		/// Assigned in BindModule for atlas_CoordCollect by a deep search from the view root for
		/// "btn_add_city", the same child name used for addDefenseButton but searched from a
		/// different starting point.
		/// </summary>
		public GameObject cityFavoriteButton;
		public Text cityState;
		public GameObject cityPanel1;
		public GameObject cityPanel2;
		public GameObject cityPanel3;
		public GameObject cityPanel4;
		public Text cityInfo1Title;
		public Text cityInfo2Title;
		public Text cityInfo1;
		public Text cityInfo2;
		public Text cityInfo3;
		public Text cityInfo4;
        public Text cityResource1;
        public Text cityResource2;
        public Text cityResource3;
        public Text cityResource4;

		public GameObject barrackPanel;
		public Text barrackCoordinate;
		/// <summary>
		/// Reassigned at the start of every StartEnd call from the "Panel_1_btn_add_city" bind,
		/// then shown or hidden by whether the tile is already a favorite.
		/// </summary>
		public GameObject barrackFavoriteButton;
		public Text barrackState;
		public Text barracksName;
		public Text barrackInfo1;
		public Text barrackInfo2;


		public GameObject otherPanel;

		public MyImage tagIcon;

		public MyImage resourceIcon;
		public Text resourceCount;
		public Text resourceCoordinate;
		public Text resourceName;

		public Text otherCoordinate;

		public Text myTroopCoordinate;

		public Text unionText;

		public Text heroNameText;
		public MyImage unionIcon;
		public Text otherTroopTime;

        public GameObject defensePanel;
		public Text defenseCoordinate;
		public Text defenseName;
		public Text defenseUnionShortName;
		public Text defenseTroopCount;
		public Text defenseTroopRebirth;
        public Text defenseHPTitle;
		public Text defenseHP;
		public Text defenseAddHP;
        public Text defenseAddHP2;
		public Text defenseFire;

        public GameObject playerCityPanel;
        public Text playerCityCoordinate;
        public Text playerCityName;
        public Text playerCityFight;
        public Text playerCityUnionShortName;
        public Text playerCityUnionName;
        public Text playerCityOfficialName;
        public MyImage playerCityUnionFlag;
        public GameObject playerCityAlliancePanel;
        public GameObject playerCityNoAlliancePanel;
        public Button playerCityAddButton;


		public Text resouceFieldName;
		public Text resouceFieldCoordinate;

		public Text foodOutput;
		public Text metalOutput;
        public Text oilOutput;
		public Text alloyOutput;

		public Text textTimer;
		public Text textLT;
		public Text textLB;
		public Text textRT;
		public Text textRB;
		public Text monsterName;
		public Text monsterExistTimer;
		public Text cityName;
		public Text cityCoordinate;
        public GameObject panelMonster;
		public GameObject panelGiveUp;
		public GameObject panelCancel;
		public GameObject panelUnionTag;
		public GameObject panelNewInfoGroup;
		public MyImage monsterImage;
        public GameObject panelResourceGroup;
		public Slider durabilitySlider;
        public Text durabilityText;
	}

    /// <summary>
    /// True from the start of OnEnable until the dialog's opened event fires; a dummy object clears
    /// it at once because that path never opens any UI.
    /// </summary>
    public static bool isOpening = false;
    //待机状态
    public static bool isReady = false;
    /// <summary>
    /// Read, not written, in this class: when false, ExecuteModules hides the whole button group
    /// and returns before tagging any module, and the resource-field branch of StartEnd shows the
    /// out-of-sight tip instead of timers.
    /// </summary>
    public static bool isInView = true;
    public static Vector2 hitCoordinate = -Vector2.one;

    /// <summary>
    /// Set by FillWorldObjectModules from the object's GetName, or for empty land from the
    /// "clearing" string content.
    /// </summary>
    public string coordinateName = null;
    /// <summary>
    /// Captured from FavoriteIconID at the end of FillWorldObjectModules for every object type that
    /// reaches it.
    /// </summary>
    public string coordinateIconID = null;
	/// <summary>
	/// Copied from ANetModulesDataAtlas.currentWorldObject on each OnEnable. Most methods use this
	/// copy, but several click handlers and timer callbacks read the atlas field directly, and the
	/// move-castle handlers replace the atlas field with the main castle, so the two can differ
	/// afterwards.
	/// </summary>
	public WorldBaseObject currentWorldObject = null;

	public static string timerID = null;
	/// <summary>
	/// Prefix chosen in StartEnd from the NPC city's state and prepended to the countdown by
	/// UpdateUnionCityTimerEveryFrame; static, so it keeps the last city's prefix until StartEnd
	/// picks another.
	/// </summary>
	public static string unionCityTimerTip = string.Empty;

    // data
    protected Dictionary<WorldObjectType, string> moduleDic = new Dictionary<WorldObjectType, string>();

    /// <summary>
    /// One per view instance; filled once per awake and reused every time the pooled dialog is
    /// enabled for a new object.
    /// </summary>
    public UINode uiNode = new UINode();

    /// <summary>
    /// Formatted per-resource output strings built in the NPC-city branch of StartEnd from the
    /// city's resbuff entries; they keep the last city's values until overwritten.
    /// </summary>
    string foodOutputValue = null;
    string metalOutputValue = null;
    string oilOutputValue = null;
    string allayOutputValue = null;


    /// <summary>
    /// Unity creates MonoBehaviours itself, so the private constructor only keeps other code from
    /// calling new; the live object is reached through Instance.
    /// </summary>
    private ViewWorldObjectLogic()
	{
	}

	/// <summary>
	/// Returns the static field as is, so it is null before the first Awake and between OnDeSpawn
	/// and the next OnSpawn.
	/// </summary>
	static public ViewWorldObjectLogic Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Returning true pairs this view with the BindOnAwake override below, which caches all UINode
	/// widgets at awake time and not on each enable.
	/// </summary>
	protected override bool IsBindOnAwake
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Returned as false to the base view class.
	/// </summary>
	protected override bool IsBindOverrited
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Unity entry point for the first load; OnSpawn repeats the instance assignment for pooled
	/// reuse.
	/// </summary>
	public override void Awake()
	{
		// Assigned before base.Awake so that anything the base awake reaches, such as BindOnAwake,
		// already sees a non-null Instance.
		instance = this;
		base.Awake();
		// Built after the base awake; the table is only read later, in FillWorldObjectModules
		// during OnEnable.
		InitializeModuleTable();
	}

	/// <summary>
	/// Registers the opened, begin-close and closed handlers on the dialog. It is called from
	/// OnSpawn, so each spawn registers one more set of these handlers.
	/// </summary>
	void AddDialogListeners()
	{
		// Opening has finished here, so isOpening is cleared and player input is turned on.
		dialog.AddOpened(delegate(Dialog d)
	    {
			isOpening = false;
			ZaldeVexTools.SetPlayerInput(true);
		});

		// Shows again the HUD distance label that InitializeUI hid when the dialog opened.
		dialog.AddBeginClose(delegate (Dialog d) 
		{
            ViewHUDLogic.Instance.SetDistanceLabelVisibility(true);
        });

		// On close the object refreshes its own UI first, then expedition lines drop their
		// selection arrow, then the map highlight and arrow are removed if no HUD-hiding dialog is
		// open.
		dialog.AddClosed(delegate (Dialog d)
		{
			// refresh resource and building list etc.
			currentWorldObject.RefreshUI();

			// A PATH object must be a WorldExpeditionLine, otherwise the cast below throws; the
			// "select" child of its army is the arrow shown while it is selected.
			if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_PATH)
			{
				WorldExpeditionLine wl = (WorldExpeditionLine)currentWorldObject;

				// Both the army and its transform are checked because the army may already be gone
				// when the dialog closes.
				if (wl.lineArmy != null && wl.lineArmy.transform != null)
				{
					Transform selctArrow = wl.lineArmy.transform.FindChild("select");
					if (selctArrow != null)
						selctArrow.gameObject.SetActive(false);
				}
			}

	        // open dialogs
	        if (ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
	        {
	            // If this view's dialog is already in the middle of opening again, the handler
	            // returns before clearing, so the newly opening dialog keeps its tile highlight
	            // and arrow.
	            if (instance != null && instance.GetComponent<Dialog>().isOpenning)
	                return;
	            // Runs only when openedHideHUDDialogDic is empty, so a dialog that hides the HUD
	            // keeps the map highlight while it is open.
	            ATiledMap.Instance.CancelHighlight();
	            ATiledMap.Instance.CancelArrow();
	        }
        });
	}

	/// <summary>
	/// Runs every time the pooled dialog is shown. Order matters: InitializeUI highlights the tile,
	/// FillWorldObjectModules tags the button binds with module IDs that BindModule later switches
	/// on, and only then is base.OnEnable called.
	/// </summary>
	public override void OnEnable()
	{
		isOpening = true;
		isReady = false;
		// The local copy is taken once here; a later change to the atlas field does not update
		// currentWorldObject until the next enable.
		currentWorldObject = ANetModulesDataAtlas.currentWorldObject;

        // Subscribed before the dummy check, so a dummy object also subscribes; Destroy removes
        // both handlers.
        ANotifications.OnUserNameChangedHandler += OnUserNameChanged;
        ANotifications.OnExpeditionChangedHandler += OnExpeditionChanged;
		// A dummy object gets no highlight, no modules and no base enable: isOpening is cleared
		// and the method returns at once.
		if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_DUMMY)
		{
			isOpening = false;
			return;
		}

		InitializeUI();
		FillWorldObjectModules();
		base.OnEnable();

		// Refreshes the data binding of the object's occupation label, when it has one, after the
		// base view has enabled.
		if (currentWorldObject.worldUICompoent != null)
		{
			currentWorldObject.worldUICompoent.RefreshDataBind();
		}
		
        // The coroutine waits until opening has finished before setting a follow position.
        StartCoroutine(SetFollow());
    }

    /// <summary>
    /// Reruns all of StartEnd, which also rereads favorites, the alliance target and ownership, so
    /// the displayed names pick up the new user name.
    /// </summary>
    void OnUserNameChanged()
    {
        StartEnd();
    }

    /// <summary>
    /// Closes the dialog when an expedition with battle type 0, 1, 3 or 4 targets the shown tile.
    /// For example a troop whose targetPosition equals the position of the tile at tilePos, with
    /// battle type 3, closes it; the same troop with type 2 leaves it open.
    /// </summary>
    private void OnExpeditionChanged(WorldExpeditionTroop expeditionTroop, byte battleType)
    {
        // Uses the atlas object, not the local copy, and converts its tile coordinate to the same
        // integer position form as targetPosition.
        int position = MapTool.Coordinate2Position(ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos);
        if (battleType == 0 || battleType == 1 || battleType == 3 || battleType == 4)
        {
            if (expeditionTroop.targetPosition == position)
            {
                AUIManager.CloseDialog(dialog);
            }
        }
    }

    /// <summary>
    /// Removes the two notification handlers that OnEnable added.
    /// </summary>
    public override void Destroy()
    {
        ANotifications.OnUserNameChangedHandler -= OnUserNameChanged;
        ANotifications.OnExpeditionChangedHandler -= OnExpeditionChanged;
    }


    /// <summary>
    /// Clears any old highlight before highlighting the new tile, so only the selected tile is
    /// highlighted; the distance label stays hidden until the dialog begins to close.
    /// </summary>
    void InitializeUI()
	{
		ATiledMap.Instance.CancelHighlight();

		ATiledMap.Instance.HighlightSelectedTile(currentWorldObject.linkedTile.tilePos);
		ATiledMap.Instance.CancelArrow();
        ViewHUDLogic.Instance.SetDistanceLabelVisibility(false); 

		// Turns the direct child btnGroupBg back on at every enable, because some StartEnd
		// branches deactivate a child with that name.
		SetModulesVisible();
	}

#region 初始化模块的数据

	/// <summary>
	/// 存储通用模块
	/// </summary>
	protected void InitializeModuleTable()
	{
		// Cleared first because Dictionary.Add throws on a duplicate key, which would happen if
		// this ran twice on the same instance.
		moduleDic.Clear();

		// Values are Worldbuilding record ids read in FillWorldObjectModules. The types mapped to
		// an empty string have their own branch that takes the module list from elsewhere, so
		// their empty id is never looked up.
		moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_EMPTY_LAND, "free");
        moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_ROLE_CITY, "base");
        moduleDic.Add(WorldObjectType.MAP_CELL_GARRISON, "garrison");
        // Resource fields take their module list from the Resourcefield record matching type and
        // level, not from Worldbuilding.
        moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_RESOURCE, ""); //资源点模块列表
		moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_CITY_MOVE, "basemove");
		moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_FORTRESS, "fortress");
		moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_CAMP, "barracks");
        moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_UNION_CITY, "city");
        moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_UINON_WAREHOUSE, "alliancedepot");
        moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_UINON_SATELLITE, "satellite");
        moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_UINON_RESOURCE, "");
        moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_UINON_TOWER, "");
        moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_UINON_NUCLEARSILO, "");
        moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_UINON_OTHER, "");
        moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_PATH, "team");
        moduleDic.Add(WorldObjectType.MAP_CELL_TYPE_MONSTER, "monster");
	}
		
	/// <summary>
	/// Chooses where the object's module list comes from by its type, sets coordinateName and
	/// coordinateIconID, and hands the list to ExecuteModules. For a type that has no branch of its
	/// own, the final else finds its list only through moduleDic.
	/// </summary>
	protected void FillWorldObjectModules()
	{
        // Starts empty; ExecuteModules fills it with the names of the modules whose condition is
        // true.
        List<string> actualModuleList = new List<string>();

        List<string> allModuleList = null;

        // Empty land uses the list of the "free" building record and takes its name from the
        // "clearing" string content.
        if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_EMPTY_LAND)
        {
            Vector2 pos = currentWorldObject.linkedTile.tilePos;
            Worldbuilding data = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>("free");
            allModuleList = data.moduleList;
            Stringcontent str = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("clearing");
            coordinateName = str.content;
        }
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESIST ||
           currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_MYSTERY_LAND)
        {
            // These two types reuse the "free" module list; StartEnd later hides the button group
            // for both of them.
            Worldbuilding data = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>("free");
            allModuleList = data.moduleList;
        }
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE)
		{
			// The object must be a WorldResourceField for this cast to succeed.
			WorldResourceField wf = (WorldResourceField)currentWorldObject;
			Resourcefield resourceData = new Resourcefield();

			// Linear scan over every Resourcefield record; the first one whose type and level both
			// match is used. If none matches, the freshly constructed Resourcefield is used as it
			// is.
			Dictionary<string, DataBase> resourceModules = ADataAtlasManager.GetOriginalDataWithType<Resourcefield>();
			foreach (DataBase value in resourceModules.Values)
			{
				Resourcefield v = (Resourcefield)value;
				// For example a field of type X at level 3 picks the record with type X and level
				// 3, and a record of type X at level 2 is skipped.
				if (v.type == wf.resourceFieldType && v.level == wf.level)
				{
					resourceData = v;
					break;
				}
			}
            coordinateName = wf.GetName();
            allModuleList = resourceData.moduleList;
		}
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UINON_RESOURCE)
        {
            // Union buildings each take their module list from the Worldbuilding record keyed by
            // the object's own dataKey, not from moduleDic.
            WorldUnionResourceField wu = (WorldUnionResourceField)currentWorldObject;
            Worldbuilding wdata = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(wu.dataKey);
            allModuleList = wdata.moduleList;
            coordinateName = currentWorldObject.GetName();
        }
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UINON_TOWER)
        {
            WorldUnionDefenseBuilding wu = (WorldUnionDefenseBuilding)currentWorldObject;
            Worldbuilding wdata = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(wu.dataKey);
            allModuleList = wdata.moduleList;
            coordinateName = currentWorldObject.GetName();
        }
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UINON_NUCLEARSILO)
        {
            WorldUnionNuclearSilo wu = (WorldUnionNuclearSilo)currentWorldObject;
            Worldbuilding wdata = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(wu.dataKey);
            allModuleList = wdata.moduleList;
            coordinateName = currentWorldObject.GetName();
        }
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UNION_DETECTOR)
        {
            WorldUnionBaseBuilding wu = (WorldUnionBaseBuilding)currentWorldObject;
            Worldbuilding wdata = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(wu.dataKey);
            allModuleList = wdata.moduleList;
            coordinateName = currentWorldObject.GetName();
        }
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UINON_SATELLITE)
		{
			WorldUnionSatellite wf = (WorldUnionSatellite)currentWorldObject;
			Worldbuilding wdata = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(wf.dataKey);
            allModuleList = wdata.moduleList;
            coordinateName = currentWorldObject.GetName();
        }
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UINON_OTHER)
        {
            WorldObjectUnionOther wf = (WorldObjectUnionOther)currentWorldObject;
            Worldbuilding wdata = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(wf.dataKey);
            allModuleList = wdata.moduleList;
            coordinateName = currentWorldObject.GetName();
        }
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_GARRISON) //驻地
        {
            WorldStrongHold garrison = (WorldStrongHold)currentWorldObject;
            Worldbuilding wdata = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(garrison.dataKey);
            allModuleList = wdata.moduleList;
            coordinateName = currentWorldObject.GetName();
        }
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_ECTYPE) //地下城
        {
            // Hides the dungeon's "feixiu_namebg" bind on the map while the dialog is open and
            // shows it again on close. Each opening adds one more closed handler, and the captured
            // logic is null-checked in case the map object is gone by then.
            if (currentWorldObject.linkedTransform != null)
            {
                WorldObjectCommonEventLogic logic = currentWorldObject.linkedTransform.GetComponent<WorldObjectCommonEventLogic>();
                logic.GetDataBind("feixiu_namebg").gameObject.SetActive(false);
                dialog.AddClosed(delegate
                {
                    if (logic != null)
                    {
                        logic.GetDataBind("feixiu_namebg").gameObject.SetActive(true);
                    }
                });
            }

            // The module list comes from the Ruins record keyed by fixedID, whose field is named
            // modulelist.
            WorldDungeon wd = (WorldDungeon)currentWorldObject;
            Ruins info = ADataAtlasManager.GetDataWithTypeById<Ruins>(wd.fixedID);
            allModuleList = info.modulelist;
            coordinateName = currentWorldObject.GetName();
        }
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UNION_CITY) //npc城市
        {
            // Same hide-and-restore pattern as the dungeon, using the "npccity_namebg" bind of the
            // NPC city.
            if (currentWorldObject.linkedTransform != null)
            {
                WorldObjectCommonEventLogic logic = currentWorldObject.linkedTransform.GetComponent<WorldObjectCommonEventLogic>();
                logic.GetDataBind("npccity_namebg").gameObject.SetActive(false);
                dialog.AddClosed(delegate
                {
                    if (logic != null)
                    {
                        logic.GetDataBind("npccity_namebg").gameObject.SetActive(true);
                    }
                });
            }

            // The module list comes from the object's own GetModuleList, only when the type is a
            // key in moduleDic, which UNION_CITY is.
            if (moduleDic.ContainsKey(currentWorldObject.objectType))
            {
                allModuleList = currentWorldObject.GetModuleList();
            }
            coordinateName = currentWorldObject.GetName();

        }//要塞,营地
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_FORTRESS || 
			     currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_CAMP || 
			     currentWorldObject.objectType == WorldObjectType.MAP_CELL_GARRISON)
        {
            // Hides the object's occupation label while the dialog covers it and shows it again
            // when the dialog closes.
            if (currentWorldObject.worldUICompoent != null)
            {
                ViewOccupationLabelLogic label = currentWorldObject.worldUICompoent;
                label.gameObject.SetActive(false);
                dialog.AddClosed(delegate
                {
                    if (label != null)
                    {
                        label.gameObject.SetActive(true);
                    }
                });
            }

            // Fortress maps to "fortress" and camp to "barracks" in moduleDic; the Worldbuilding
            // record with that id supplies the list.
            if (moduleDic.ContainsKey(currentWorldObject.objectType))
			{
				string modulename = moduleDic[currentWorldObject.objectType];
				Worldbuilding data = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(modulename);
				allModuleList = data.moduleList;
			}
            coordinateName = currentWorldObject.GetName();
        }
		else
		{
			// The generic path, for example ROLE_CITY maps to "base", PATH to "team" and MONSTER
			// to "monster".
			if (moduleDic.ContainsKey(currentWorldObject.objectType))
			{
				string modulename = moduleDic[currentWorldObject.objectType];
				Worldbuilding data = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(modulename);
				allModuleList = data.moduleList;
			}
            coordinateName = currentWorldObject.GetName();
        }
        // Read for every type that reaches here, after the branch above has set coordinateName.
        coordinateIconID = currentWorldObject.FavoriteIconID();
        ExecuteModules(allModuleList, actualModuleList);
    }

    /// <summary>
    /// Each entry has the form name:expression, with optional quotes. It is split on ':' and quotes
    /// are removed, and the expression is evaluated and must yield a bool. An entry such as
    /// "atlas_occupy":"cond" keeps atlas_occupy only if cond is true.
    /// </summary>
    protected void ExecuteModules(List<string> allModuleList, List<string> actualModuleList)
    {
        // Only parts 0 and 1 of the split are used, so only the text between the first and second
        // colon is evaluated; an expression must therefore contain no colon of its own.
        for (int i = 0; i < allModuleList.Count; i++)
        {
            string moduleData = allModuleList[i];
            string[] moduleExpression = moduleData.Split(':');
            string expression = moduleExpression[1].Replace("\"", "");

            bool isOpen = (bool)ProtoExpression.ExecuteExpression(expression);

            if (isOpen)
            {
                actualModuleList.Add(moduleExpression[0].Replace("\"", ""));
            }
        }

        // Deactivates every child of btnGroupBg except "di", clearing whatever button group was
        // active for the previous object before the new one is chosen.
        Transform moduleGroupTransform = transform.FindChild("btnGroupBg");
        for (int i = 0; i < moduleGroupTransform.childCount; i++)
        {
            Transform child = moduleGroupTransform.GetChild(i);

            // "di" is kept active here; the branch of StartEnd for another player's troop hides it
            // separately.
            if (child.name != "di")
            {
                child.gameObject.SetActive(false);
            }
        }


        // When the object is out of view the button group is hidden and the method returns before
        // tagging any bind, so no module buttons get wired.
        DataBind buttonGroupPanel = GetDataBind("buttonGroupPanel");
        if (isInView == false)
        {
            buttonGroupPanel.gameObject.SetActive(false);
            return;
        }
        else
        {
            buttonGroupPanel.gameObject.SetActive(true);
        }

        Transform groupPanel = null;
        // The number of active modules picks the layout: with 3 active modules "panel_group3" is
        // shown. With 0 or more than 7, no group is shown and nothing is tagged.
        int moduleCount = actualModuleList.Count;
        if (moduleCount >= 1 && moduleCount <= 7)
        {
            groupPanel = GetDataBind("panel_group" + moduleCount).transform;
        }
        else
        {
            return;
        }


        groupPanel.gameObject.SetActive(true);
        // Reversed so that the last active module goes into child 0. For [a, b, c] child 0 gets c,
        // child 1 gets b and child 2 gets a.
        actualModuleList.Reverse();

        List<DataBind> moduleBinds = new List<DataBind>();
        for (int i = 0; i < actualModuleList.Count; i++)
        {
            // Slot i of the chosen group must exist for every module, so panel_groupN needs at
            // least N children. Inactive binds are included so hidden parts of a slot are tagged
            // too.
            DataBind[] allBinds = groupPanel.GetChild(i).GetComponentsInChildren<DataBind>(true);

            for (int j = 0; j < allBinds.Length; j++)
            {
                DataBind b = allBinds[j];

                // A bind with a Button becomes a module bind carrying the module ID, which
                // BindModule later switches on.
                if (b.GetComponent<Button>() != null)
                {
                    b.isModule = true;
                    b.moduleID = actualModuleList[i];
                    moduleBinds.Add(b);
                }
                else if (b.Text != null)
                {
                    // A text bind in the same slot gets the module ID as its string ID, so its
                    // label comes from the same ID as the button.
                    b.isString = true;
                    b.stringID = actualModuleList[i];
                }
            }
        }
        // 装配模块中的按钮图标
        for (int i = 0; i < moduleBinds.Count; i++)
        {
            // Icons are set only after all slots are tagged, one per button bind collected above.
            SetModuleIcon(moduleBinds[i]);
        }

    }

    /// <summary>
    /// Hides the direct child btnGroupBg; the counterpart of SetModulesVisible.
    /// </summary>
    protected void SetModulesInVisible()
    {
        Transform moduleGroupTransform = transform.FindChild("btnGroupBg");

        moduleGroupTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called from InitializeUI on every enable.
    /// </summary>
    protected void SetModulesVisible()
    {
        Transform moduleGroupTransform = transform.FindChild("btnGroupBg");

        moduleGroupTransform.gameObject.SetActive(true);
    }

    /// <summary>
    /// Yields one frame at a time until the dialog stops opening, then pins the dialog to the
    /// tile's world position if the object has no linked transform; an object with a transform gets
    /// no follow position here.
    /// </summary>
    IEnumerator SetFollow()
    {
        while (dialog.isOpenning)
            yield return null;

        // Reads the atlas object at the moment opening has finished, not the copy taken in
        // OnEnable.
        Transform followTransform = ANetModulesDataAtlas.currentWorldObject.linkedTransform;
        Vector3 position = ANetModulesDataAtlas.currentWorldObject.linkedTile.worldPosition;
        if (followTransform == null)
        {
            dialog.SetFollow(position, true);
        }
    }

    #endregion

    #region 生命周期

    /// <summary>
    /// Left empty; this view does no work at the start of binding.
    /// </summary>
    public override void StartBegin()
    {
    }

    /// <summary>
    /// Maps each data-bind key to a UINode field by taking the matching component or game object;
    /// keys not listed are ignored. GetComponent returns null when the component is absent, which
    /// leaves the field null.
    /// </summary>
    public override void BindOnAwake(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // The "hp" slider and "hp_precent" text both show durability, filled in StartEnd from
            // currentDurability and maxDurability.
            case "hp":
                uiNode.durabilitySlider = dataBind.GetComponent<Slider>();
                break;
            case "hp_precent":
                uiNode.durabilityText = dataBind.GetComponent<Text>();
                break;
            case "resourceGroup":
                uiNode.panelResourceGroup = dataBind.gameObject;
                break;
            case "monster":
                uiNode.monsterImage = dataBind.GetComponent<MyImage>();
				break;
			// "Panel_1_biaoji" is cached here and is also toggled by key in StartEnd, depending on
			// whether the object is the alliance target.
			case "Panel_1_biaoji":
                uiNode.panelUnionTag = dataBind.gameObject;
                break;
            case "Panel_1_name":
				uiNode.resouceFieldName = dataBind.GetComponent<Text>();
                break;
			case "Panel_1_coordinate":
				uiNode.resouceFieldCoordinate = dataBind.GetComponent<Text>();
                break;
			case "food_num":
				uiNode.foodOutput = dataBind.GetComponent<Text>();
				break;
			case "metal_num":
				uiNode.metalOutput = dataBind.GetComponent<Text>();
				break;
            case "oil_num":
                uiNode.oilOutput = dataBind.GetComponent<Text>();
                break;
			case "alloy_num":
				uiNode.alloyOutput = dataBind.GetComponent<Text>();
                break;
			case "Panel_1_tips_type1":
				uiNode.textTimer = dataBind.GetComponent<Text>();
				break;
			case "type2_name":
				uiNode.textLT = dataBind.GetComponent<Text>();
				break;
			case "type2_union":
				uiNode.textRT = dataBind.GetComponent<Text>();
				break;
			case "type2_Might":
				uiNode.textLB = dataBind.GetComponent<Text>();
				break;
			case "type2_defenders":
				uiNode.textRB = dataBind.GetComponent<Text>();
				break;
			case "Panel_3_name":
				uiNode.monsterName = dataBind.GetComponent<Text>();
				break;
			case "Panel_3_time":
				uiNode.monsterExistTimer = dataBind.GetComponent<Text>();
                break;
			case "new_infp_Panel_3":
				uiNode.panelMonster = dataBind.gameObject;
				break;
            case "new_info_group_GiveUp_panel":
				uiNode.panelGiveUp = dataBind.gameObject;
				break;
            case "new_info_group_Cancel_panel":
				uiNode.panelCancel = dataBind.gameObject;
				break;
            case "new_infp_group":
				uiNode.panelNewInfoGroup = dataBind.gameObject;
                break;
            case "otherTroops_time":
				uiNode.otherTroopTime = dataBind.GetComponent<Text>();
                break;
			case "panel_title":
				uiNode.panelTitle = dataBind.gameObject;
                break;
            case "Panel_ResPoint":
				uiNode.resourcePointPanel = dataBind.gameObject;
				break;
			case "ResPoint_icon":
				uiNode.resourceIcon = dataBind.GetComponent<MyImage>();
				break;
			case "Panel_other":
				uiNode.otherPanel = dataBind.gameObject;
				break;
			case "Panel_barracks":
				uiNode.barrackPanel = dataBind.gameObject;
				break;
			case "Panel_barracks_Coordinate":
				uiNode.barrackCoordinate = dataBind.GetComponent<Text>();
				break;
			case "barracksstate":
				uiNode.barrackState = dataBind.GetComponent<Text>();
				break;
			case "barracksname":
				uiNode.barracksName = dataBind.GetComponent<Text>();
				break;
			case "barracksinfotime1":
				uiNode.barrackInfo1 = dataBind.GetComponent<Text>();
				break;
			case "barracksinfonum2":
				uiNode.barrackInfo2 = dataBind.GetComponent<Text>();
				break;
			case "ResPoint_Coordinate":
				uiNode.resourceCoordinate = dataBind.GetComponent<Text>();
				break;
			case "ResPoint_name":
				uiNode.resourceName = dataBind.GetComponent<Text>();
				break;
			case "Panel_other_Coordinate":
				uiNode.otherCoordinate = dataBind.GetComponent<Text>();
                break;
			case "building_info":
				uiNode.buildingInfoPanel = dataBind.gameObject;
				break;
			case "Panel_myTroops":
				uiNode.myTroopPanel = dataBind.gameObject;
				break;
			case "myTroops_coordinate":
				uiNode.myTroopCoordinate = dataBind.GetComponent<Text>();
				break;
			case "Panel_otherTroops":
				uiNode.otherTroopPanel = dataBind.gameObject;
				break;
			case "Panel_city":
				uiNode.cityPanel = dataBind.gameObject;
				break;
			case "Panel_city_Coordinate":
				uiNode.cityCoordinate = dataBind.GetComponent<Text>();
				break;
			case "cityname":
				uiNode.cityName = dataBind.GetComponent<Text>();
				break;
			case "citystate":
				uiNode.cityState = dataBind.GetComponent<Text>();
				break;
			case "panel_info1":
				uiNode.cityPanel1 = dataBind.gameObject;
				break;
			case "panel_info2":
				uiNode.cityPanel2 = dataBind.gameObject;
				break;
			case "panel_info3":
				uiNode.cityPanel3 = dataBind.gameObject;
				break;
			case "panel_info4":
				uiNode.cityPanel4 = dataBind.gameObject;
				break;
			case "cityinfo1":
				uiNode.cityInfo1Title = dataBind.GetComponent<Text>();
				break;
			case "cityinfo2":
				uiNode.cityInfo2Title = dataBind.GetComponent<Text>();
				break;
			case "cityinfotime1":
				uiNode.cityInfo1 = dataBind.GetComponent<Text>();
				break;
			case "cityinfonum2":
				uiNode.cityInfo2 = dataBind.GetComponent<Text>();
				break;
			case "cityinfonum3":
				uiNode.cityInfo3 = dataBind.GetComponent<Text>();
				break;
			case "cityinfotime4":
				uiNode.cityInfo4 = dataBind.GetComponent<Text>();
				break;
            case "iconnum1":
                uiNode.cityResource1 = dataBind.GetComponent<Text>();
                break;
            case "iconnum2":
                uiNode.cityResource2 = dataBind.GetComponent<Text>();
                break;
            case "iconnum3":
                uiNode.cityResource3 = dataBind.GetComponent<Text>();
                break;
            case "iconnum4":
                uiNode.cityResource4 = dataBind.GetComponent<Text>();
                break;
            case "guildIcon":
				uiNode.unionIcon = dataBind.GetComponent<MyImage>();
				break;
			case "guildName":
				uiNode.unionText = dataBind.GetComponent<Text>();
				break;
     		case "heroName":
				uiNode.heroNameText = dataBind.GetComponent<Text>();
				break;
			case "Panel_tag":
				uiNode.tagPanel = dataBind.gameObject;
				break;
			case "image_tag":
				uiNode.tagIcon = dataBind.GetComponent<MyImage>();
				break;
			case "Panel_addedbtn":
				uiNode.addedButton = dataBind.gameObject;
				break;
            case "Panel_defense":
                uiNode.defensePanel = dataBind.gameObject;
                // Besides the panel itself, caches its "btn_add_city" descendant as the defense
                // add button.
                uiNode.addDefenseButton = ZaldeVexTools.FindDeepChild(dataBind.transform, "btn_add_city").gameObject;
				break;
            case "Panel_defense_Coordinate":
                uiNode.defenseCoordinate = dataBind.GetComponent<Text>();
                break;
            case "defensename":
                uiNode.defenseName = dataBind.GetComponent<Text>();
                break;
            case "defensestate":
                uiNode.defenseUnionShortName = dataBind.GetComponent<Text>();
                break;
            case "defenseinfonum3":
                uiNode.defenseTroopCount = dataBind.GetComponent<Text>();
                break;
            case "defenseinfotime4":
                uiNode.defenseTroopRebirth = dataBind.GetComponent<Text>();
                break;
            case "defenseinfo1":
                uiNode.defenseHPTitle = dataBind.GetComponent<Text>();
                break;
            case "defenseinfotime1":
                uiNode.defenseHP = dataBind.GetComponent<Text>();
                break;
            case "defenseinfotimeadd1":
                uiNode.defenseAddHP = dataBind.GetComponent<Text>();
                break;
            case "defenseinfonumadd2":
                uiNode.defenseAddHP2 = dataBind.GetComponent<Text>();
                break;
			case "defenseinfonum2":
                uiNode.defenseFire = dataBind.GetComponent<Text>();
				break;
            case "Panel_mycity":
                uiNode.playerCityPanel = dataBind.gameObject;
                // Besides the panel, caches the Button of its "btn_add_barracks" descendant.
                uiNode.playerCityAddButton = ZaldeVexTools.FindDeepChild(dataBind.transform, "btn_add_barracks").GetComponent<Button>();
                break;
            case "panel_noalliance":
                uiNode.playerCityNoAlliancePanel = dataBind.gameObject;
                break;
            case "panel_alliance":
                uiNode.playerCityAlliancePanel = dataBind.gameObject;
                break;
            case "image_allianceflag":
                uiNode.playerCityUnionFlag = dataBind.GetComponent<MyImage>();
                break;
            case "myfightnum":
                uiNode.playerCityFight = dataBind.GetComponent<Text>();
                break;
            case "myname":
                uiNode.playerCityName = dataBind.GetComponent<Text>();
                break;
            case "Panel_mycity_Coordinate":
                uiNode.playerCityCoordinate = dataBind.GetComponent<Text>();
                break;
            case "myofficial":
                uiNode.playerCityOfficialName = dataBind.GetComponent<Text>();
                break;
            case "text_allianceSX":
                uiNode.playerCityUnionShortName = dataBind.GetComponent<Text>();
                break;
            case "text_allianceName":
                uiNode.playerCityUnionName = dataBind.GetComponent<Text>();
                break;
            // The remaining-resource label that UpdateResourceFieldEveryFrame rewrites each frame.
            case "ResPoint_number":
                uiNode.resourceCount = dataBind.GetComponent<Text>();
                break;
        }
    }

    #endregion

    #region 界面在未显示之前将数据绑定到界面上

    /// <summary>
    /// Yields a single 0 and binds nothing; all data is filled by BindOnAwake and StartEnd.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        yield return 0;
	}

    #endregion

    #region 普通模块

    /// <summary>
    /// 将模块的事件绑定到按钮上
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        // Each case wires one module ID to its button. Most add a click listener, but
        // atlas_occupation, atlas_occupation1 and atlas_occupation_troops do their work at bind
        // time and add no listener, and the monster, sweep, train and collect cases set shared
        // flags at bind time and add a listener on top.
        switch (dataBind.moduleID)
        {
			// Several modules only close the world modules dialog by name.
			case "CityPost":
				button.onClick.AddListener(() =>
                    {
                        AUIManager.CloseDialog("modulesDialogWorld");
                    });
                break;
            case "appointment":
                // Only for a player city: stores the owner's joyId for the kingdom member view;
                // other objects leave joyID unchanged.
                button.onClick.AddListener(() =>
                    {
					    WorldPlayerCity playerCity = ANetModulesDataAtlas.currentWorldObject as WorldPlayerCity;
					    if (playerCity != null)
					    {
						    ViewKingdomMemberLogic.joyID = playerCity.ownplayerInfo.joyId;
					    }
                    });
                break;
            // Expeditions start from the player's main castle.
            case "atlas_occupybattle":
                button.onClick.AddListener(() =>
                    {
                        ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
                        ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other);
                    });
                break;
            // Tag and cancel-tag run the same code: both close the dialog and record the tile's
            // integer position as the union target.
            case "alliance_tag":
                button.onClick.AddListener(() =>
                    {
                        AUIManager.CloseDialog("modulesDialogWorld");
                        ANetModulesDataAtlas.unionTarget = MapTool.Coordinate2Position(ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos);
                    });
                break;
            // Identical to alliance_tag.
            case "alliance_tag_cancel":
                button.onClick.AddListener(() =>
                    {
                        AUIManager.CloseDialog("modulesDialogWorld");
                        ANetModulesDataAtlas.unionTarget = MapTool.Coordinate2Position(ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos);
                    });
                break;
            case "removal_cancel":
                button.onClick.AddListener(() =>
                    {
                        AUIManager.CloseDialog("modulesDialogWorld");
                    });
                break;
            case "fortress_detail":
                button.onClick.AddListener(() =>
                    {
                        AUIManager.CloseDialog("modulesDialogWorld");
                    });
                break;
            case "atlas_dekaron":
                button.onClick.AddListener(() =>
                    {
                        AUIManager.CloseDialog("modulesDialogWorld");
                    });
                break;
            // GetRuinsTroop must return a troop, since its dataBaseId is read straight away.
            case "atlas_withdraw":
                button.onClick.AddListener(() =>
                    {
                        ANetModulesDataAtlas.retreatTroops = currentWorldObject.GetRuinsTroop();
                        ANetModulesDataAtlas.selectedTroopID = ANetModulesDataAtlas.retreatTroops.dataBaseId;
                        AUIManager.CloseDialog("modulesDialogWorld");
                    });
                break;
            // All ruins variants share one expedition type.
            case "atlas_ruins":
            case "atlas_ruins_type1":
            case "atlas_ruins_type2":
            case "atlas_ruins_type3":
            case "atlas_ruins_type4":
            case "atlas_ruins_type5":
                button.onClick.AddListener(() =>
                    {
                        ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Ruins);
                    });
                break;
            // The object must be a WorldExpeditionLine. The chained assignment stores the same
            // expedition in the adapter and in the atlas, and the timer ID is the troop's database
            // id as text.
            case "atlas_troopsexpedite":
                button.onClick.AddListener(() =>
                    {
                        WorldExpeditionLine wf = (WorldExpeditionLine)ANetModulesDataAtlas.currentWorldObject;
                        ViewAccelerateExpeditionAdapter.worldExpeditionTroop = ANetModulesDataAtlas.selectedExpeditionTroop = wf.linkExpedition;
                        ANetModulesDataAtlas.selectedTroopID = wf.linkExpedition.troopDataBaseId;
                        ViewAccelerateExpeditionLogic.timerID = wf.linkExpedition.troopDataBaseId.ToString();
                    });
                break;
            // Sets selectedJoyID to 0 for the user's own objects and to the owner's joyId
            // otherwise; comeFromUnion is cleared on every click.
            case "atlas_userdetails":
                button.onClick.AddListener(() =>
                    {
                        // For example, when the city owner's joyId equals the user's own joyId the
                        // result is 0; any other owner stores that owner's id.
                        if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_ROLE_CITY)
                        {
                            WorldPlayerCity ownerCity = currentWorldObject as WorldPlayerCity;
                            if (ownerCity != null)
                            {
                                if (ownerCity.ownplayerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
                                {
                                    ANetModulesDataAtlas.selectedJoyID = 0;
                                }
                                else
                                {
                                    ANetModulesDataAtlas.selectedJoyID = ownerCity.ownplayerInfo.joyId;
                                }
                            }
                        }
                        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE)
                        {

                            // Resource fields decide ownership by GetBelong, and take another
                            // owner's id from the current tile detail info.
                            WorldResourceField field = currentWorldObject as WorldResourceField;
                            TileDetailInfo info = ANetModulesDataAtlas.currentTileDetailInfo;

                            if (field != null)
                            {
                                if (field.GetBelong() == WorldBaseObject.WorldObjectBelong.mine)
                                {
                                    ANetModulesDataAtlas.selectedJoyID = 0;
                                }
                                else
                                {
                                    ANetModulesDataAtlas.selectedJoyID = info.ownerInfo.joyId;
                                }
                            }
                        }
                        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_PATH)
                        {
                            // A path takes the leader troop's player; with no leader troop the
                            // selection is 0.
                            WorldTroop wt = currentWorldObject.GetLeaderTroop();
                            if (wt != null)
                            {
                                long joyId = wt.playerArmy.playerInfo.joyId;
                                if (joyId == ANetModulesDataAtlas.userInfo.joyId)
                                {
                                    ANetModulesDataAtlas.selectedJoyID = 0;
                                }
                                else
                                {
                                    ANetModulesDataAtlas.selectedJoyID = joyId;
                                }
                            }
                            else
                            {
                                ANetModulesDataAtlas.selectedJoyID = 0;
                            }
                        }

                        // Object types not handled above leave selectedJoyID as it was.
                        ANetModulesDataAtlas.comeFromUnion = false;
                    });
                break;
            case "atlas_troopsdetails":
                button.onClick.AddListener(() =>
                    {
                        AUIManager.CloseDialog("modulesDialogWorld");
                        WorldExpeditionLine wf = (WorldExpeditionLine)ANetModulesDataAtlas.currentWorldObject;
                        ANetModulesDataAtlas.selectedExpeditionTroop = wf.linkExpedition;
                        ANetModulesDataAtlas.selectedTroopID = wf.linkExpedition.troopDataBaseId;
                    });
                break;
			// The only place addButton and cityFavoriteButton are assigned, both by deep search
			// from the view root.
			case "atlas_CoordCollect":
				uiNode.addButton = ZaldeVexTools.FindDeepChild(transform, "btn_add").gameObject;
				uiNode.cityFavoriteButton = ZaldeVexTools.FindDeepChild(transform, "btn_add_city").gameObject;
				button.onClick.AddListener(OnClickFavoriteCoord);
				break;
            // 土地探索
            case "atlas_occupy":
			// Land occupation and land battle reuse the generic attack handler.
			case "atlas_land_occupy":
			case "atlas_land_battle":
				button.onClick.AddListener(OnShowAttackingDialog);
                break;
            // Runs at bind time, while the dialog is opening, not on click: start tile, expedition
            // type and collect flags are set as soon as this module is bound.
            case "atlas_occupation":
            case "atlas_occupation1":
                // myMainCastle must exist, since its tilePos is read directly.
                ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
                ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other);
                // A natural field marks the expedition as going to collect its resource type; an
                // owned field clears both flags. A non-resource object leaves both flags as they
                // were.
                WorldResourceField occupationField = ANetModulesDataAtlas.currentWorldObject as WorldResourceField;
                if (occupationField != null)
                {
                    if (occupationField.GetBelong() == WorldBaseObject.WorldObjectBelong.natural)
                    {
                        ViewConfirmExpeditionLogic.isGoing2Collect = true;
                        ViewConfirmExpeditionLogic.resourceType = occupationField.resourceFieldType;
                    }
                    else
                    {
                        ViewConfirmExpeditionLogic.isGoing2Collect = false;
                        ViewConfirmExpeditionLogic.resourceType = string.Empty;
                    }
                }
                break;
            // The start tile and collect flags are set at bind time, and the expedition type is
            // set later on click.
            case "atlas_monster_battle":
                ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
                WorldResourceField monsterField = ANetModulesDataAtlas.currentWorldObject as WorldResourceField;
                if (monsterField != null)
                {
                    if (monsterField.GetBelong() == WorldBaseObject.WorldObjectBelong.natural)
                    {
                        ViewConfirmExpeditionLogic.isGoing2Collect = true;
                        ViewConfirmExpeditionLogic.resourceType = monsterField.resourceFieldType;
                    }
                    else
                    {
                        ViewConfirmExpeditionLogic.isGoing2Collect = false;
                        ViewConfirmExpeditionLogic.resourceType = string.Empty;
                    }
                }
                button.onClick.AddListener(OnShowAttackMonsterDialog);
                break;
            // Same bind-time setup as atlas_monster_battle, with the sweep type set on click.
            case "atlas_sweep":
                ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
                WorldResourceField sweetpField = ANetModulesDataAtlas.currentWorldObject as WorldResourceField;
                if (sweetpField != null)
                {
                    if (sweetpField.GetBelong() == WorldBaseObject.WorldObjectBelong.natural)
                    {
                        ViewConfirmExpeditionLogic.isGoing2Collect = true;
                        ViewConfirmExpeditionLogic.resourceType = sweetpField.resourceFieldType;
                    }
                    else
                    {
                        ViewConfirmExpeditionLogic.isGoing2Collect = false;
                        ViewConfirmExpeditionLogic.resourceType = string.Empty;
                    }
                }
                button.onClick.AddListener(OnShowSweptDialog);
                break;
            // Same bind-time setup, with the train type set on click.
            case "atlas_train":
                ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
                WorldResourceField trainField = ANetModulesDataAtlas.currentWorldObject as WorldResourceField;
                if (trainField != null)
                {
                    if (trainField.GetBelong() == WorldBaseObject.WorldObjectBelong.natural)
                    {
                        ViewConfirmExpeditionLogic.isGoing2Collect = true;
                        ViewConfirmExpeditionLogic.resourceType = trainField.resourceFieldType;
                    }
                    else
                    {
                        ViewConfirmExpeditionLogic.isGoing2Collect = false;
                        ViewConfirmExpeditionLogic.resourceType = string.Empty;
                    }
                }
                button.onClick.AddListener(OnShowTrainDialog);
                break;
            // Same bind-time setup, with the collect type set on click.
            case "atlas_collection":
                ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
                WorldResourceField collectField = ANetModulesDataAtlas.currentWorldObject as WorldResourceField;
                if (collectField != null)
                {
                    if (collectField.GetBelong() == WorldBaseObject.WorldObjectBelong.natural)
                    {
                        ViewConfirmExpeditionLogic.isGoing2Collect = true;
                        ViewConfirmExpeditionLogic.resourceType = collectField.resourceFieldType;
                    }
                    else
                    {
                        ViewConfirmExpeditionLogic.isGoing2Collect = false;
                        ViewConfirmExpeditionLogic.resourceType = string.Empty;
                    }
                }
                button.onClick.AddListener(OnShowCollectDialog);
                break;
            // Same as atlas_occupation: all work happens at bind time and no click listener is
            // added.
            case "atlas_occupation_troops":
                ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
                ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other);
                WorldResourceField occupationField1 = ANetModulesDataAtlas.currentWorldObject as WorldResourceField;
                if (occupationField1 != null)
                {
                    if (occupationField1.GetBelong() == WorldBaseObject.WorldObjectBelong.natural)
                    {
                        ViewConfirmExpeditionLogic.isGoing2Collect = true;
                        ViewConfirmExpeditionLogic.resourceType = occupationField1.resourceFieldType;
                    }
                    else
                    {
                        ViewConfirmExpeditionLogic.isGoing2Collect = false;
                        ViewConfirmExpeditionLogic.resourceType = string.Empty;
                    }
                }
                break;
            // Normal move of the main castle.
            case "atlas_removal":
                button.onClick.AddListener(OnShowMoveCastleDialog);
                break;
            // Item-based move, handled by the high variant.
            case "atlas_item_removal":
                button.onClick.AddListener(OnShowMoveCastleDialogHigh);
                break;
            // Only records expedition type and start tile on click.
            case "atlas_fortbuild":
                button.onClick.AddListener(OnShowFortressDialog);
                break;
            // Only records expedition type and start tile on click.
            case "atlas_garrison":
                button.onClick.AddListener(OnShowGarssionDialog);
                break;
            // Four battle IDs share the generic attack handler.
            case "atlas_battle":
			case "atlas_battle_oil":
            case "atlas_battle_alloy":
			case "atlas_base_battle":
                button.onClick.AddListener(OnShowAttackingDialog);
                break;
            // currentCityId must be a key of cityDic, since the indexer is used directly; the city
            // center becomes the current building before the dialog closes.
            case "switch2city":
                button.onClick.AddListener(() =>
                    {
                        ANetModulesDataAtlas.currentBuilding = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].GetCityCenter();
                        AUIManager.CloseDialog("modulesDialogWorld");
                    });
                break;
            // Marks that the union building list is entered from the map.
            case "p_NCityFunction":
                button.onClick.AddListener(OnShowUnionCityFunction);
                break;
            // Stores the object's name as the argument for the confirmation text.
            case "p_removeResFields":
                button.onClick.AddListener(OnShowDisCardUnionResoure);
                break;
            case "p_cancelRemoveResFields":
                button.onClick.AddListener(OnShowCancelDiscardUnionObject);
                break;
            case "p_collectResFields":
                button.onClick.AddListener(OnShowUnionResourceOccupation);
                break;
            // GetLeaderTroop must return a troop, since its dataBaseId is read straight away.
            case "atlas_return":
                button.onClick.AddListener(() =>
                    {
                        ANetModulesDataAtlas.retreatTroops = ANetModulesDataAtlas.currentWorldObject.GetLeaderTroop();
                        ANetModulesDataAtlas.selectedTroopID = ANetModulesDataAtlas.retreatTroops.dataBaseId;
                        AUIManager.CloseDialog("modulesDialogWorld");
                    });
                break;
            // Sets propType to 2 before storing the expedition and its troop id, then sets the
            // props view title.
            case "atlas_troopsrecall":
                button.onClick.AddListener(() =>
                    {
                        // The object must be a WorldExpeditionLine for the cast below.
                        ANetModulesDataAtlas.propType = 2;
                        WorldExpeditionLine wf = (WorldExpeditionLine)ANetModulesDataAtlas.currentWorldObject;
                        ANetModulesDataAtlas.selectedExpeditionTroop = wf.linkExpedition;
                        ANetModulesDataAtlas.selectedTroopID = wf.linkExpedition.troopDataBaseId;
                        ViewUsePropsLogic.SetTitle(ZaldeVexTools.GetStringContentFormat("recall_troops_shop"));
                    });
                break;
            // Same city-center lookup as switch2city, but the dialog is left open.
            case "atlas_citygain":
                button.onClick.AddListener(() =>
                    {
                        ANetModulesDataAtlas.currentBuilding = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].GetCityCenter();
                    });
                break;
            // Only sets the start tile to the main castle on click.
            case "atlas_citymassatk":
                button.onClick.AddListener(() =>
                    {
                        ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
                    });
                break;
        }
    }

    /// <summary>
    /// Resolves the button icon in two lookups: the Module record gives an icon ID, and the
    /// Iconlist record gives the folder and uID that the sprite is loaded from. It is written into
    /// the "sign" child of the button.
    /// </summary>
    void SetModuleIcon(DataBind dataBind)
    {
        string id = dataBind.moduleID;
        // A Module record must exist for every active module ID, since iconID is read without a
        // null check.
        Module data = ADataAtlasManager.GetDataWithTypeById<Module>(id);
        string iconId = data.iconID;

        // A missing Iconlist entry leaves the button's current sprite unchanged.
        Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(iconId);
        if (icon == null)
        {
            return;
        }
        Sprite s = AResource.LoadSpriteFromPrefab(icon.foldername, icon.uID);

        // Each module button needs a direct child named "sign" carrying a MyImage.
        MyImage tmImage = dataBind.transform.FindChild("sign").GetComponent<MyImage>();
        tmImage.sprite = s;
    }

    #endregion

    #region 动态数据

    /// <summary>
    /// Fills the panel for the current object. It first sets the favorite and alliance-target
    /// toggles, then takes the first matching branch by object type. The union building branch
    /// tests the runtime class, not objectType, and comes after the NPC city branch.
    /// </summary>
    public override void StartEnd()
    {
        // Looked up again on every call, since StartEnd reruns whenever the user name changes.
        uiNode.barrackFavoriteButton = GetDataBind("Panel_1_btn_add_city").gameObject;
        FavoriteCoordinate cor;
        // A favorite tile hides the add button and shows the tag panel; any other tile does the
        // opposite.
        if (AWorldMapLogic.instance.IsMyFavorite(currentWorldObject.linkedTile.tilePos, out cor))
        {
            uiNode.barrackFavoriteButton.SetActive(false);
            uiNode.tagPanel.SetActive(true);
        }
        else
        {
            uiNode.barrackFavoriteButton.SetActive(true);
            uiNode.tagPanel.SetActive(false);
        }
        // When the object is the current alliance target the cancel panel is shown in place of the
        // tag panel.
        if (ZaldeVexTools.AllianceTargetCurrentWorldObj())
        {
            GetDataBind("Panel_1_quxiao").gameObject.SetActive(true);
            GetDataBind("Panel_1_biaoji").gameObject.SetActive(false);
        }
        else
        {
            GetDataBind("Panel_1_quxiao").gameObject.SetActive(false);
            GetDataBind("Panel_1_biaoji").gameObject.SetActive(true);
        }
        // The detail info of the selected tile, used for ownership, defenders, timers and
        // durability below.
        TileDetailInfo tileInfo = ANetModulesDataAtlas.currentTileDetailInfo;

        UnionMemberInfo userUnion = UnionInfo.UserUnion.GetUserSelf();

        // True only when the user has a union member record whose rank equals 1; it gates the
        // union tag panel in the resource, NPC city and player city branches.
        bool bHighRankUalion = (userUnion != null && UnionInfo.UserUnion.GetUserSelf().rank == 1);

        // Hidden by default; only the resource, NPC city and player city branches show it again.
        uiNode.panelNewInfoGroup.SetActive(false);
		// Resource field branch.
		if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE) //world_resourcefile
        {
			uiNode.panelNewInfoGroup.SetActive(true);
			uiNode.panelResourceGroup.SetActive(true);
            uiNode.buildingInfoPanel.SetActive(true);
            uiNode.panelMonster.SetActive(currentWorldObject.HasMonster);
            // The give-up and cancel panels follow the tile's operation type; at most one of them
            // matches.
            uiNode.panelGiveUp.SetActive(tileInfo.opeType == TileDetailInfo.OpeType.abandon);
            uiNode.panelCancel.SetActive(tileInfo.opeType == TileDetailInfo.OpeType.cancel);


			// The object must be a WorldResourceField for this cast.
			WorldResourceField wf = (WorldResourceField)currentWorldObject;
            uiNode.resouceFieldName.text = wf.GetName();
            uiNode.resouceFieldCoordinate.text = wf.linkedTile.ToCoordinateText();
             //"归属：玩家"
			if (currentWorldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.natural)
			{
				// A natural field shows fixed ownership strings; an owned field shows the owner's
				// player name and union name. Other belong values leave both labels untouched.
				uiNode.textLT.text = ZaldeVexTools.GetStringContentFormat("land_ascription");
				uiNode.textLB.text = ZaldeVexTools.GetStringContentFormat("alliance_ascription");
			}
			else if (currentWorldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.emeny ||
				currentWorldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.allys ||
				currentWorldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.mine)
			{
				uiNode.textLT.text = tileInfo.ownerInfo.playerName;
				uiNode.textLB.text = tileInfo.GetUnionName();
			}
			// The might label comes from the field config's territorialvalue.
			uiNode.textRT.text = ZaldeVexTools.GetStringContentFormat("personal_Might", wf.resourceField.territorialvalue);
			//"怪物 LV "
            if (tileInfo.defender != null)
				uiNode.textRB.text = ZaldeVexTools.GetStringContentFormat("defenders_LV", tileInfo.defender.level, wf.resourceField.monsternum);
			else
				uiNode.textRB.text = ZaldeVexTools.GetStringContentFormat("no_defender_info");

			// All four labels are reset to zero first, so a resource missing from the total list
			// shows zero.
			uiNode.foodOutput.text = STRING_ZERO;
			uiNode.metalOutput.text = STRING_ZERO;
            uiNode.oilOutput.text = STRING_ZERO;
			uiNode.alloyOutput.text = STRING_ZERO;
            // Each total entry has the form type:amount, and the type names the label key. For
            // example food:120 would put the resource_time text built from 120 into the "food_num"
            // label.
            for (int i = 0; i < wf.resourceField.total.Count; i++)
            {
                string strResourceType = wf.resourceField.total[i];
                string[] resourceInfo = strResourceType.Split(':');
                // An entry whose type has no matching label is skipped.
                DataBind dataBind = GetDataBind(resourceInfo[0] + "_num");

                if (dataBind != null)
                {
                    dataBind.GetComponent<Text>().text = ZaldeVexTools.GetStringContentFormat("resource_time", resourceInfo[1]);
                }
            }

            // Timers are attached only while the tile is in view; otherwise a single out-of-sight
            // tip is shown.
            if (isInView)
            {
                // A recovering defender shows a countdown; otherwise the defender time shows
                // 00:00:00.
                if (tileInfo.defenderRecovering)
                {
                    // doEveryFrame is set to null first so handlers added by earlier openings of
                    // the dialog are dropped before the new one is added.
                    Timer timer = tileInfo.DefenderRecoverTimer();
                    if (timer != null)
                    {
                        timer.doEveryFrame = null;
                        timer.doEveryFrame += delegate (float elapsedSeconds, float totalSeconds)
                        {
                            // Remaining seconds are truncated. With 600 total and 125.4 elapsed,
                            // 474.6 becomes 474, which is formatted into the label.
                            int leftSeconds = (int)(totalSeconds - elapsedSeconds);
                            string resoureTime = RATime.SecondsAsFormattedString(leftSeconds);
                            uiNode.textTimer.text = ZaldeVexTools.GetStringContentFormat("defenders_time", resoureTime);
                        };
                    }
                }
                else
                {
                    uiNode.textTimer.text = ZaldeVexTools.GetStringContentFormat("defenders_time", "00:00:00");
                }
                // Applies while tileInfo.safe is set; only the owner's own field gets a running
                // countdown.
                if (tileInfo.safe)
                {
                    // The timer is fetched a second time for the += below; this handler is added
                    // without clearing doEveryFrame first.
                    if (currentWorldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.mine)
                    {
						Timer timer = tileInfo.CastleSafeTimer();
						if(timer != null)
						{
							tileInfo.CastleSafeTimer().doEveryFrame += delegate (float elapsedSeconds, float totalSeconds)
	                        {
	                            int leftSeconds = (int)(totalSeconds - elapsedSeconds);
	                            string resoureTime = RATime.SecondsAsFormattedString(leftSeconds);
	                            uiNode.textTimer.text = ZaldeVexTools.GetStringContentFormat("freeWarTime2", resoureTime);
	                        };
						}
                    }
                    else
                    {
                        // Fields owned by others show a fixed text.
                        uiNode.textTimer.text = ZaldeVexTools.GetStringContentFormat("freeWarTime3");
                    }
                }
            }
            else
            {
                // Shown when isInView is false.
                uiNode.textTimer.text = ZaldeVexTools.GetStringContentFormat("sight_Outside_tips");
            }

            // A field with a monster shows its icon and name, and a countdown of how long it
            // remains.
            if (currentWorldObject.HasMonster)
            {
                ZaldeVexTools.SetImageSprite(uiNode.monsterImage, wf.MonsterUIIcon());
				uiNode.monsterName.text = ZaldeVexTools.GetStringContentFormat(wf.MonsterName());
                // Cleared before adding the handler, as with the defender timer, so repeated
                // openings leave one handler.
                Timer timer = tileInfo.MonsterExistTimer();

                if (timer != null)
                {
                    timer.doEveryFrame = null;
                    timer.doEveryFrame += delegate (float elapsedSeconds, float totalSeconds)
                    {
                        int leftSeconds = (int)(totalSeconds - elapsedSeconds);
                        uiNode.monsterExistTimer.text = RATime.SecondsAsFormattedString(leftSeconds);
                    };
                }

            }
            // The union tag panel is visible only to a member whose rank equals 1.
            uiNode.panelUnionTag.SetActive(bHighRankUalion);
			// 更新耐久度
			uiNode.durabilityText.text = string.Format("{0}/{1}", tileInfo.currentDurability, tileInfo.maxDurability);
			// The slider spans 0 to maxDurability. For example current 350 of max 1000 shows
			// "350/1000" and fills the slider to 35%.
			uiNode.durabilitySlider.minValue = 0;
			uiNode.durabilitySlider.maxValue = tileInfo.maxDurability;
			uiNode.durabilitySlider.value = tileInfo.currentDurability;
        }
        //我的空地
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_EMPTY_LAND)
        {
            // Empty land shows only the title and the other panel, with coordinates and the
            // object's name; union icon and text are hidden.
            uiNode.panelTitle.SetActive(true);
            uiNode.otherPanel.SetActive(true);

			uiNode.unionIcon.gameObject.SetActive(false);
            WorldEmptyLand wf = (WorldEmptyLand)currentWorldObject;
            uiNode.otherCoordinate.text = wf.linkedTile.ToCoordinateText();
            uiNode.unionText.gameObject.SetActive(false);
			uiNode.heroNameText.text = wf.GetName();
        }
        //资源迷雾
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESIST)
        {
            // Resist tiles hide the btnGroupBg found by deep search, so no module buttons are
            // shown even though the list was evaluated; addButton must already have been bound.
            uiNode.buildingInfoPanel.SetActive(true);
            uiNode.panelMonster.SetActive(false);
            uiNode.panelGiveUp.SetActive(false);
            uiNode.panelCancel.SetActive(false);
            ZaldeVexTools.FindDeepChild(transform, "btnGroupBg").gameObject.SetActive(false);

            uiNode.panelTitle.SetActive(true);
            uiNode.addButton.SetActive(false);
            uiNode.addedButton.SetActive(false);
            uiNode.otherPanel.SetActive(true);

            uiNode.unionIcon.gameObject.SetActive(false);
            WorldObstruction wf = (WorldObstruction)currentWorldObject;
            uiNode.otherCoordinate.text = wf.linkedTile.ToCoordinateText();
            uiNode.unionText.gameObject.SetActive(false);


            uiNode.heroNameText.text = wf.GetName();
        }
        //未知
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_MYSTERY_LAND)
        {
            // Mystery land also hides the button group and shows only coordinates and name.
            ZaldeVexTools.FindDeepChild(transform, "btnGroupBg").gameObject.SetActive(false);

            uiNode.panelTitle.SetActive(true);
            uiNode.addButton.SetActive(false);
            uiNode.addedButton.SetActive(false);
            uiNode.otherPanel.SetActive(true);

            uiNode.unionIcon.gameObject.SetActive(false);
            WorldMysteryLand wf = (WorldMysteryLand)currentWorldObject;
            uiNode.otherCoordinate.text = wf.linkedTile.ToCoordinateText();
            uiNode.unionText.gameObject.SetActive(false);

            uiNode.heroNameText.text = wf.GetName();
        }
        //队伍
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_PATH)
        {
            // Favorite and tag controls are hidden for troops.
            uiNode.addButton.SetActive(false);
            uiNode.addedButton.SetActive(false);
            uiNode.tagPanel.SetActive(false);

            // Reads the atlas object, which must be a WorldExpeditionLine here.
            WorldExpeditionLine wf = (WorldExpeditionLine)ANetModulesDataAtlas.currentWorldObject;

            //如果是我的队伍
            if (wf.linkExpedition.getLeader().playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
            {
                // For the user's own troop the building info and troop panels, with their title
                // and text children, are hidden.
                uiNode.buildingInfoPanel.SetActive(false);

                uiNode.myTroopPanel.SetActive(false);
                uiNode.myTroopPanel.transform.FindChild("titlebg").gameObject.SetActive(false);
                uiNode.myTroopPanel.transform.FindChild("text").gameObject.SetActive(false);
            }
            else
            {
                // Another player's troop gets a title made from the leader's union short name and
                // name.
                uiNode.otherTroopPanel.SetActive(true);
                Text title = ZaldeVexTools.FindDeepChild(uiNode.otherTroopPanel.transform, "title").GetComponent<Text>();

                PlayerInfo playerInfo = wf.linkExpedition.getLeader().playerInfo;
                string playerName = playerInfo.playerName;
                // A leader with joyId 0 has playerName treated as a Monster id and translated
                // through Stringcontent; if either lookup fails the raw name is kept.
                if (playerInfo.joyId == 0)
                {
                    Monster monsterData = ADataAtlasManager.GetDataWithTypeById<Monster>(playerName);
                    if (monsterData != null)
                    {
                        Stringcontent actualPlayerName = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(monsterData.name);
                        if (actualPlayerName != null)
                        {
                            playerName = actualPlayerName.content;
                        }
                    }
                }
                // With short name "ABC" and name "Rex" the title reads "[ABC]Rex"; an empty short
                // name shows the name alone.
                if (playerInfo.shortName.Equals(""))
                {
                    title.text = playerName;
                }
                else
                {
                    title.text = "[" + playerInfo.shortName + "]" + playerName;
                }

                // The title background is resized to fit the text.
                RectTransform tilerect = uiNode.otherTroopPanel.transform.FindChild("titlebg").GetComponent<RectTransform>();
                // Width is the text's preferred width plus 80, so a 120-wide title gives a
                // 200-wide background; the height is kept.
                tilerect.sizeDelta = new Vector2((title.preferredWidth + 80.0f), tilerect.sizeDelta.y);

                Transform btnGroupBg = transform.FindChild("btnGroupBg");
                // Hides the "di" child that ExecuteModules always leaves active.
                btnGroupBg.FindChild("di").gameObject.SetActive(false);
            }

            // The coordinate comes from the expedition line's eTiledPos, not from linkedTile.
            uiNode.myTroopCoordinate.text = TileInfo.ToCoordinateText(wf.eTiledPos);
        }
        // NPC城市
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UNION_CITY)
        {
            // NPC city branch, reusing the resource-field layout.
            uiNode.panelNewInfoGroup.SetActive(true);
            uiNode.panelResourceGroup.SetActive(true);
            uiNode.buildingInfoPanel.SetActive(true);
            uiNode.panelMonster.SetActive(false);
            uiNode.panelGiveUp.SetActive(false);
            uiNode.panelCancel.SetActive(false);

			WorldUnionCity wf = (WorldUnionCity)currentWorldObject;
            uiNode.resouceFieldName.text = wf.GetName();
            uiNode.resouceFieldCoordinate.text = wf.linkedTile.ToCoordinateText();

            // Read here but not used further in this branch.
            long unionId = UnionInfo.UserUnion.unionId;

			string name = string.Empty;
			// The leader name falls back to the city_ascription string when empty; textLT is
			// assigned twice, and the second value is the one shown.
			uiNode.textLT.text = name = wf.UnionLeaderName() ;
			string leftString = name;
            if (string.IsNullOrEmpty(leftString))
            {
                leftString = ZaldeVexTools.GetStringContentFormat("city_ascription");
            }
			uiNode.textLT.text = leftString;
            //“联盟：玩家联盟”
			name = wf.GetUnionName();
            // The union name falls back to the alliance_ascription string when empty.
            string rightString = name;
            if (string.IsNullOrEmpty(rightString))
            {
                rightString = ZaldeVexTools.GetStringContentFormat("alliance_ascription");
            }
            uiNode.textLB.text = rightString;

			// Might and defenders are shown as fixed zeros for NPC cities.
			uiNode.textRT.text = ZaldeVexTools.GetStringContentFormat("union_Might", "0");
			uiNode.textRB.text = ZaldeVexTools.GetStringContentFormat("defenders_LV", "0", "0");
            uiNode.foodOutput.text = STRING_ZERO;
            uiNode.metalOutput.text = STRING_ZERO;
            uiNode.oilOutput.text = STRING_ZERO;
            uiNode.alloyOutput.text = STRING_ZERO;
            // Per-resource output comes from the Npccity record's resbuff list; when no record
            // exists, the zeros above remain.
            Npccity npc = ADataAtlasManager.GetDataWithTypeById<Npccity>(wf.dataKey);
            if (npc != null)
            {
                int nResourceNum = 0;
                // Each entry has the form id:amount. The code sends id 18 to food_num, 19 to
                // metal_num, 20 to oil_num and 21 to alloy_num; any other id is ignored.
                for (int j = 0; j < npc.resbuff.Count; j++)
                {
                    string[] moduleExpression = npc.resbuff[j].Split(':');
                    // int.Parse throws FormatException when either part is not an integer.
                    int id = int.Parse(moduleExpression[0]);
                    // For example "19:5000" stores and shows the resource_time text built from
                    // ToResourceString(5000) in metal_num.
                    if (id == 18)
                    {
                        nResourceNum = int.Parse(moduleExpression[1]);
						foodOutputValue = ZaldeVexTools.GetStringContentFormat("resource_time", ZaldeVexTools.ToResourceString(nResourceNum));
						GetDataBind("food_num").GetComponent<Text>().text = foodOutputValue;
                    }
                    if (id == 19)
                    {
                        nResourceNum = int.Parse(moduleExpression[1]);
						metalOutputValue = ZaldeVexTools.GetStringContentFormat("resource_time", ZaldeVexTools.ToResourceString(nResourceNum));
						GetDataBind("metal_num").GetComponent<Text>().text = metalOutputValue;
                    }
                    if (id == 20)
                    {
                        nResourceNum = int.Parse(moduleExpression[1]);
                        oilOutputValue = ZaldeVexTools.GetStringContentFormat("resource_time", ZaldeVexTools.ToResourceString(nResourceNum));
                        GetDataBind("oil_num").GetComponent<Text>().text = oilOutputValue;
                    }
                    if (id == 21)
                    {
                        nResourceNum = int.Parse(moduleExpression[1]);
                        allayOutputValue = ZaldeVexTools.GetStringContentFormat("resource_time", ZaldeVexTools.ToResourceString(nResourceNum));
                        GetDataBind("alloy_num").GetComponent<Text>().text = allayOutputValue;
                    }
                }
            }
            uiNode.panelUnionTag.SetActive(bHighRankUalion);
            // Chooses the countdown prefix by state: Locked and any unlisted state use
            // protect_time, Open and Fighting use occupy_time, and Occupied uses Reset_time.
            if (wf.newCityState == NewCityState.Locked)
            {
                unionCityTimerTip = ZaldeVexTools.GetStringContentFormat("protect_time");
            }
            else if (wf.newCityState == NewCityState.Open)
            {
                unionCityTimerTip = ZaldeVexTools.GetStringContentFormat("occupy_time");
            }
            else if (wf.newCityState == NewCityState.Fighting)
            {
                unionCityTimerTip = ZaldeVexTools.GetStringContentFormat("occupy_time");
            }
            else if (wf.newCityState == NewCityState.Occupied)
            {
                unionCityTimerTip = ZaldeVexTools.GetStringContentFormat("Reset_time");
            }
            else
            {
                unionCityTimerTip = ZaldeVexTools.GetStringContentFormat("protect_time");
            }

            // 更新耐久度
            uiNode.durabilityText.text = string.Format("{0}/{1}", tileInfo.currentDurability, tileInfo.maxDurability);
            // Same durability fill as the resource branch.
            uiNode.durabilitySlider.minValue = 0;
            uiNode.durabilitySlider.maxValue = tileInfo.maxDurability;
            uiNode.durabilitySlider.value = tileInfo.currentDurability;
        }
        else if (currentWorldObject is WorldUnionBaseBuilding)
        {
            // Handles every WorldUnionBaseBuilding not matched earlier, dispatching on the
            // Worldbuilding record's buildingType.
            uiNode.addButton.SetActive(false);
            uiNode.addedButton.SetActive(false);

            uiNode.defensePanel.SetActive(true);

            uiNode.defenseName.text = currentWorldObject.GetName();

            WorldUnionBaseBuilding building = (WorldUnionBaseBuilding)currentWorldObject;

            uiNode.defenseUnionShortName.text = building.GetUnionShortName();
            uiNode.defenseTroopCount.text = string.Format("{0}/{1}", building.aliveTroops, building.maxTroops);
            // The base record must exist, since buildingType is read without a check.
            Worldbuilding data = ADataAtlasManager.GetDataWithTypeById<Worldbuilding>(building.dataKey);
            // The level record id is dataKey followed by the level. For example dataKey "tower" at
            // level 3 gives "tower3".
            Worldbuildinglevel subLevelData = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(building.dataKey + building.level.ToString());
            // Shows an attack range from paramList entries 3 and 4, and a fire value from entry 0.
            if(data.buildingType == (int)WorldObstructionType.Obstruction)//侦察中心
            {
                uiNode.defenseHPTitle.text = RedAlertTools.GetStringContentSafe("defenseattackrange");
                uiNode.defenseHP.text = string.Format("[{0},{1}]", subLevelData.paramList[3], subLevelData.paramList[4]);
                uiNode.defenseAddHP.text = "";
                // The base fire value; an allied building whose union tech exists adds tech.value
                // times it.
                int param2 = int.Parse(subLevelData.paramList[0]);
                uiNode.defenseFire.text = param2.ToString();
                UnionTech tech = UnionTech.GetUnionTechByBuildingID(building.dataKey);
                // For example a tech value of 0.2 with a fire value of 50 shows "+10".
                if (tech != null && building.GetBelong() == WorldBaseObject.WorldObjectBelong.allys)
                {
                    float param1 = tech.value * param2;
                    uiNode.defenseAddHP2.text = "+" + param1.ToString();
                }
                else
                {
                    // Without a bonus the second label is emptied and set to overflow
                    // horizontally.
                    uiNode.defenseAddHP2.text = "";
                    uiNode.defenseAddHP2.horizontalOverflow = HorizontalWrapMode.Overflow;
                }
            }
            else if(data.buildingType == (int)WorldObstructionType.Storehouse)//联盟仓库
            {
                // The storehouse shows two fixed strings and hides the row holding the fire value.
                uiNode.defenseHPTitle.text = RedAlertTools.GetStringContentSafe("p_openUpgradeStorehouse");
                uiNode.defenseHP.text = RedAlertTools.GetStringContentSafe("alliance_warehouse_function");
                uiNode.defenseAddHP.text = "";
                uiNode.defenseAddHP.horizontalOverflow = HorizontalWrapMode.Overflow;
                // Hides the parent of the fire text, so the whole row disappears.
                uiNode.defenseFire.transform.parent.gameObject.SetActive(false);
            }
            else if (data.buildingType == (int)WorldObstructionType.Buff)
            {
                // The silo is recognised by its record id and shows fixed function strings.
                if (data.id == "NuclearSilo")
                {
                    uiNode.defenseHPTitle.text = RedAlertTools.GetStringContentSafe("item_function");
                    uiNode.defenseHP.text = RedAlertTools.GetStringContentSafe("alliance_nuclearSilo_function");
                    uiNode.defenseAddHP.text = "";
                    uiNode.defenseAddHP.horizontalOverflow = HorizontalWrapMode.Overflow;
                }
                else
                {
                    // Entry 0 of the level record has the form a:buffId:ratio. The buff name
                    // becomes the title and the ratio is shown as a percentage, so 0.25 shows
                    // "25%".
                    string[] param = subLevelData.paramList[0].Split(':');
                    Buff info = ADataAtlasManager.GetDataWithTypeById<Buff>(param[1]);
                    uiNode.defenseHPTitle.text = ZaldeVexTools.GetStringContentFormat(info.buffName) + ":";
                    float param1 = float.Parse(param[2]) * 100;
                    uiNode.defenseHP.text = param1.ToString() + "%";
                    // An allied building with a matching union tech also shows that tech's value
                    // times 100 as a "+" percentage.
                    UnionTech tech = UnionTech.GetUnionTechByBuffID(param[1]);
                    if (building.GetBelong() == WorldBaseObject.WorldObjectBelong.allys && tech != null)
                    {
                        param1 = tech.value * 100;
                        uiNode.defenseAddHP.text = "+" + param1.ToString() + "%";
                    }
                    else
                    {
                        uiNode.defenseAddHP.text = "";
                        uiNode.defenseAddHP.horizontalOverflow = HorizontalWrapMode.Overflow;
                    }
                }
                uiNode.defenseFire.transform.parent.gameObject.SetActive(false);
            }
            else if (data.buildingType == (int)WorldObstructionType.Field)//资源田
            {
                // A union resource field shows its output. UpdateUnionResourceFieldEveryFrame
                // later overwrites the same label with the amount remaining.
                uiNode.defenseHPTitle.text = RedAlertTools.GetStringContentSafe("surplus");
                WorldUnionResourceField unionResourceField = (WorldUnionResourceField)building;
                uiNode.defenseHP.text = unionResourceField.GetOutPut().ToString();
                uiNode.defenseFire.transform.parent.gameObject.SetActive(false);
                uiNode.defenseAddHP.text = "";
                uiNode.defenseAddHP.horizontalOverflow = HorizontalWrapMode.Overflow;
            }


            // The coordinate is filled for every union building type.
            uiNode.defenseCoordinate.text = currentWorldObject.linkedTile.ToCoordinateText();
        }
        //营地
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_CAMP)
        {
            // The camp shows owner state, name and living NPCs against the maximum in the barrack
            // panel; its countdown comes from UpdateCampEveryFrame.
            uiNode.addButton.SetActive(false);
            uiNode.addedButton.SetActive(false);

            uiNode.barrackPanel.SetActive(true);

			// For example 12 living of 20 NPCs shows "12/20".
			WorldCamp wc = (WorldCamp)currentWorldObject;
			uiNode.barrackState.text = wc.GetOwnerState();
			uiNode.barracksName.text = wc.GetName();
            uiNode.barrackInfo2.text = string.Format("{0}/{1}", wc.aliveNpc, wc.maxNpcSize);

            uiNode.barrackCoordinate.text = currentWorldObject.linkedTile.ToCoordinateText();
        }
        //要塞
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_FORTRESS)
        {
            // The fortress uses the same barrack layout and fields as the camp.
            uiNode.addButton.SetActive(false);
            uiNode.addedButton.SetActive(false);

            uiNode.barrackPanel.SetActive(true);

            WorldFortress wc = (WorldFortress)currentWorldObject;
            uiNode.barrackState.text = wc.GetOwnerState();
            uiNode.barracksName.text = wc.GetName();
            uiNode.barrackInfo2.text = string.Format("{0}/{1}", wc.aliveNpc, wc.maxNpcSize);

            uiNode.barrackCoordinate.text = currentWorldObject.linkedTile.ToCoordinateText();
        }
        //玩家城市
        else if (currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_ROLE_CITY)
        {
            // The player city reuses the new-info layout without the resource group.
            uiNode.panelNewInfoGroup.SetActive(true);
            uiNode.panelResourceGroup.SetActive(false);
            uiNode.buildingInfoPanel.SetActive(true);
            uiNode.panelMonster.SetActive(false);
            uiNode.panelGiveUp.SetActive(false);
            uiNode.panelCancel.SetActive(false);

            WorldPlayerCity wf = (WorldPlayerCity)currentWorldObject;
            uiNode.resouceFieldName.text = wf.GetName();
            uiNode.resouceFieldCoordinate.text = wf.linkedTile.ToCoordinateText();

			// Both the header and the left text show the city's name.
			uiNode.textLT.text = wf.GetName();
			// A non-empty union name is wrapped in alliance_name_tips; an empty one shows
			// alliance_ascription.
			string rightString = wf.GetUnionName();
			if (string.IsNullOrEmpty(rightString))
            {
                rightString = ZaldeVexTools.GetStringContentFormat("alliance_ascription");
            }
            else
            {
                rightString = ZaldeVexTools.GetStringContentFormat("alliance_name_tips", rightString);
            }
            uiNode.textLB.text = rightString;
			uiNode.textRT.text = ZaldeVexTools.GetStringContentFormat("player_Might", wf.GetFight());

			// The official name is wrapped in ascription_position, or ascription_position_nothing
			// when empty.
			string leftString = wf.GetUnionOfficialName();
			if(string.IsNullOrEmpty(leftString))
            {
                leftString = ZaldeVexTools.GetStringContentFormat("ascription_position_nothing");
            }
            else
            {
                leftString = ZaldeVexTools.GetStringContentFormat("ascription_position", leftString);
            }
			uiNode.textRB.text = leftString;
			// With no-war active, the owner sees a countdown that replaces the fixed text each
			// frame; other players see only the fixed text.
			if (wf.isNoWar)
			{
				if (wf.GetBelong() == WorldBaseObject.WorldObjectBelong.mine)
				{
					uiNode.textTimer.text = ZaldeVexTools.GetStringContentFormat("safeguard_enable");
					Timer timer = tileInfo.CastleSafeTimer();
					if (timer != null)
					{
						// Cleared first so only this view's handler drives the countdown.
						timer.doEveryFrame = null;
						timer.doEveryFrame += delegate (float elapsedSeconds, float totalSeconds)
						{
							int leftSeconds = (int)(totalSeconds - elapsedSeconds);
							string resoureTime = RATime.SecondsAsFormattedString(leftSeconds);
							uiNode.textTimer.text = ZaldeVexTools.GetStringContentFormat("defenders_time", resoureTime);
						};
					}
				}
				else
				{
					uiNode.textTimer.text = ZaldeVexTools.GetStringContentFormat("safeguard_enable");
				}
			}
			else
			{
				// Shown when no-war is not active.
				uiNode.textTimer.text = ZaldeVexTools.GetStringContentFormat("safeguard_unopened");
			}

            // Same rank gate and durability fill as the other new-info branches.
            uiNode.panelUnionTag.SetActive(bHighRankUalion);
			// 更新耐久度
			uiNode.durabilityText.text = string.Format("{0}/{1}", tileInfo.currentDurability, tileInfo.maxDurability);
			uiNode.durabilitySlider.minValue = 0;
			uiNode.durabilitySlider.maxValue = tileInfo.maxDurability;
			uiNode.durabilitySlider.value = tileInfo.currentDurability;
        }

        WorldBaseObject.WorldObjectBelong btnState = currentWorldObject.GetBelong();
    }

	/// <summary>
	/// Colors a might label by comparing the user's might to the city's. For example user 1000
	/// against city 200 gets yellow-green, user 500 against 200 green, user 100 against 300 orange,
	/// user 100 against 450 red, and user 100 against 150 white.
	/// </summary>
	void SetPlayerCityFightColor(WorldPlayerCity playerCity, Text text)
	{
		long playerfight = playerCity.GetFight();
		long myfight = ANetModulesDataAtlas.userInfo.fightingForce;

		// With a city might of 0 this first test always holds, so the first color is used.
		if (myfight >= playerfight * 4)
		{
			text.color = new Color(0.5725490196078431f, 1.0f, 0.0f, 1.0f);
		}
		else if (myfight >= playerfight * 2 && myfight < playerfight * 4)
		{
			text.color = new Color(0.0f, 1.0f, 0.2549019607843137f, 1.0f);
		}
		else if (playerfight >= 2 * myfight && playerfight < 4 * myfight)
		{
			text.color = new Color(1.0f, 0.6f, 0.0f, 1.0f);
		}
		else if (playerfight >= 4 * myfight)
		{
			text.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
		}
		else
		{
			// Covers the case where neither side has at least twice the other's might.
			text.color = Color.white;
		}
	}

	//占领按钮
	public void OnShowOccupation()
	{

	}

	//迁移按钮
	public void OnShowMoveCastleDialog()
	{
		// Starts a normal castle move: closes the world dialog, sets migration and construction
		// modes and the expedition type, then starts placing the player city at the selected tile.
		AUIManager.CloseDialog("modulesDialogWorld");
        ViewMoveCitySureTipLogic.migrationType = MigrationType.Normal;
		WorldContructionObject.moveORbuild = WorldContructionObject.ConstructionSort.ConstructionMove;

		ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_MoveCity);
		// The selected tile must be read before the next line replaces the atlas current object
		// with the main castle.
		Vector2 source = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
		ANetModulesDataAtlas.currentWorldObject = AWorldMapLogic.instance.myMainCastle.worldObject;
		// The source tile is passed as both start and current position; the callback runs once a
		// target tile is chosen.
		WorldFoundtionGestureEvent.Instance.DoContruction(WorldContructionObject.ConstructionType.ConstructionType_PlayerCity,
			source, source, Vector2.zero,
			delegate(Vector2 tilepos)
			{
				WorldFoundtionGestureEvent.Instance.endPlacePos = tilepos;
				// A target in black land asks for a second confirmation; any other target shows
				// the war view.
				bool isBlackLand = (bool)ACustomExpression.IsCoordInBlackLand(null);
				if (isBlackLand)
					ACustomExpression.ShowNormalSecondConfirmView("secondConfirmation_normal", "atlas_removalconfirm", "msg_moving_city_conditions");
				else
					ACustomExpression.ShowView("getWarView", "default");
			}
		, "move");
	}

    /// <summary>
    /// The item-based move; it differs from the normal move only in the Superb migration type and
    /// in running the "move_castle_item" module.
    /// </summary>
    public void OnShowMoveCastleDialogHigh()
    {
        AUIManager.CloseDialog("modulesDialogWorld");
        // The remaining steps follow the same order as OnShowMoveCastleDialog.
        ViewMoveCitySureTipLogic.migrationType = MigrationType.Superb;
        WorldContructionObject.moveORbuild = WorldContructionObject.ConstructionSort.ConstructionMove;

        ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_MoveCity);
        Vector2 source = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
        ANetModulesDataAtlas.currentWorldObject = AWorldMapLogic.instance.myMainCastle.worldObject;
        WorldFoundtionGestureEvent.Instance.DoContruction(WorldContructionObject.ConstructionType.ConstructionType_PlayerCity,
            source, source, Vector2.zero,
            delegate (Vector2 tilepos)
            {
                WorldFoundtionGestureEvent.Instance.endPlacePos = tilepos;
                bool isBlackLand = (bool)ACustomExpression.IsCoordInBlackLand(null);
                // Black land still asks for confirmation first; otherwise the module runs
                // directly.
                if (isBlackLand)
                    ACustomExpression.ShowNormalSecondConfirmView("secondConfirmation_normal", "move_castle_item", "msg_moving_city_conditions");
                else
                    UIViewDataBind.DoModule("move_castle_item");
            }
        , "move");
    }   	

	//接收训练
	public void OnShowTrainDialog()
	{
		// These handlers only record the expedition type and a start tile at the main castle;
		// nothing here opens a view.
		ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Train);
		ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
	}

	//扫荡
	public void OnShowSweptDialog()
	{
		ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Swept);
		ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
	}

	//采集
	public void OnShowCollectDialog()
	{
		ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Collect);
		ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
	}    

	public void OnShowAttackMonsterDialog()
	{
		ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Monster);
		ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
	}

	//建造要塞
	public void OnShowFortressDialog()
	{
		ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_BuildFortress);
		ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
	}

	//驻扎要塞
	public void OnShowGarssionDialog()
	{
		ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Garrison);
		ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
	}

	//对其他点进行操作
	public void OnShowAttackingDialog()
	{
		ANetModulesDataAtlas.startTile = AWorldMapLogic.instance.myMainCastle.tilePos;
		ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Other);
	}

	//资源田卡片 收藏
	public void OnClickFavoriteCoord()
	{
		// Sets the favorite request type to 0 for the favorite action.
		FavoriteCoordinate.requestType = 0;
	}

	//联盟城市，进入联盟建筑列表
	public void OnShowUnionCityFunction()
	{
		// Marks that the union building list is entered from the map.
		ViewAllianceBuildingLogic.enterInMap = true;
	}

	public void OnShowDisCardUnionResoure()
	{
		// The object's name becomes the single argument of the confirmation text; when no object
		// is selected the previous argument stays.
		if (ANetModulesDataAtlas.currentWorldObject != null)
		{
			ANetModulesDataAtlas.secondConfirm = new string[] { ANetModulesDataAtlas.currentWorldObject.GetName() };
		}
	}

	public void OnShowUnionResourceOccupation()
	{
		// Records the union collect type and leaves the start tile as it was.
		ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_UnionCollect);
	}

	public void OnShowCancelDiscardUnionObject()
	{
		if (ANetModulesDataAtlas.currentWorldObject != null)
		{
			ANetModulesDataAtlas.secondConfirm = new string[] { ANetModulesDataAtlas.currentWorldObject.GetName() };
		}
	}


    /// <summary>
    /// Shows the amount left on the shown resource field. It returns true once the collected amount
    /// reaches the total, the only case in which these timer callbacks return true, and the label
    /// keeps its last value.
    /// </summary>
    public static bool UpdateResourceFieldEveryFrame(GameTimer timer)
	{
		if (Instance != null)
		{
			WorldBaseObject wf = Instance.currentWorldObject;
			if (wf.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE)
            {
				WorldResourceField resource = (WorldResourceField)wf;
                // The output is the total, and the collected count is truncated to an int.
                int totalCount = resource.GetOutPut();
                int collectCount = (int)resource.GetCollectCount();
                // For example a total of 5000 with 1200.7 collected leaves 1200, so "3800" is
                // shown; at 5000 collected true is returned.
                if (collectCount >= totalCount)
                {
                    return true;
                }

				// Written only while the shown object is a resource field.
				Instance.uiNode.resourceCount.text = string.Format("{0}", totalCount - collectCount);
            }
        }
        return false;
    }

	/// <summary>
	/// The union resource version of the same countdown, writing to the defense HP label.
	/// </summary>
	public static bool UpdateUnionResourceFieldEveryFrame(GameTimer timer)
	{
		if (Instance != null)
		{
			WorldBaseObject wf = Instance.currentWorldObject;
			if (wf.objectType == WorldObjectType.MAP_CELL_TYPE_UINON_RESOURCE)
			{
				WorldUnionResourceField resource = (WorldUnionResourceField)wf;
				int totalCount = resource.GetOutPut();
				int collectCount = (int)resource.GetCollectCount();
				if (collectCount >= totalCount)
				{
					return true;
				}

				Instance.uiNode.defenseHP.text = string.Format("{0}", totalCount - collectCount);
			}
		}
		return false;
	}

    /// <summary>
    /// Shows the troop rebirth countdown only when the timer's databaseId string equals the shown
    /// union building's dataBaseId.
    /// </summary>
    public static bool UpdateUnionBuildingEveryFrame(GameTimer timer)
    {
        if (Instance != null)
        {
            WorldBaseObject wf = Instance.currentWorldObject;
            // The match is done as text, so the ids must be written the same way on both sides.
            if (wf is WorldUnionBaseBuilding && wf.dataBaseId.ToString() == timer.databaseId)
            {
                Instance.uiNode.defenseTroopRebirth.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
            }
        }
        return false;
    }

	/// <summary>
	/// Reads the atlas object. An Open city shows timer.last and any other state shows leftSeconds,
	/// both truncated to whole seconds.
	/// </summary>
	public static bool UpdateUnionCity1EveryFrame(GameTimer timer)
	{
		if (Instance != null)
		{
			WorldUnionCity wf = ANetModulesDataAtlas.currentWorldObject as WorldUnionCity;
			if (wf != null && wf.dataBaseId.ToString() == timer.databaseId)
			{
				if (wf.newCityState == NewCityState.Open)
				{
					Instance.uiNode.cityInfo1.text = RATime.SecondsAsFormattedString((int)timer.last);
				}
				else
				{
					Instance.uiNode.cityInfo1.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Writes the countdown to the fourth city info label for a matching NPC city.
	/// </summary>
	public static bool UpdateUnionCity2EveryFrame(GameTimer timer)
	{
		if (Instance != null)
		{
			WorldBaseObject wf = ANetModulesDataAtlas.currentWorldObject;
			if (wf.objectType == WorldObjectType.MAP_CELL_TYPE_UNION_CITY && wf.dataBaseId.ToString() == timer.databaseId)
			{
				Instance.uiNode.cityInfo4.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
			}
		}
		return false;
	}

	/// <summary>
	/// Prepends the state prefix chosen by StartEnd to the countdown shown in the timer label.
	/// </summary>
	public static bool UpdateUnionCityTimerEveryFrame(GameTimer timer)
	{
		if (Instance != null)
		{
			WorldUnionCity wf = ANetModulesDataAtlas.currentWorldObject as WorldUnionCity;

			if(wf != null && wf.dataBaseId.ToString() == timer.databaseId)
			{
                // An Open city counts with timer.last and any other state with leftSeconds, as in
                // UpdateUnionCity1EveryFrame.
                if (wf.newCityState == NewCityState.Open)
                {
                    Instance.uiNode.textTimer.text = unionCityTimerTip + RATime.SecondsAsFormattedString((int)timer.last);
                }
                else
                {
                    Instance.uiNode.textTimer.text = unionCityTimerTip + RATime.SecondsAsFormattedString((int)timer.leftSeconds);
                }
			}
		}
		return false;
	}

	/// <summary>
	/// Shows a camp or fortress countdown when the timer belongs to the shown object.
	/// </summary>
	public static bool UpdateCampEveryFrame(GameTimer timer)
	{
		if (Instance !=	 null)
		{
			WorldBaseObject wo = Instance.currentWorldObject;
			// Parsed as a long and compared numerically; long.Parse throws FormatException on a
			// non-numeric id.
			long databaseid = long.Parse(timer.databaseId);
			if((wo.objectType == WorldObjectType.MAP_CELL_TYPE_CAMP || 
				wo.objectType == WorldObjectType.MAP_CELL_TYPE_FORTRESS) && 
			   wo.dataBaseId == databaseid)
			{
				Instance.uiNode.barrackInfo1.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
			}
		}
		return false;
	}

	/// <summary>
	/// Always returns false and changes nothing.
	/// </summary>
	public static bool UpdateExpeditionEveryFrame(GameTimer timer)
	{
		return false;
	}

	/// <summary>
	/// Colors a name by ownership; only WorldObjectBelong values 1 and 3 get the two custom colors,
	/// and every other value gets white.
	/// </summary>
	void SetNameColor(Text text, WorldBaseObject.WorldObjectBelong belong)
	{
		switch ((int)belong)
		{
		case 1:
			text.color = new Color(0.68235294628143311f, 1,0);
			break;
		case 3:
			text.color = new Color(0.29803922772407532f, 0.95686274766921997f, 1);
				break;
			default:
			text.color = Color.white;
				break;
		}
	}
		
    #endregion

	/// <summary>
	/// Finishes the opening of the button row. isReady is assigned inside the condition, as whether
	/// buttonGroup2 is already scaled above 0.5.
	/// </summary>
	public void OnOpenComplete()
	{
		Transform bottonGroup = ZaldeVexTools.FindDeepChild (transform, "buttonGroup2");
		// When it is already scaled up nothing changes; otherwise the row is forced to scale 1 at
		// anchored y of -122.
		if ( isReady = bottonGroup.localScale.x > 0.5f) {
		} else {
			RectTransform rectTransform = bottonGroup.GetComponent<RectTransform> ();
			rectTransform.localScale = Vector3.one;
			// Every image and text under each button is set to full alpha, keeping its RGB.
			rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x  , -122);
			//设置颜色
			for (int i = 0; i < rectTransform.childCount; i++) {
				Transform buttonEntry = rectTransform.GetChild (i);
				MyImage[] imgs = buttonEntry.GetComponentsInChildren<MyImage> (true);
				for (int j = 0; j < imgs.Length; j++) {
					imgs[j].color = new Color(imgs[j].color.r,imgs[j].color.g,imgs[j].color.b,1);
				}
				Text[] txs = buttonEntry.GetComponentsInChildren<Text> (true);
				for (int j = 0; j < txs.Length; j++) {
					txs[j].color = new Color(txs[j].color.r,txs[j].color.g,txs[j].color.b,1);
				}
			}
		}
		// Reported in both cases, after the row is shown.
		AGuide.GuideTestComplete("clickbutton_resourcefield");
	}


	/// <summary>
	/// Pool reuse path: the instance is restored and the dialog listeners are added again.
	/// </summary>
	public override void OnSpawn()
	{
		instance = this;
		base.OnSpawn();
		AddDialogListeners();
	}

	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		// Cleared after the base despawn so the static callbacks stop writing to this view.
		instance = null;
	}
}
