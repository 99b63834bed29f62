/*
 * Builds the account-management screens: a server list fetched over HTTP, two confirmation
 * dialogs, and two achievement lists. ViewAccountServerslogic requests the server list and stores
 * it in a static list. It then attaches a fresh ViewAccountServersListAdapter, which sorts the
 * servers and splits them into expandable groups of twenty. Each server row is marked by whether
 * the current account has a role on it. The dialog classes put their data in static fields before
 * RefreshDataBind, because Bind reads those fields. The achievement adapters pair each server-side
 * honor progress entry with its Honorwall config row and Task2 entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Framework;
using LitJson;
public class ViewAccountServersListAdapter : ListViewAdapter
{
	/// <summary>
	/// Outer list is one expandable group and inner list is the servers under that header;
	/// Initialize fills it and it is never cleared, so rebuilding needs a new adapter component.
	/// </summary>
	public List<List<ServerListInfo>> diffServers = new List<List<ServerListInfo>>();
	public static List<ServerListInfo> allServers = new List<ServerListInfo>();

	public override int GetCount ()
	{
		return diffServers.Count;
	}

	public override int GetChildCount (int i)
	{
		return diffServers [i].Count;
	}

	/// <summary>
	/// Fills a group header with its index range and the number of the account's roles on servers
	/// in that group.
	/// </summary>
	public override void FillItemData (GameObject item, int cellindex)
	{
		ViewAccountManaSerListTitleMapper titlemapper = item.GetComponent<ViewAccountManaSerListTitleMapper> ();
		List<ServerListInfo> serverList = diffServers [cellindex];
		// The list is sorted descending, so a group holding indices 45 down to 26 shows "45 ~ 26".
		if (serverList.Count == 1) {
			titlemapper.title_serverarea.text = serverList [0].serverIndex.ToString ();
		} else {
			titlemapper.title_serverarea.text = serverList [0].serverIndex.ToString () + " ~ " + serverList [serverList.Count - 1].serverIndex.ToString ();
		}
		int haveNum = 0;
		// Counts every matching role/server pair, so two roles on one server index add 2, not 1.
		foreach (var serverInfo in ViewAccountManagementLogic.currentFBInfo.roleInfos) {
			foreach (var serInfo in serverList) {
				if (serverInfo.serverIndex == serInfo.serverIndex) {
					haveNum++;
				}
			}
		}
		titlemapper.GetDataBind ("title_num").GetComponent<Text> ().text = ZaldeVexTools.GetStringContentFormat ("number_role", haveNum.ToString ());
	}

	/// <summary>
	/// Fills one server row; when the account has a role on that server index, the role panel with
	/// head icon and name replaces the add panel.
	/// </summary>
	public override void FillMinorItemData (GameObject item, int mainIndex, int cellIndex)
	{
		ViewAccountManaSerListInfoMapper mapper = item.GetComponent<ViewAccountManaSerListInfoMapper> ();
		ServerListInfo tempListInfo = diffServers [mainIndex] [cellIndex];
		AcconutInfo acconutInfo = null;
		// Takes the first role whose serverIndex matches; later roles on the same server are
		// ignored.
		foreach (var serverInfo in ViewAccountManagementLogic.currentFBInfo.roleInfos) {
			if (serverInfo.serverIndex == tempListInfo.serverIndex) {
				acconutInfo = serverInfo;
				break;
			}
		}

		mapper.serverInstanceId = tempListInfo.serverId;
		mapper.serverInfo = tempListInfo;
		mapper.serverName.text = tempListInfo.serverName;
		mapper.serverName2.text = tempListInfo.serverName;
		mapper.serverNum.text = tempListInfo.serverIndex.ToString ();
		mapper.serverNum2.text = tempListInfo.serverIndex.ToString ();
		if (acconutInfo != null) {
			mapper.panelHave.SetActive (true);
			mapper.panelAdd.SetActive (false);
			ZaldeVexTools.GetHeadIcon (mapper.icon, acconutInfo.icon, 0, "");
			mapper.playername.text = acconutInfo.playerName;
		} else {
			mapper.panelHave.SetActive (false);
			mapper.panelAdd.SetActive (true);
		}
	}

	/// <summary>
	/// Shares the list held by ViewAccountServerslogic rather than copying it, so the in-place sort
	/// below reorders that list too.
	/// </summary>
	public override void Initialize ()
	{
		allServers = ViewAccountServerslogic.allServers;
		// Subtracting a1 from a2 sorts by serverIndex, highest first.
		allServers.Sort ((ServerListInfo a1, ServerListInfo a2) => {
			return a2.serverIndex - a1.serverIndex;
		});

		int diffIndex = 0;
		int count = 0;
		// An empty server list leaves diffServers empty, giving zero groups.
		if (allServers.Count > 0) {
			diffServers.Add (new List<ServerListInfo> ());
			foreach (var server in allServers) {
				// count tracks how many servers the current group holds. When it reaches 20 it
				// restarts at 1, not 0, because the server that triggered the new group is added
				// to it. With 45 servers this gives groups of 20, 20 and 5.
				if (count < 20) {
					diffServers [diffIndex].Add (server);
					count++;
				} else {
					count = 1;
					diffIndex++;
					diffServers.Add (new List<ServerListInfo> ());
					diffServers [diffIndex].Add (server);
				}
			}
		}
	}
}


public class ServerListInfo
{
	public int serverId;
	public int serverIndex;
	public string serverName;
}



#region account servers
public class ViewAccountServerslogic : UIViewDataBind
{
	/// <summary>
	/// Filled by the HTTP callback in StartBegin and read by the adapter's Initialize; OnDestroy
	/// replaces it with an empty list.
	/// </summary>
	public static List<ServerListInfo> allServers = new List<ServerListInfo> ();
	public ListViewPro lp;

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "listpro":
			break;
		case "projectList":
			break;
		}
		yield break;
	}

	/// <summary>
	/// Resets both static lists so a later opening of this view does not reuse an old server list.
	/// </summary>
	public void OnDestroy ()
	{
		allServers = new List<ServerListInfo> ();
		ViewAccountServersListAdapter.allServers = new List<ServerListInfo> ();
	}

	/// <summary>
	/// Set once StartEnd has run, so a response arriving later knows it must rebuild the list view
	/// itself.
	/// </summary>
	bool isAfterEnd = false;

	/// <summary>
	/// Runs at the end of startup and again from the HTTP callback. Each run removes any existing
	/// adapter and adds a new one, so Initialize regroups from the current static list.
	/// </summary>
	public override void StartEnd ()
	{
		base.StartEnd ();
		isAfterEnd = true;
		DataBind dataBind = GetDataBind ("listpro");
		lp = dataBind.GetComponent<ListViewPro> ();
		ViewAccountServersListAdapter adapter = dataBind.GetComponent<ViewAccountServersListAdapter> ();
		if (adapter != null) {
			Destroy (adapter);
		}
		adapter = dataBind.gameObject.AddComponent<ViewAccountServersListAdapter> ();
		lp.Adapter = adapter;
		// A lambda is added on every call, so after a rebuild the same handler is attached more
		// than once. It swaps the group header's open and close indicators to match the new state.
		lp.OnItemExtendChange += (List<GameObject> mainitemList, int mainIndex, bool isOpen) => {
			ViewAccountManaSerListTitleMapper gotMapper = mainitemList[mainIndex].GetComponent<ViewAccountManaSerListTitleMapper>();
			if(isOpen)
			{
				gotMapper.open.SetActive(true);
				gotMapper.close.SetActive(false);
			}
			else
			{
				gotMapper.open.SetActive(false);
				gotMapper.close.SetActive(true);
			}
			return true;
		};
	}

	/// <summary>
	/// Shows the spinner, then queues an async GET for the full server list. The callback hides the
	/// spinner again whatever the response.
	/// </summary>
	public override void StartBegin ()
	{
		Action<WebHttp> whcallback = (wParam) => {
			AUIManager.SetDialogActive ("SpinnerSun", false);
			allServers = JsonMapper.ToObject<List<ServerListInfo>> (wParam.Text);
			// A body that deserializes to null becomes an empty list, so the adapter sees no
			// groups instead of a null list.
			if (allServers == null)
				allServers = new List<ServerListInfo> ();
			// lp is null until StartEnd has run. A response arriving first is only stored, and
			// StartEnd then reads it when it builds the adapter.
			if (lp != null) {
				ViewAccountServersListAdapter.allServers = allServers;
				if (isAfterEnd) {
					StartEnd ();
				}
			}
		};
		AUIManager.SetDialogActive ("SpinnerSun", true);
		// Request parameters are passed as alternating name/value arguments to MergeHttpParam.
		string urlString = GameUtils.MergeHttpParam (ANetConfig.GetStrValue ("httpChangeServer", ""),
			"logic", "HttpServerList",  
			"countryId", "all", 
			"group", 0,
			"channelId", SDKMsg.instance.ChannelId,
			"language", Singleton<ALocalizeManager>.Instance.CurrentLanguageNick);

		Singleton<WebHttpManager>.Instance.AddRequest (
			new WebHttp (urlString).SetCompleteCallback (whcallback)
			.SetUseAsync (true), WebHttpManager.QueryOrder.FIFO);
	}
}
#endregion












#region servers check out
public class ViewAccountTipsCNRolesLogic : UIViewDataBind
{
	public Button btnyes;
	public Button btnno;
	public Action yesFunc = null;
	public Action noFunc = null;
	public Text serverIndex;
	public Text serverName;
	/// <summary>
	/// Static so that OpenDialog can set it before RefreshDataBind; the "info_server_name" bind
	/// reads it.
	/// </summary>
	public static ServerListInfo serverInfo = new ServerListInfo();

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		// The no button runs noFunc and then closes the dialog itself.
		case "btn_1":
			UnityEngine.Events.UnityAction unityactiononno = null;
			btnno = dataBind.gameObject.GetComponent<Button> ();
			btnno.onClick.RemoveAllListeners ();
			btnno.onClick.AddListener (unityactiononno = () => {
				Action callback = noFunc;
				if (callback != null) {
					callback();
				}
				AUIManager.CloseDialog("AccountTips_CNRoles");
			});
			break;
		// The yes button only runs yesFunc and does not close the dialog, so the dialog stays open
		// unless that callback closes it.
		case "btn_2":
			UnityEngine.Events.UnityAction unityactionyes = null;
			btnyes = dataBind.gameObject.GetComponent<Button> ();
			btnyes.onClick.RemoveAllListeners ();
			btnyes.onClick.AddListener (unityactionyes = () => {
				// The delegate is read when the button is clicked, so callbacks assigned after
				// binding are still used.
				Action callback = yesFunc;
				if (callback != null) {
					callback();
				}
			});
			break;
		case "info_server_name":
			serverName = dataBind.GetComponent<Text> ();
			serverName.text = serverInfo.serverName;
			break;
		}
		yield break;
	}

	/// <summary>
	/// Opens the dialog prefab and sets the static server before refreshing the binds so the name
	/// text shows this server. The callbacks are set after the refresh, which works because the
	/// listeners read them only on click.
	/// </summary>
	public static void OpenDialog (Action onyes, Action onno, ServerListInfo server)
	{
		Dialog dialog = AUIManager.OpenDialog ("default/Game/Prefabs/UIView/AccountTips_CNRoles");
		ViewAccountTipsCNRolesLogic logic = dialog.GetComponent<ViewAccountTipsCNRolesLogic> ();
		serverInfo = server;
		logic.RefreshDataBind ();
		logic.yesFunc = onyes;
		logic.noFunc = onno;
	}
}
#endregion

#region toggle roles
public class ViewAccountTipstoggleRoleslogic : UIViewDataBind
{
	public Button btnyes;
	public Button btnno;
	public Action yesFunc = null;
	public Action noFunc = null;
	public Text cityLevel;
	public Text fightInfo;
	public Text heroLevel;
	public Text heroName;
	public Text serverName;
	/// <summary>
	/// Static for the same reason as serverInfo in the server dialog: the binds read it when
	/// OpenDialog calls RefreshDataBind.
	/// </summary>
	public static AcconutInfo roleInfo = new AcconutInfo();

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "btn_1":
			UnityEngine.Events.UnityAction unityactiononno = null;
			btnno = dataBind.gameObject.GetComponent<Button> ();
			btnno.onClick.RemoveAllListeners ();
			btnno.onClick.AddListener (unityactiononno = () => {
				Action callback = noFunc;
				if (callback != null) {
					callback();
				}
				AUIManager.CloseDialog("AccountTips_toggleRoles");
			});
			break;
		case "btn_2":
			UnityEngine.Events.UnityAction unityactionyes = null;
			btnyes = dataBind.gameObject.GetComponent<Button> ();
			btnyes.onClick.RemoveAllListeners ();
			btnyes.onClick.AddListener (unityactionyes = () => {
				Action callback = yesFunc;
				if (callback != null) {
					callback();
				}
			});
			break;
		case "info_castle_level":
			cityLevel = dataBind.GetComponent<Text> ();
			cityLevel.text = roleInfo.cityLevel.ToString();
			break;
		case "info_hero_fight":
			fightInfo = dataBind.GetComponent<Text> ();
			fightInfo.text = roleInfo.fightInfo.ToString();
			break;
		case "info_hero_level":
			heroLevel = dataBind.GetComponent<Text> ();
			heroLevel.text = roleInfo.playerLevel.ToString();
			break;
		case "info_hero_name":
			heroName = dataBind.GetComponent<Text> ();
			heroName.text = roleInfo.playerName;
			break;
		case "info_server_name":
			serverName = dataBind.GetComponent<Text> ();
			serverName.text = roleInfo.serverName;
			break;
		}
		yield break;
	}

	/// <summary>
	/// Same order as the server dialog: store the role, refresh the text binds, then set the yes
	/// and no callbacks.
	/// </summary>
	public static void OpenDialog (Action onyes, Action onno, AcconutInfo role)
	{
		Dialog dialog = AUIManager.OpenDialog ("default/Game/Prefabs/UIView/AccountTips_toggleRoles");
		ViewAccountTipstoggleRoleslogic logic = dialog.GetComponent<ViewAccountTipstoggleRoleslogic> ();
		roleInfo = role;
		logic.RefreshDataBind ();
		logic.yesFunc = onyes;
		logic.noFunc = onno;
	}
}
#endregion

#region glory
/// <summary>
/// Pairs a progress entry from the server with the static Honorwall config row it refers to by key.
/// </summary>
public class HonorInnerInfo
{
	public HonorProcess netInfo;
	public Honorwall fixedInfo;

	public HonorInnerInfo (HonorProcess netInfo, Honorwall fixedInfo)
	{
		this.netInfo = netInfo;
		this.fixedInfo = fixedInfo;
	}
}
public class ViewAchievementCellAdapter : ListDataAdapter
{
	public List<HonorInnerInfo> honorList = new List<HonorInnerInfo> ();

	/// <summary>
	/// Rebuilds the list from the user's progress dictionary, looking up the config row by each
	/// key, and orders it by config rank with the lowest first.
	/// </summary>
	public override void Initialize ()
	{
		honorList.Clear ();
		Honorwall honor;
		foreach (var item in ANetModulesDataAtlas.userInfo.honorProcessDic) {
			honor = ADataAtlasManager.GetDataWithTypeById<Honorwall> (item.Key);
			honorList.Add (new HonorInnerInfo (item.Value, honor));
		}
		honorList.Sort ((HonorInnerInfo a, HonorInnerInfo b) => {
			return a.fixedInfo.rank - b.fixedInfo.rank;
		});
	}

	public override int GetCount ()
	{
		return honorList.Count;
	}

	public override void FillItemData (GameObject item, int cellindex)
	{
		ViewAchievementCellMapper mapper = item.GetComponent<ViewAchievementCellMapper> ();
		// receivedIndex counts tiers already claimed, and each honor has five tiers. At 5 the
		// honor is finished and the display stays on the last tier, index 4. At 2, tier index 2 is
		// shown with its task, name and reward.
		int receivedIndex = honorList [cellindex].netInfo.receivedIndex;
		bool hasFinish = receivedIndex >= 5;
		receivedIndex = receivedIndex >= 5 ? 4 : receivedIndex;
		if (mapper.icon == null || mapper.achieve_name == null) {
			ADebug.Log ("some component is miss:");
			return;
		}

		// honorLink, honorName and rewardNum are parallel per-tier arrays indexed by the clamped
		// receivedIndex.
		Task2 task = ADataAtlasManager.GetDataWithTypeById<Task2> (honorList [cellindex].fixedInfo.honorLink [receivedIndex]);
		if (task == null) {
			ADebug.Log ("glory Task is miss:" + honorList [cellindex].fixedInfo.honorLink [receivedIndex]);
			return;
		}
		ZaldeVexTools.SetImageSprite (mapper.icon, task.iconId);
		mapper.achieve_name.text = ZaldeVexTools.GetStringContentFormat (honorList [cellindex].fixedInfo.honorName [receivedIndex]);
		// Shows only the second colon-separated field of the reward entry.
		mapper.reward.text = honorList [cellindex].fixedInfo.rewardNum [receivedIndex].Split (':') [1];
		mapper.info.text = ZaldeVexTools.GetStringContentFormat (task.taskDescription);
		// The text reads as the task's stage, then "/", then the current progress; the slider runs
		// from 0 to stage.
		mapper.progressNum.text = task.stage.ToString () + "/" + honorList [cellindex].netInfo.currentProcess.ToString ();
		mapper.progressBar.minValue = 0;
		mapper.progressBar.maxValue = task.stage;
		mapper.progressBar.value = honorList [cellindex].netInfo.currentProcess;
		if (hasFinish) {
			mapper.panelText.SetActive (true);
			mapper.panelBtn.SetActive (false);
			mapper.panelSlider.SetActive (false);
			mapper.panelPrize.SetActive (false);
		} else {
			mapper.panelText.SetActive (false);
			// The claim button is shown when the shown tier is below completeIndex, meaning it is
			// done but not yet claimed. Otherwise the progress slider is shown.
			if (receivedIndex < honorList [cellindex].netInfo.completeIndex) {
				mapper.panelBtn.SetActive (true);
				mapper.panelSlider.SetActive (false);
			} else {
				mapper.panelBtn.SetActive (false);
				mapper.panelSlider.SetActive (true);
			}
		}


		// Lights the first completeIndex of the five stars and clears the rest; a completeIndex
		// above 5 would index past the star array.
		int ii = 0;
		for (; ii < honorList [cellindex].netInfo.completeIndex; ii++) {
			mapper.starArray [ii].isOn = true;
		}
		for (; ii < 5; ii++) {
			mapper.starArray [ii].isOn = false;
		}
			
		// Copies the row index for the lambda. The lambda also captures the clamped receivedIndex
		// and asks for tier receivedIndex + 1.
		int temp = cellindex;
		mapper.receiveBtn.onClick.RemoveAllListeners ();
		mapper.receiveBtn.onClick.AddListener (() => {
			ViewAchievementLogic.SendGetHonorRewardMessage (honorList[temp].netInfo.honorID, receivedIndex + 1);
		});
	}
}



/// <summary>
/// Shows honors as badges, three per row, in the dictionary's enumeration order without sorting.
/// </summary>
public class ViewAchievementBadgeCellAdapter : ListDataAdapter
{
	public List<HonorProcess> honorList = new List<HonorProcess> ();

	public override void Initialize ()
	{
		honorList.Clear ();
		foreach (var item in ANetModulesDataAtlas.userInfo.honorProcessDic) {
			honorList.Add (item.Value);
		}
	}

	public override int GetCount ()
	{
		// Integer division plus one: 7 honors give 7/3+1 = 3 rows, the last holding only the
		// seventh badge. 6 honors also give 3 rows, the last with every panel hidden.
		return honorList.Count  / 3 + 1;
	}

	public override void FillItemData (GameObject item, int cellindex)
	{
		ViewAchievementBadgeCellMapper mapper = item.GetComponent<ViewAchievementBadgeCellMapper> ();
		if (mapper.cellIcon == null || mapper.cellName == null) {
			ADebug.Log ("some component is miss:");
			return;
		}

		for (int i = 0; i < 3; i++) {
			// Maps slot i of row cellindex to honor 3*cellindex+i; slots past the end of the list
			// are hidden.
			if (3 * cellindex + i < honorList.Count) {
				mapper.panelBadge [i].SetActive (true);
				Honorwall honor = ADataAtlasManager.GetDataWithTypeById<Honorwall> (honorList [3 * cellindex + i].honorID);
				// The badge icon comes from the first tier's task. If that task is missing, the
				// slot stays active but keeps whatever content it already had.
				Task2 task = ADataAtlasManager.GetDataWithTypeById<Task2> (honor.honorLink [0]);
				if (task == null) {
					ADebug.Log ("glory Task is miss:" + honor.honorLink [0]);
					continue;
				}
				ZaldeVexTools.SetImageSprite (mapper.cellIcon [i], task.iconId);
				mapper.cellName [i].text = ZaldeVexTools.GetStringContentFormat (honor.honorwallname);
				int ii = 0;
				for (; ii < honorList[3 * cellindex + i].completeIndex; ii++) {
					mapper.starsArray [i] [ii].isOn = true;
				}
				for (; ii < 5; ii++) {
					mapper.starsArray [i] [ii].isOn = false;
				}
				// A badge stays greyed until all five tiers are complete.
				if (honorList [3 * cellindex + i].completeIndex < 5) {
					mapper.cellIcon [i].SetGray (true);
					mapper.cellIconBg [i].SetGray (true);
				} else {
					mapper.cellIcon [i].SetGray (false);
					mapper.cellIconBg [i].SetGray (false);
				}
			} else {
				mapper.panelBadge [i].SetActive (false);
			}
		}
	}
}

public class ViewAchievementBadgeCellMapper : ListViewCell
{
	public MyImage[] cellIcon;
	public MyImage[] cellIconBg;
	public Text[] cellName;
	public GameObject[] panelBadge;
	public List<Toggle>[] starsArray;

	protected override bool IsBindOnAwake {
		get {
			return true;
		}
	}

	protected override bool IsBindOverrited {
		get {
			return false;
		}
	}

	/// <summary>
	/// The arrays are created before base.Awake. BindOnAwake stores components into them by slot,
	/// so they must exist before any binding.
	/// </summary>
	public override void Awake ()
	{
		cellIcon = new MyImage[3];
		cellIconBg = new MyImage[3];
		cellName = new Text[3];
		panelBadge = new GameObject[3];
		starsArray = new List<Toggle>[3];
		for (int i = 0; i < 3; i++) {
			starsArray [i] = new List<Toggle> ();
		}
		base.Awake ();
	}

	public override void BindOnAwake (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "item_bg1":
			cellIconBg [0] = dataBind.GetComponent<MyImage> ();
			break;
		case "item_bg2":
			cellIconBg [1] = dataBind.GetComponent<MyImage> ();
			break;
		case "item_bg3":
			cellIconBg [2] = dataBind.GetComponent<MyImage> ();
			break;
		case "item_icon1":
			cellIcon [0] = dataBind.GetComponent<MyImage> ();
			break;
		case "item_icon2":
			cellIcon [1] = dataBind.GetComponent<MyImage> ();
			break;
		case "item_icon3":
			cellIcon [2] = dataBind.GetComponent<MyImage> ();
			break;
		case "item_name1":
			cellName [0] = dataBind.GetComponent<Text> ();
			break;
		case "item_name2":
			cellName [1] = dataBind.GetComponent<Text> ();
			break;
		case "item_name3":
			cellName [2] = dataBind.GetComponent<Text> ();
			break;
		case "panel_itemcell1":
			panelBadge [0] = dataBind.gameObject;
			break;
		case "panel_itemcell2":
			panelBadge [1] = dataBind.gameObject;
			break;
		case "panel_itemcell3":
			panelBadge [2] = dataBind.gameObject;
			break;
		// Left, m and right star keys go to badge slots 0, 1 and 2. Each slot's list takes its
		// stars in the order the binds arrive, so the star number in the key does not set the list
		// position.
		case "star_1left":
			starsArray [0].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_1m":
			starsArray [1].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_1right":
			starsArray [2].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_2left":
			starsArray [0].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_2m":
			starsArray [1].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_2right":
			starsArray [2].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_3left":
			starsArray [0].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_3m":
			starsArray [1].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_3right":
			starsArray [2].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_4left":
			starsArray [0].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_4m":
			starsArray [1].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_4right":
			starsArray [2].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_5left":
			starsArray [0].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_5m":
			starsArray [1].Add (dataBind.GetComponent<Toggle> ());
			break;
		case "star_5right":
			starsArray [2].Add (dataBind.GetComponent<Toggle> ());
			break;
		}
	}
}

#endregion
