/*
 * Drives the detail view for one alliance battle, whose data sits in the static battleInfo field
 * and must be set before the view binds, since it is read with no null check. Bind runs once per
 * bound element: it fills some texts at once, keeps other widgets in the uiNode that StartBegin
 * creates, and shows or hides the gather and march panels by battleInfo.state. StartEnd then fills
 * the kept widgets through FillUINodes and hands the battle's attack members to the troop list
 * adapter. The static instance is set in Awake and OnSpawn and cleared in OnDeSpawn, so the static
 * timer callback only writes countdowns while a view is live.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewAllianceWarDetailLogic : UIViewDataBind {

	private static ViewAllianceWarDetailLogic instance;
	public ListViewPro troopsListView;
	public UINode uiNode;

	public static UnionBattleInfo battleInfo;

	public Vector2 destCoordinate = new Vector2();

	private ViewAllianceWarDetailLogic()	
	{
	}

	public static ViewAllianceWarDetailLogic Instance
	{
		get
		{
			return instance;
		}
	}

	public override void Awake()
	{
		instance = this;
		base.Awake ();
	}

	public override void StartBegin()
	{
		uiNode = new UINode ();
	}

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key)
		{
		case "coordinate_target":
			uiNode.targetCoordinate = dataBind.GetComponent<Text>();
			break;
		case "num_troops":
			Text troopCount = dataBind.GetComponent<Text>();
			long gridSpace = battleInfo.GetTotalTroopsSpace();
			int troopsCount = battleInfo.maxArmyCount;
			// The placeholders are swapped, so maxArmyCount comes first: a total troop space of
			// 120 and a maxArmyCount of 5 show as "5/120".
			troopCount.text = string.Format("{1}/{0}", gridSpace, troopsCount);
			break;
		case "heroName_we":
			Text heroNameText = dataBind.GetComponent<Text>();
			PlayerInfo player =  battleInfo.GetAttackLeader().GetPlayerInfo();
			heroNameText.text = player.playerName;
			break;
		case "troops_list":
			troopsListView = dataBind.GetComponent<ListViewPro>();
			break;
		case "icon_target":
			uiNode.iconTarget = dataBind.GetComponent<MyImage>();
			break;
		case "name_target":
			uiNode.targetName = dataBind.GetComponent<Text>();
			break;
		case "num_Aggregationing_we":
			uiNode.troopCount = dataBind.GetComponent<Text>();
			break;
		case "InputField_allay":
			uiNode.aggregatePanel = dataBind.gameObject;
			
			// State 0 hides the gather panel and any other state shows it; with the march rule
			// below, state 0 shows only march, state 1 only gather, and any other state shows
			// both.
			if (battleInfo.state == 0)
			{
				uiNode.aggregatePanel.SetActive (false);
			}
			else
			{
				uiNode.aggregatePanel.SetActive (true);
			}
			break;
		case "InputField_march":
			uiNode.marchPanel = dataBind.gameObject;
			if (battleInfo.state == 1)
			{
				uiNode.marchPanel.SetActive (false);
			}
			else
			{
				uiNode.marchPanel.SetActive (true);
			}
			break;
		case "time_Aggregationing":
			uiNode.countdown1 = dataBind.GetComponent<Text>();
			break;
		case "time_march":
			uiNode.countdown2 = dataBind.GetComponent<Text>();
			break;
		}
		
		yield break;
	}
	
	public override void BindModule (DataBind dataBind,Button button)
	{
		switch (dataBind.key)
		{
		case "disbandBtn":
			uiNode.buttonDismiss = button;
			break;
		case "btn_coordinate_target":
			// The lambda reads destCoordinate when clicked, not when bound, so it picks up the
			// value FillUINodes sets later in StartEnd.
			button.onClick.AddListener(()=>{
				ANetModulesDataAtlas.selectedCoordinate = destCoordinate;
			});
			break;
		}		
	}

	public override void StartEnd()
	{
		FillUINodes ();

		// Reusing an existing adapter keeps repeated StartEnd runs on the same object from adding
		// a second one.
		ViewWarInfoTroopsListAdapter adapter = troopsListView.gameObject.GetComponent<ViewWarInfoTroopsListAdapter>();
		if (adapter == null)
		{
			adapter = troopsListView.gameObject.AddComponent<ViewWarInfoTroopsListAdapter>();
		}

		List<ArmyGridMember> list = new List<ArmyGridMember> ();
		// attackList can hold null slots. Only filled slots go to the adapter's list, but
		// enableGridSize takes the full array length: five slots with three members give a list of
		// 3 and a grid size of 5.
		for (int i=0; i<battleInfo.attackList.Length; i++)
		{
			ArmyGridMember member = battleInfo.attackList[i];
			if (member != null)
			{
				list.Add(member);
			}
		}
		adapter.attackMemberList = list;
		adapter.battleInfo = battleInfo;
		adapter.enableGridSize = battleInfo.attackList.Length;
		troopsListView.Adapter = adapter;
	}

	private void FillUINodes()
	{
		string targetIconStr;
		Heroicon hero;
		Iconlist icon;

		// Type 0 targets resolve their icon from the player's icon id through the Heroicon table
		// and then Iconlist. Any other type treats playerName as an Npccity id and takes that
		// city's building icon.
		if (battleInfo.targetMember.type == 0) 
		{
			targetIconStr = battleInfo.targetMember.playerInfo.iconId;
			
			hero = ADataAtlasManager.GetDataWithTypeById<Heroicon>(targetIconStr);
			icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(hero.heroIcon);

			uiNode.iconTarget.sprite = Framework.AResource.LoadSpriteFromPrefab(icon.foldername, icon.uID);
		}
		else
		{
			string senceNameId = battleInfo.targetMember.playerInfo.playerName;
			Npccity ns = ADataAtlasManager.GetDataWithTypeById<Npccity>(senceNameId);
			icon = ADataAtlasManager.GetDataWithTypeById<Iconlist> (ns.buildingicon);

			SoldierHelper.SetIcon(uiNode.iconTarget, ns.buildingicon);
		}

		// Kept in a field so the coordinate button can copy it into the selected coordinate.
		destCoordinate = MapTool.Position2Coordinate(battleInfo.targetMember.playerInfo.position);

		// Each axis is cut to an int before display, so (12.7, 3.2) shows as "(12,3)".
		string	content = string.Format ("({0},{1})", (int)destCoordinate.x, (int)destCoordinate.y);
		uiNode.targetCoordinate.text = content;

		string name ;
		// For non-player targets the city name goes through the string table before it is shown.
		if(battleInfo.targetMember.type == 0)	
		{
			name = battleInfo.targetMember.playerInfo.playerName;
		}
		else	
		{
			name = battleInfo.targetMember.playerInfo.playerName;
			Npccity ns = ADataAtlasManager.GetDataWithTypeById<Npccity>(name);
			name = ns.cityname;
			name = Framework.ZaldeVexTools.GetStringContentFormat(name);
		}

		uiNode.targetName.text	= name;
		uiNode.troopCount.text	= battleInfo.GetAttackerCount().ToString();

		// The dismiss button's parent is shown only when state is not 0 and the current user's
		// joyId matches the attack leader's.
		if (battleInfo.state == 0)
		{
			uiNode.buttonDismiss.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			ArmyGridMember leader =  battleInfo.GetAttackLeader();
			if (leader.GetPlayerInfo().joyId == ANetModulesDataAtlas.userInfo.joyId)
			{
				uiNode.buttonDismiss.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				uiNode.buttonDismiss.transform.parent.gameObject.SetActive(false);
			}
		}
	}

	public static bool UpdateJiJieEveryFrame(GameTimer timer)
	{
		if (Instance != null)
		{
			// Timers for other battles share this callback, so only the timer whose databaseId
			// matches this battle writes to the view. Both countdown texts get the same string.
			if (battleInfo.GetBattleID() == timer.databaseId)
			{
				Instance.uiNode.countdown1.text	= 
					Instance.uiNode.countdown2.text	= 
						Framework.RATime.SecondsAsFormattedString((int)timer.leftSeconds);
			}
		}

		return false;
	}

	public override void OnSpawn()
	{
		instance = this;
		base.OnSpawn ();
	}
	
	public override void OnDeSpawn()
	{
		base.OnDeSpawn ();
		// The instance is cleared after base teardown, so the timer callback stops writing once
		// the view is despawned.
		instance = null;
	}

	#region UINode

	/// <summary>
	/// Holds the widgets that Bind collects, so that StartEnd and the timer can fill them once
	/// binding is done.
	/// </summary>
	public class UINode
	{
		public MyImage iconTarget;
		public Text	targetCoordinate;
		public Text	targetName;
		public Text	troopCount;
		
		public GameObject aggregatePanel;
		public GameObject marchPanel;
		
		public Text	countdown1;
		public Text	countdown2;
		public Text	countdown3;
		public Button buttonDismiss;
	}

	#endregion
}
