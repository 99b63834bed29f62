/*
 * Drives the clickable building buttons on the city map. Each button caches its child DataBind
 * views by key. Static handlers rewire its click listener, floating pick icon and status overlays
 * whenever a building's server data changes. BuildingStateChange reads the building's record from
 * the host data buffer and branches first on serverState, then on building ID. It either removes
 * the building, binds the click to a network send, or falls back to NormalButtonEvent, which
 * centers the map and opens the modules dialog. Each server reply is handled by a Net-attributed
 * pair: the first reads the stream into static fields and the second acts on those stored values.
 * Every button shares the static clickTime debounce and the onButtonBuildingInvoke callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using DG.Tweening;
using System.Text;
using Talritec.UI;

/// <summary>
/// A Unity Button attached to each building GameObject. The GameObject's name must be the
/// building's database ID as a number, because ButtonAddEvent and CheckForBuildingCanBeGrade parse
/// it to find the BuildingInfo record.
/// </summary>
public class ButtonBuilding : Button
{
	/// <summary>
	/// 建筑对应生产物的图标
	/// </summary>
	public static Dictionary<string, string> productDic = new Dictionary<string, string>()
	{
		{"FoodFact","icon_foodsmall"},
		{"Smelter","icon_metalsmall"},
		{"Refinery","icon_oilsmall"},
		{"TitaniumPlant","icon_allysmall"},
		{"PowerPlant","power"},
		{"NuclearReactor","power"}
	};

	/// <summary>
	/// Shared by every button. When false, DisplayModuleList does nothing.
	/// </summary>
	public static bool isAllowModuleListPlay = true;
	/// <summary>
	/// Click cooldown in seconds. ButtonAddEvent sets it to 1 after running an action and accepts a
	/// new action only when it is at or below zero. Every active instance's Update subtracts
	/// deltaTime from this one field, so it falls once per active button per frame.
	/// </summary>
	public static float clickTime = 0;
	/// <summary>
	/// One-shot hook. NormalButtonEvent fires it 0.5 seconds after opening the modules dialog and
	/// then sets it to null, so it runs at most once per assignment.
	/// </summary>
	public static Action onButtonBuildingInvoke;

	/// <summary>
	/// The floating pick icon spawned over this building. Null when none is shown. State handlers
	/// destroy it before spawning a replacement, or keep an existing one.
	/// </summary>
	public TargetPick targetPick;
	public TargetPick buildingName;
	/// <summary>
	/// When non-null, a click runs this instead of the debounced action. It bypasses clickTime and
	/// does not set currentBuilding.
	/// </summary>
	public Action moveEvent;
	/// <summary>
	/// Holds the most recent action passed to ButtonAddEvent for this button.
	/// </summary>
	public Action noMoveEvent;
	/// <summary>
	/// Filled once in Awake from every child DataBind, keyed by DataBind.key. The state handlers
	/// index many keys directly ("upgrade", "free", "work", "speed" and others), so a prefab
	/// missing one of them makes those paths throw.
	/// </summary>
	public Dictionary<string, DataBind> buildDataBindMapper = new Dictionary<string, DataBind>();
	public int high = 0;

	protected override void Awake()
	{
		// Passing true includes inactive children, so overlays that start hidden are still found
		// and can be switched on later.
		DataBind[] dataBindArray = gameObject.GetComponentsInChildren<DataBind>(true);
		foreach (DataBind childDisplay in dataBindArray)
		{
			// The indexer assignment overwrites instead of throwing. If two children share a key,
			// the one returned later by GetComponentsInChildren wins.
			buildDataBindMapper[childDisplay.key] = childDisplay;
		}

		// This is an instance subscription. OnDestroy removes it so a destroyed button stops
		// receiving building-state notifications.
		ANotifications.onBuildingStateChange += CheckForBuildingCanBeGrade;
		// The handler is static and Awake runs for every button. Removing it before adding keeps
		// exactly one registration however many buttons exist.
		UnionInfo.OnExitUnionFunc -= OnExitUnionFunc;
		UnionInfo.OnExitUnionFunc += OnExitUnionFunc;
		base.Awake();
	}

	static void OnExitUnionFunc()
	{
		// Empties the user's union helper list before UpdateHelperList(false) runs, so the update
		// starts from an empty list.
		UnionInfo.UserUnion.helperInfoList.Clear ();
		UnionInfo.UserUnion.UpdateHelperList (false);
	}


	public void Update()
	{

		// Counts down only while positive. A frame can push the value slightly below zero, which
		// still counts as ready.
		if(clickTime > 0.0f)
		{
			clickTime -= Time.deltaTime;
		}

	}

	protected override void OnDestroy()
	{
		// Without this the static notification would keep calling CheckForBuildingCanBeGrade on a
		// destroyed component.
		ANotifications.onBuildingStateChange -= CheckForBuildingCanBeGrade;
 		base.OnDestroy();

	}

	
	#region Button Event
	/// <summary>
	/// 显示建筑信息菜单
	/// </summary>
	/// <param name="databaseId"></param>
	public static void DisplayModuleList(long databaseId)
	{
		if (isAllowModuleListPlay)
		{
			// When GetBuildingState reports 1, the building's current click listeners run,
			// whatever state handler last bound them. Otherwise the map only scrolls the building
			// to the center, with no completion callback.
			if(AUILogic.GetBuildingState(0,databaseId,"") == 1)
			{
				Singleton<AHostDataBuffer>.Instance.GetBuilding(databaseId).GetComponent<ButtonBuilding>().onClick.Invoke();//Move building to center then open module dialog
			}
			else
			{
				CityMapManager.myScrollRect.MoveToCenter(Singleton<AHostDataBuffer>.Instance.GetBuilding(databaseId), ViewHUDLogic.Instance.uiNode.center.transform);//Move building to center then open module dialog
			}
            //打开建筑菜单
		}
	}

	/// <summary>
	/// Adds a listener without removing earlier ones. Every caller here runs
	/// onClick.RemoveAllListeners() first so only one action stays bound. Example with a single
	/// active button: a click at time 0 runs call and sets clickTime to 1; a second click 0.5 s
	/// later sees 0.5 and is ignored.
	/// </summary>
	public static void ButtonAddEvent(ButtonBuilding currentButton, Action call)
	{
		currentButton.noMoveEvent = call;
		currentButton.onClick.AddListener(() =>
		{
			// A pending move action takes priority over the building action, so the building
			// action waits until moveEvent is cleared.
			if (currentButton.moveEvent != null)
			{
				currentButton.moveEvent();
			}
			else if(clickTime <= 0.0f)
			{
				// currentBuilding is set before call() runs, so actions such as
				// SendEquipCollectNew that read currentBuilding see this building. For example, a
				// GameObject named "1002" selects record 1002. A non-numeric name or an ID missing
				// from the dictionary throws.
				ANetModulesDataAtlas.currentBuilding = Singleton<AHostDataBuffer>.Instance.BuildingDataDic[long.Parse(currentButton.gameObject.name)];
				call();
				// The cooldown starts only after the action has run. A click ignored by the
				// debounce neither sets currentBuilding nor restarts the timer.
				clickTime = 1;
			}
		});
	}

	/// <summary>
	/// Binds the default click. ArmsDealer opens the modules dialog at once. NuclearReactor opens
	/// it only when TechCenter is at least level 10. Every other building scrolls to the center
	/// first and opens the dialog in the scroll's completion callback.
	/// </summary>
	public static void NormalButtonEvent(ButtonBuilding buttonbuilding)
	{
		ButtonAddEvent(buttonbuilding, () =>
		{
			// The lookup in ButtonAddEvent can yield null. In that case nothing opens.
			if (ANetModulesDataAtlas.currentBuilding == null)
			{
				return;
			}

			// Kept in CityMapManager so dialog code can reach the slot of the selected building.
			CityMapManager.currentSlotGameObject = Singleton<AHostDataBuffer>.Instance.GetSlotGO(ANetModulesDataAtlas.currentBuilding.slotId);//store slot go
			
 			if (ANetModulesDataAtlas.currentBuilding.buildingID == "ArmsDealer")
			{
				AGuide.GuideTestComplete("clickbutton_BuildFunction");

				AUIManager.OpenDialog("default/Game/Prefabs/UIView/modulesDialog",null,(Action<Dialog>)((d) =>
				{
					// Buttons on the UI layer already have UI positions. World-space buttons are
					// converted through WorldToUI before the dialog is placed on them.
					d.transform.position = buttonbuilding.gameObject.layer == ALayerMask.UI ? buttonbuilding.transform.position : ZaldeVexTools.WorldToUI(buttonbuilding.transform.position, 0);
				}));

				// The 0.5 s delay lets the dialog open first. The hook is cleared after it fires,
				// so a later click does not repeat it.
				if(onButtonBuildingInvoke != null)
				{
					DOTween.Sequence().AppendInterval(0.5f).AppendCallback(()=>
					{
						onButtonBuildingInvoke();
						onButtonBuildingInvoke = null;
					});
				}
			}
			else if(ANetModulesDataAtlas.currentBuilding.buildingID == "NuclearReactor")
			{
				// Below TechCenter level 10 the dialog is never opened. A general tip is shown
				// instead.
				if(ZaldeVexTools.GetBuildingLevelWithBuildingId("TechCenter") >= 10)
				{
					CityMapManager.myScrollRect.MoveToCenter(buttonbuilding.transform, ViewHUDLogic.Instance.uiNode.center.transform, ()=>
						{
						    AGuide.GuideTestComplete("clickbutton_BuildFunction");

						    AUIManager.OpenDialog("default/Game/Prefabs/UIView/modulesDialog",null,(Action<Dialog>)((d) =>
						        {
						            d.transform.position = buttonbuilding.gameObject.layer == ALayerMask.UI ? buttonbuilding.transform.position : ZaldeVexTools.WorldToUI(buttonbuilding.transform.position, 0);
						        }));

						    if(onButtonBuildingInvoke != null)
						    {
						        DOTween.Sequence().AppendInterval(0.5f).AppendCallback(()=>
						            {
						                onButtonBuildingInvoke();
						                onButtonBuildingInvoke = null;
						            });
						    }
						});//Move building to center then open module dialog
				}
				else
				{
					AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
					// Fills the tip opened on the line above with the unlock text.
					ViewGeneralTipsLogic.Instance.textContent.text = ZaldeVexTools.GetStringContentFormat("TechCenterLV10Unlock");
				}
			}
			else
			{
				// Same dialog flow as ArmsDealer, but deferred until MoveToCenter finishes, so the
				// dialog is placed at the building's centered position.
				CityMapManager.myScrollRect.MoveToCenter(buttonbuilding.transform, ViewHUDLogic.Instance.uiNode.center.transform, ()=>
					{
				        AGuide.GuideTestComplete("clickbutton_BuildFunction");

				        AUIManager.OpenDialog("default/Game/Prefabs/UIView/modulesDialog",null,(Action<Dialog>)((d) =>
				            {
				                d.transform.position = buttonbuilding.gameObject.layer == ALayerMask.UI ? buttonbuilding.transform.position : ZaldeVexTools.WorldToUI(buttonbuilding.transform.position, 0);
				            }));

				        if(onButtonBuildingInvoke != null)
				        {
				            DOTween.Sequence().AppendInterval(0.5f).AppendCallback(()=>
				                {
				                    onButtonBuildingInvoke();
				                    onButtonBuildingInvoke = null;
				                });
				        }
					});//Move building to center then open module dialog
			}
		});
	}

	#endregion


	#region Button state
	/// <summary>
	/// 除记录以外的删除建筑
	/// </summary>
	/// <param name="dateBaseID"></param>
	public static void RemoveBuildingInfo(long dateBaseID)
	{
		// Frees the slot and deletes the building. The record must still be in BuildingDataDic,
		// because its slotId is read first and the indexer throws otherwise. Slot Btn and Img are
		// assumed non-null; only Col is checked.
		var slot = Singleton<AHostDataBuffer>.Instance.GetSlot(Singleton<AHostDataBuffer>.Instance.BuildingDataDic[dateBaseID].slotId);

		if (slot != null)
		{
			slot.Btn.enabled = true;
			slot.Img.enabled = true;

			if (slot.Col != null)
			{
				slot.Col.enabled = true;
			}
		}


		// Unity's Destroy takes effect at the end of the frame, but the dictionary entry is
		// removed immediately. Code running later this frame can still see the GameObject without
		// its record.
		Destroy(Singleton<AHostDataBuffer>.Instance.GetBuilding(dateBaseID).gameObject);
		Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Remove(dateBaseID);
	}

	/// <summary>
	/// Toggles every building name label. A failure is logged with its stack trace and also posted
	/// asynchronously to the configured httpServer as an error report, so the caller never sees the
	/// exception.
	/// </summary>
	public static void SetAllBuildingName(bool isDisplay = true)
	{
		try
		{
			ATargetPickManager.instance.SetBuildingNameActive(isDisplay);
		}
		catch (Exception e)
		{
			Debug.LogError("ErrorStack: " + e.StackTrace);

			string content = "logic=HttpClientError&clientError=joyId: " + ANetModulesDataAtlas.userInfo.joyId + ", error: " + "BuildingNameErrorStack: " + e.Message + ",stack: " + e.StackTrace + ",instanceId:" + ANetManager.GameServerInstanceID;
			Singleton<WebHttpManager>.Instance.AddRequest(new WebHttp(ANetConfig.GetStrValue("httpServer", "")).SetPostData(content).SetUseAsync(true));

		}
	}

	/// <summary>
	/// 建筑状态变化
	/// </summary>
	/// <param name="dateBaseID"></param>
	public static void BuildingStateChange(long dateBaseID, GameObject temp)
	{
		// Refreshes one building's button after its record changed. The method returns silently
		// when no GameObject exists for the ID. The record, the open "HUD" dialog and the current
		// city entry are then read with indexers, so each must exist.
		var building = Singleton<AHostDataBuffer>.Instance.GetBuilding(dateBaseID);

		if (null == building)
			return;

		// Resets the shared debounce so the click bound below works on the very next tap.
		clickTime = 0;
		//比较服务器最新状态和客户端显示状态，不同时更新客户端显示状态
		var curInfo = Singleton<AHostDataBuffer>.Instance.BuildingDataDic[dateBaseID];

		if (curInfo.buildingID == "Banner") {
			ViewCountryFlagLogic.UpdateFlag ();
		}

		var bb = building.gameObject.GetComponent<ButtonBuilding>();
		ViewHUDLogic viewHudLogic = AUIManager.openedDialogs["HUD"].transform.GetComponent<ViewHUDLogic>();
		CityInfo curCityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
		var childDataDisplayMapper = bb.buildDataBindMapper;
		Building building1 = ADataAtlasManager.GetDataWithTypeById<Building>(curInfo.buildingID);

		//Background of Sleeping
		DataBind effect_sleep;
		childDataDisplayMapper.TryGetValue("effect_sleep", out effect_sleep);

		// The sleep effect is switched on first. Branches 101, 1, 2 and 5 switch it off again;
		// every other path leaves it on.
		if (effect_sleep != null)
		{
			effect_sleep.gameObject.SetActive(true);
		}

		//building name
		if (childDataDisplayMapper.ContainsKey("buildingNameTag"))
		{
			DataBind nameTag = childDataDisplayMapper["buildingNameTag"];
			nameTag.SetActive(false);
		}
		if (childDataDisplayMapper.ContainsKey("building_name"))
		{
			DataBind nameTag = childDataDisplayMapper["building_name"];
			nameTag.SetActive(false);
		}
	
		//Working Logic
		int state = 0;
		// Computes a working flag per component and calls OnBuildingWorkingChanged once per
		// component, so with several components the last one decides the work/free overlay. Keys
		// outside the switch, such as "electrical", keep the previous state value. It starts at 0,
		// so a lone electrical component is not working unless the NuclearReactor rule below
		// applies.
		foreach (var kvp in curInfo.componentDic)
		{
			switch (kvp.Key)
			{
				case "armytrain":
					state = ((ArmyTrain)curInfo.componentDic["armytrain"]).state;
					break;
				case "production":
					state = ((Production)curInfo.componentDic["production"]).state;
					break;
				case "research":
					state = ((Research)curInfo.componentDic["research"]).state;
					break;
				case "defense":
					state = ((Defense)curInfo.componentDic["defense"]).state;
					break;
				case "cure":
					// Cure does not read its component. It is working only when the building's
					// serverState is 6.
					state = curInfo.serverState == 6 ? 1 : 0;
					break;
				case "gem":
					state = ((Gem)curInfo.componentDic["gem"]).state;
					break;
				case "forging":
					state = (int)((Forging)curInfo.componentDic["forging"]).state;
					break;
				case "wall":
					state = ((Wall)curInfo.componentDic["wall"]).state;
					break;
			}
			var isWorking = false;
			// Production is working in every state except 2 and 4. For example, state 1 or 3 gives
			// true, and state 4 gives false.
			if(kvp.Key == "production")
			{
				if(state == 4)
				{
					isWorking = false;
				}
				else if(state == 2)
				{
					isWorking = false;
				}
				else
				{
					isWorking = true;
				}
			}
			else if(kvp.Key == "forging")
			{
				// Forging states are cast to int above. Only 5 and 6 count as working.
				if(state == 5 || state == 6)
				{
					isWorking = true;
				}
				else
				{
					isWorking = false;
				}
			}
			else
			{
				// Every other component type counts as working only in state 1.
				if (state == 1)
				{
					isWorking = true;
				}
				else
				{
					isWorking = false;
				}
			}

			// Overrides the computed flag: a NuclearReactor at level 2 or higher always shows as
			// working.
			if(curInfo.buildingID == "NuclearReactor")
			{
				if(curInfo.level >= 2)
				{
					//核电站一级无work状态
					isWorking = true;
				}
			}

			OnBuildingWorkingChanged(curInfo, isWorking);
		}

		//level update
		DataBind levelBG;
		// The level badge is shown only when the prefab has a "levelBG" bind and the building can
		// level past 1.
		if (childDataDisplayMapper.TryGetValue("levelBG", out levelBG) && building1.maxLevel > 1)
		{
			levelBG.gameObject.SetActive(true);

			// One sprite covers levels 1 to 9. From 10 up, image_1 takes level / 10 and image_10
			// takes level % 10. For example, level 23 sets image_1 to citybuildlv2 and image_10 to
			// citybuildlv3.
			if (curInfo.level < 10)
			{
				var image_single = childDataDisplayMapper["image_single"].GetComponent<MyImage>();
				Iconlist iconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>("citybuildlv" + curInfo.level);
				image_single.sprite = AResource.LoadSpriteFromPrefab(iconList.foldername, iconList.uID);

				childDataDisplayMapper["panel_single"].gameObject.SetActive(true);
				childDataDisplayMapper["panel_digit"].gameObject.SetActive(false);
			}
			else
			{
				var image_1 = childDataDisplayMapper["image_1"].MyImage;
				Iconlist iconList_digit = ADataAtlasManager.GetDataWithTypeById<Iconlist>("citybuildlv" + curInfo.level / 10);
				image_1.sprite = AResource.LoadSpriteFromPrefab(iconList_digit.foldername, iconList_digit.uID);

				var image_10 = childDataDisplayMapper["image_10"].MyImage;
				Iconlist iconList_digit_ = ADataAtlasManager.GetDataWithTypeById<Iconlist>("citybuildlv" + curInfo.level % 10);
				image_10.sprite = AResource.LoadSpriteFromPrefab(iconList_digit_.foldername, iconList_digit_.uID);

				childDataDisplayMapper["panel_single"].gameObject.SetActive(false);
				childDataDisplayMapper["panel_digit"].gameObject.SetActive(true);
			}
		}

		//升级完成状态刷真实数据 会先收到推送需要再发uiLogic
		//Logic///////////////
		if (curInfo.serverState == 101)
		{
			//recover to effect_sleep setting
			if (effect_sleep != null)
			{
				effect_sleep.gameObject.SetActive(false);
			}

			// Any queue entry for this building, or with ID 0, is reset to its idle display. The
			// timer is removed under this building's ID each time an entry matches.
			foreach (var bq in curCityInfo.buildQueueList)
			{
				//重建队列中注销当前建筑进度记时
				if (bq.buildingDataBaseID == dateBaseID || bq.buildingDataBaseID == 0)
				{
					GameTimerManager.Remove(GameTimerType.BuildQueue, dateBaseID.ToString());
					// buildQueueDic must contain bq.timerType, or the indexer throws.
					var currentBuildQueue = viewHudLogic.buildQueueDic[bq.timerType];
					currentBuildQueue.buildQueueProgressBar.fillAmount = 0;
					currentBuildQueue.buildQueueCountdown.text = RedAlertTools.GetStringContentSafe("not_working");
					currentBuildQueue.buildQueueMianFei.SetActive(false);
					currentBuildQueue.buildQueueJianZhu.SetActive(false);
					currentBuildQueue.buildQueueTuBiao.SetActive(false);
					currentBuildQueue.buildQueueSleep.SetActive(true);
					currentBuildQueue.buildQueueIcon.SetActive(true);
					// Shifts the animator state: the previous new state becomes the old state and
					// 0 is the new one. The other branches use 1 and 2 the same way.
					currentBuildQueue.animatorHelper.oldState = currentBuildQueue.animatorHelper.newState;
					currentBuildQueue.animatorHelper.newState = 0;
				}
			}

			if (bb.targetPick != null)
			{
				Destroy(bb.targetPick.gameObject);
			}

			bb.onClick.RemoveAllListeners();

			RemoveBuildingInfo(dateBaseID);

			// The dialogs are closed only when the removed building is the currently selected one,
			// so another building's open dialog is untouched.
			if (ANetModulesDataAtlas.currentBuilding != null && ANetModulesDataAtlas.currentBuilding.dataBaseId == curInfo.dataBaseId)
			{
				AUIManager.CloseDialog("modulesDialog");
				AUIManager.CloseDialog("detailDialog");
				AUIManager.CloseDialog("AcceWithPropsDialog");
				AUIManager.CloseDialog("secondConfirmation_normal");
			}
		}
		else
		{
			// State 0 has no return, so after this block the building-ID switch and the
			// accelerate-dialog refresh still run.
			if (curInfo.serverState == 0)
			{
				if (ANetModulesDataAtlas.currentBuilding != null && ANetModulesDataAtlas.currentBuilding.dataBaseId == curInfo.dataBaseId)
				{
					// The accelerate dialog is closed only when GetBuildingState(0) reports 1.
					if(AUILogic.GetBuildingState(0) == 1)
					{
						AUIManager.CloseDialog("AcceWithPropsDialog");
					}
				}
	
				// Unlike branches 101 and 100, only queue entries with ID 0 are reset here.
				foreach (var bq in curCityInfo.buildQueueList)
				{
					if (bq.buildingDataBaseID == 0)
					{
						GameTimerManager.Remove(GameTimerType.BuildQueue, curInfo.dataBaseId.ToString());
						var currentBuildQueue = viewHudLogic.buildQueueDic[bq.timerType];
						currentBuildQueue.buildQueueProgressBar.fillAmount = 0;
						currentBuildQueue.buildQueueCountdown.text = RedAlertTools.GetStringContentSafe("not_working");
						currentBuildQueue.buildQueueMianFei.SetActive(false);
						currentBuildQueue.buildQueueJianZhu.SetActive(false);
						currentBuildQueue.buildQueueTuBiao.SetActive(false);
						currentBuildQueue.buildQueueSleep.SetActive(true);
						currentBuildQueue.buildQueueIcon.SetActive(true);
						currentBuildQueue.animatorHelper.oldState = currentBuildQueue.animatorHelper.newState;
						currentBuildQueue.animatorHelper.newState = 0;
					}
				}	

				DataBind upgrade;
				// Same upgrade-arrow rule as CheckOneBuildingCanBeGrade. Keep the two in step when
				// changing either.
				if(childDataDisplayMapper.TryGetValue("lvArrow",out upgrade))	
				{
					upgrade.gameObject.SetActive(false);

					if(curInfo.level < building1.maxLevel)
					{
						// levelDataList is indexed by the current level, so level 3 reads element
						// 3. The first prerequisite's building ID and its number from Convert are
						// passed to TrySearchForPreBuilding, and the arrow shows only when that
						// returns true.
						var data = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(building1.levelDataList[curInfo.level]);
						if(ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(data.needBuildingIDList[0]) != null 
						&& ViewLevelUpLogic.TrySearchForPreBuilding(ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(data.needBuildingIDList[0]).buildingID,
					    	                     int.Parse(ZaldeVexTools.Convert(data.needBuildingIDList[0]))))
						{
							upgrade.gameObject.SetActive(true);
						}
					}
				}
			}
			else if (curInfo.serverState == 1)
			{
				if(effect_sleep != null)
				{
					effect_sleep.gameObject.SetActive(false);
				}

				if (bb.targetPick != null)
				{
					Destroy(bb.targetPick.gameObject);
				}

				UnionInfo.UserUnion.UpdateBuildingHelpBubble();

				// The "upgrade" overlay is indexed directly, so every prefab that can reach this
				// state needs that key.
				var up = childDataDisplayMapper["upgrade"];
				up.gameObject.SetActive(true);

				foreach (var bq in curCityInfo.buildQueueList)
				{
					if (bq.buildingDataBaseID == dateBaseID)
					{
						var currentBuildQueue = viewHudLogic.buildQueueDic[bq.timerType];
						currentBuildQueue.buildQueueSleep.SetActive(false);
						currentBuildQueue.buildQueueMianFei.SetActive(false);
						currentBuildQueue.buildQueueTuBiao.SetActive(true);
						ZaldeVexTools.SetImageSprite(currentBuildQueue.buildQueueTuBiao.GetComponent<MyImage>(), curInfo.buildingID);
						currentBuildQueue.buildQueueIcon.SetActive(true);

						// Only the first LEVEL or CREATE timer is registered, under both the
						// BuildQueue and LevelUpNeedQueue types.
						for (int i = 0; i < curInfo.TimerArray.Length; i++)
						{
							if (curInfo.TimerArray[i].type == "LEVEL" || curInfo.TimerArray[i].type == "CREATE")
							{
								GameTimerManager.Add(curInfo.dataBaseId.ToString(), curInfo.TimerArray[i], GameTimerType.BuildQueue);
								GameTimerManager.Add(curInfo.dataBaseId.ToString(), curInfo.TimerArray[i], GameTimerType.LevelUpNeedQueue);
								break;
							}
						}
						
						currentBuildQueue.animatorHelper.oldState = currentBuildQueue.animatorHelper.newState;
						currentBuildQueue.animatorHelper.newState = 1;
						// Stops at the first queue entry for this building.
						break;
					}
				}
				return;
			}
			else if (curInfo.serverState == 2)
			{
				if (effect_sleep != null)
				{
					effect_sleep.gameObject.SetActive(false);
				}

				CheckStateToCloseModuleView(dateBaseID);

				if (bb.targetPick != null)
				{
					Destroy(bb.targetPick.gameObject);
				}
					
				// The timer key is the database ID followed by "LEVEL". For example, building 1002
				// looks up "1002LEVEL".
				if(TimerManager.timerMapper.ContainsKey(curInfo.dataBaseId + "LEVEL"))
				{
					var up = childDataDisplayMapper["upgrade"];
					up.gameObject.SetActive(true);
				}

				bb.targetPick = ATargetPickManager.instance.SpawnPick(PickType.normal, 0, bb.transform, 100, ADataAtlasManager.GetDataWithTypeById<Iconlist>("freeBtn"));
				bb.onClick.RemoveAllListeners();
				ButtonAddEvent(bb, () =>
				{
					AGuide.GuideTestComplete("clickbutton_Free");
					SendAccFreeMessage(dateBaseID);
				});

				// There is no break here, so every queue entry for this building is updated and
				// has its timers added.
				foreach (var bq in curCityInfo.buildQueueList)
				{
					if (bq.buildingDataBaseID == dateBaseID)
					{

						var currentBuildQueue = viewHudLogic.buildQueueDic[bq.timerType];
						var iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(curInfo.buildingID);

						currentBuildQueue.buildQueueSleep.SetActive(false);
						currentBuildQueue.buildQueueMianFei.SetActive(true);
						currentBuildQueue.buildQueueJianZhu.SetActive(false);
						currentBuildQueue.buildQueueTuBiao.SetActive(true);
						// The queue icon is shown with its sprite cleared, unlike state 1, which
						// sets the building's sprite.
						currentBuildQueue.buildQueueTuBiao.GetComponent<MyImage>().sprite = null;
						currentBuildQueue.buildQueueIcon.SetActive(false);

						for (int i = 0; i < curInfo.TimerArray.Length; i++)
						{
							if (curInfo.TimerArray[i].type == "LEVEL" || curInfo.TimerArray[i].type == "CREATE")
							{
								GameTimerManager.Add(curInfo.dataBaseId.ToString(), curInfo.TimerArray[i], GameTimerType.BuildQueue);
								GameTimerManager.Add(curInfo.dataBaseId.ToString(), curInfo.TimerArray[i], GameTimerType.LevelUpNeedQueue);
								break;
							}
						}

						currentBuildQueue.animatorHelper.oldState = currentBuildQueue.animatorHelper.newState;
						currentBuildQueue.animatorHelper.newState = 2;
					}
				}
				return;
			}
			else if (curInfo.serverState == 8)
			{
				CheckStateToCloseModuleView(dateBaseID);

				if (bb.targetPick != null)
				{
					Destroy(bb.targetPick.gameObject);
				}

				bb.targetPick = ATargetPickManager.instance.SpawnPick(PickType.normal, 0, bb.transform, 100, ADataAtlasManager.GetDataWithTypeById<Iconlist>("freeBtn"));
				bb.onClick.RemoveAllListeners();
				ButtonAddEvent(bb, () => 
				{
					AGuide.GuideTestComplete("clickbutton_Free");
					SendAccFreeMessage(dateBaseID);
				});
				return;
			}
			else if (curInfo.serverState == 5)
			{
				//recover to effect_sleep setting
				if (effect_sleep != null)
				{
					effect_sleep.gameObject.SetActive(false);
				}

				bb.onClick.RemoveAllListeners();
				NormalButtonEvent(bb);

				if (bb.targetPick != null)
				{
					Destroy(bb.targetPick.gameObject);
				}
				foreach (var bq in curCityInfo.buildQueueList)
				{
					if (bq.buildingDataBaseID == dateBaseID)
					{

						var currentBuildQueue = viewHudLogic.buildQueueDic[bq.timerType];

						currentBuildQueue.buildQueueSleep.SetActive(false);
						currentBuildQueue.buildQueueMianFei.SetActive(false);
						currentBuildQueue.buildQueueTuBiao.SetActive(true);
						ZaldeVexTools.SetImageSprite(currentBuildQueue.buildQueueTuBiao.GetComponent<MyImage>(), curInfo.buildingID);
						currentBuildQueue.buildQueueIcon.SetActive(true);
						
						GameTimerManager.Add(curInfo.dataBaseId.ToString(), curInfo.TimerArray[0], GameTimerType.BuildQueue);
						GameTimerManager.Add(curInfo.dataBaseId.ToString(), curInfo.TimerArray[0], GameTimerType.LevelUpNeedQueue);

						currentBuildQueue.animatorHelper.oldState = currentBuildQueue.animatorHelper.newState;
						currentBuildQueue.animatorHelper.newState = 1;
						break;
					}
				}
				return;
			}
			else if (curInfo.serverState == 100)
			{
				foreach (var bq in curCityInfo.buildQueueList)
				{
					//重建队列中注销当前建筑进度记时
					if (bq.buildingDataBaseID == dateBaseID || bq.buildingDataBaseID == 0)
					{
						GameTimerManager.Remove(GameTimerType.BuildQueue, dateBaseID.ToString());
						var currentBuildQueue = viewHudLogic.buildQueueDic[bq.timerType];
						currentBuildQueue.buildQueueProgressBar.fillAmount = 0;
						currentBuildQueue.buildQueueCountdown.text = RedAlertTools.GetStringContentSafe("not_working");
						currentBuildQueue.buildQueueMianFei.SetActive(false);
						currentBuildQueue.buildQueueJianZhu.SetActive(false);
						currentBuildQueue.buildQueueTuBiao.SetActive(false);
						currentBuildQueue.buildQueueSleep.SetActive(true);
						currentBuildQueue.buildQueueIcon.SetActive(true);
						currentBuildQueue.animatorHelper.oldState = currentBuildQueue.animatorHelper.newState;
						currentBuildQueue.animatorHelper.newState = 0;
					}
				}

				if (ANetModulesDataAtlas.currentBuilding != null && ANetModulesDataAtlas.currentBuilding.dataBaseId == curInfo.dataBaseId)
				{
					AUIManager.CloseDialog("modulesDialog");
					AUIManager.CloseDialog("detailDialog");
					AUIManager.CloseDialog("AcceWithPropsDialog");
					AUIManager.CloseDialog("secondConfirmation_normal");
				}

				if (bb.targetPick != null)
				{
					Destroy(bb.targetPick.gameObject);
				}

				bb.onClick.RemoveAllListeners();


				RemoveBuildingInfo(dateBaseID);
				return;
			}

			// Reached for state 0 and for any state not handled above, such as 3 or 6.
			switch (curInfo.buildingID)
			{
				case "FoodFact":
				case "Smelter":
				case "Refinery":
				case "TitaniumPlant":
					{
						// A missing component returns from the whole method, so the
						// accelerate-dialog refresh at the end is skipped as well.
						if (!curInfo.componentDic.ContainsKey("production"))
						{
							return;
						}
						// States 1 and 2 show a pick with the product icon, and the click sends a
						// resource-collect request. The pick is spawned, and module dialogs
						// closed, only when no pick is up yet.
						if ((
							(Production)(curInfo.componentDic["production"])).state == 1 ||
							((Production)(curInfo.componentDic["production"])).state == 2)
						{
							if (bb.targetPick == null)
							{
								bb.targetPick = ATargetPickManager.instance.SpawnPick(PickType.normal, 0, bb.transform, 100, ADataAtlasManager.GetDataWithTypeById<Iconlist>(productDic[curInfo.buildingID]));
								CheckStateToCloseModuleView(dateBaseID);
							}

							bb.onClick.RemoveAllListeners();
							ButtonAddEvent(bb, () => { SendResourceCollectMessage(dateBaseID); });
						}
						else if ((
							(Production)(curInfo.componentDic["production"])).state == 0 ||
							((Production)(curInfo.componentDic["production"])).state == 3)
						{
							bb.onClick.RemoveAllListeners();
							NormalButtonEvent(bb);
							if (bb.targetPick != null)
							{
								Destroy(bb.targetPick.gameObject);
							}
						}

						// For these four buildings the "speed" overlay is indexed without a
						// ContainsKey check.
						if (((Production)(curInfo.componentDic["production"])).isSpeedUp)
						{
							childDataDisplayMapper["speed"].gameObject.SetActive(true);
						}
						else
						{
							childDataDisplayMapper["speed"].gameObject.SetActive(false);
						}
      						
						break;
					}
				case "PowerPlant":
					{
						if (!curInfo.componentDic.ContainsKey("electrical"))
						{
							return;
						}

						Electrical electrical = (Electrical)curInfo.componentDic["electrical"];
						// In states 1 and 2 the pick is always replaced, yet the click stays the
						// normal one; PowerPlant does not bind a collect request.
						if (electrical.state == 1 ||
						    electrical.state == 2)
						{
							if (bb.targetPick != null)
							{
								Destroy(bb.targetPick.gameObject);
							}
							bb.targetPick = ATargetPickManager.instance.SpawnPick(PickType.normal, 0, bb.transform, 100, ADataAtlasManager.GetDataWithTypeById<Iconlist>(productDic[curInfo.buildingID]));
							CheckStateToCloseModuleView(dateBaseID);
							bb.onClick.RemoveAllListeners();
							NormalButtonEvent(bb);
						}
						else if (electrical.state == 0 ||
						         electrical.state == 3)
						{
							bb.onClick.RemoveAllListeners();
							NormalButtonEvent(bb);
							if (bb.targetPick != null)
							{
								Destroy(bb.targetPick.gameObject);
							}
						}

						// Unlike production buildings, the "speed" overlay is optional here.
						if(childDataDisplayMapper.ContainsKey("speed"))
						{
							if (electrical.isSpeedUp)
							{
								childDataDisplayMapper["speed"].gameObject.SetActive(true);
							}
							else
							{
								childDataDisplayMapper["speed"].gameObject.SetActive(false);
							}
						}

      						
						break;
					}
				case "SoldiersCamp":
				case "WarFact":
				case "TankFact":
				case "AirCom":
				case "MilitaryFact":
					{
						if (!curInfo.componentDic.ContainsKey("armytrain"))
						{
							return;
						}
						// Only state 2 shows the training-completed pick. Its click sends the
						// training-collect request that triggers the troop animation in
						// TrainingCollectMessageRecieveDoEvent.
						if (((ArmyTrain)curInfo.componentDic["armytrain"]).state == 2)
						{
							if (bb.targetPick == null)
							{
								bb.targetPick = ATargetPickManager.instance.SpawnPick(PickType.normal, 0, bb.transform, 100, ADataAtlasManager.GetDataWithTypeById<Iconlist>("trainingCompletedBtn"));
								CheckStateToCloseModuleView(dateBaseID);
							}

							bb.onClick.RemoveAllListeners();
							ButtonAddEvent(bb, () =>
							{
								AGuide.GuideTestComplete("clickbutton_RecallTroops");
								SendTrainingCollectMessage(dateBaseID);
							});

							// Closes the soldierProduct dialog so it does not remain open beside
							// the collect pick.
							if (AUIManager.IsDialogOpen("soldierProduct"))
								AUIManager.CloseDialog("soldierProduct");
						}
						else
						{
							bb.onClick.RemoveAllListeners();
							NormalButtonEvent(bb);
							if (bb.targetPick != null)
							{
								Destroy(bb.targetPick.gameObject);
							}
						}
      						
						break;
					}
				case "OrePurifier":
					{
						if (!curInfo.componentDic.ContainsKey("gem"))
						{
							return;
						}
						// Gem state 1 shows the work overlay with the item icon of the gem being
						// produced.
						if (((Gem)curInfo.componentDic["gem"]).state == 1)
						{
							childDataDisplayMapper["work"].gameObject.SetActive(true);
							var itemData = ADataAtlasManager.GetDataWithTypeById<Item>(((Gem)curInfo.componentDic["gem"]).gemID);
							var iconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemData.iconId);
							childDataDisplayMapper["work_icon"].GetComponent<MyImage>().sprite = AResource.LoadSpriteFromPrefab(iconList.foldername, iconList.uID);

						}
						else
						{
							childDataDisplayMapper["work"].gameObject.SetActive(false);
						}

						// When the purifier view is open, the view refreshes after 0.2 s, and its
						// main animator runs only while the gem component is in state 1.
						if (ViewOrePurifierLogic.instance != null)
						{
							DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() =>
							{
								ViewOrePurifierLogic.instance.RefreshDialog();
							}).Play();


							var Animator = ViewOrePurifierLogic.instance.GetDataBind("icon_main").GetComponent<Animator>();
							if (((Gem)curInfo.componentDic["gem"]).state == 1)
							{
								Animator.enabled = true;
								childDataDisplayMapper["work"].gameObject.SetActive(true);
							
								var itemData = ADataAtlasManager.GetDataWithTypeById<Item>(((Gem)curInfo.componentDic["gem"]).gemID);
								var iconList = ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemData.iconId);
								childDataDisplayMapper["work_icon"].GetComponent<MyImage>().sprite = 
									AResource.LoadSpriteFromPrefab(iconList.foldername, iconList.uID);
							
							}
							else
							{
								Animator.enabled = false;
								childDataDisplayMapper["work"].gameObject.SetActive(false);
							}
						}

						var productedGem = ((Gem)curInfo.componentDic["gem"]).productedList;
						// Finished gems take priority. The pick shows the first gem's icon, and
						// the click sends the gem message for that gem. The ID, gem and icon are
						// captured when the click is bound, not when it fires.
						if (productedGem.Count > 0)
						{
							if (bb.targetPick != null)
							{
								Destroy(bb.targetPick.gameObject);
							}
							var productingGemId = productedGem[0];
							var dataBaseId = dateBaseID;
							var targetPickIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Item>(productingGemId).iconId);
							bb.targetPick = ATargetPickManager.instance.SpawnPick(PickType.normal, 0, bb.transform, 100, targetPickIcon);
							bb.onClick.RemoveAllListeners();
							ButtonAddEvent(bb, () =>
							{
								ViewOrePurifierLogic.dooberIcon = targetPickIcon;
								ViewOrePurifierLogic.SendGemMessage(dataBaseId, productingGemId);
							});
							CheckStateToCloseModuleView(dateBaseID);
						}
						else
						{
							bb.onClick.RemoveAllListeners();
							NormalButtonEvent(bb);
							if (bb.targetPick != null)
							{
								// When no finished gems remain but a pick is still up, an acquire
								// doober flies from the pick before it is destroyed.
								AUIManager.CreateDooberForAcquire(bb.targetPick.iconlist, ZaldeVexConst.AcquireType.Item, bb.targetPick.transform.position, 0, true);
								Destroy(bb.targetPick.gameObject);
							}
						}

						break;
					}
				case "TechCenter":
					{
						// With unionId 0 the normal click is bound. Otherwise
						// UpdateBuildingHelpBubble decides the pick and click for this building.
						if (ANetModulesDataAtlas.userInfo.unionId == 0)
						{
							bb.onClick.RemoveAllListeners();
							NormalButtonEvent(bb);
							if (bb.targetPick != null)
							{
								Destroy(bb.targetPick.gameObject);
							}
						}
						else
						{
							UnionInfo.UserUnion.UpdateBuildingHelpBubble(curInfo);
						}
						if (AUIManager.openedDialogs.ContainsKey("researchTechView"))
						{
							ViewTechOrSkillTreeLogic.instance.TechTreeRefresh();
						}
						if (AUIManager.openedDialogs.ContainsKey("collageView"))
						{
							var collageView = AUIManager.openedDialogs["collageView"];
							// The collage view is set to the "busy" tab while research state is 1,
							// and to "free" otherwise. It is then rebuilt by Destroy, StartBegin
							// and RefreshDataBind in that order.
							if (((Research)curInfo.componentDic["research"]).state == 1)
							{
								collageView.tabName = "busy";
							}
							else
							{
								collageView.tabName = "free";
							}
							collageView.ChangeViewState();
							ViewCollageLogic.instance.Destroy();
							ViewCollageLogic.instance.StartBegin();
							ViewCollageLogic.instance.RefreshDataBind();
						}
						AUIManager.CloseDialog("researchTechLevelUp");
						break;
					}

				case "EquipLab":
					{
						if (!curInfo.componentDic.ContainsKey("forging"))
						{
							return;
						}

						var forgingState = ((Forging)curInfo.componentDic["forging"]).state;
						// Finished make or refit shows the completed pick, and the click sends
						// SendEquipCollectNew. Free, making and refitting restore the normal
						// click. Any other forging state leaves the binding unchanged.
						if(forgingState == Forging.ForginState.makeDone || forgingState == Forging.ForginState.refitDone)
						{
							if(AUIManager.openedDialogs.ContainsKey("forgingView"))
							{
								ViewForgingLogic.instance.RefreashDialog();
							}

							if (bb.targetPick == null)
							{
								bb.targetPick = ATargetPickManager.instance.SpawnPick(PickType.normal, 0, bb.transform, 100, ADataAtlasManager.GetDataWithTypeById<Iconlist>("equipIntensifyCompletedBtn"));
								CheckStateToCloseModuleView(dateBaseID);
							}
							bb.onClick.RemoveAllListeners();
                            // SendEquipCollectNew reads currentBuilding. ButtonAddEvent sets it
                            // from this button before the action runs, so the request carries this
                            // building's ID.
                            ButtonAddEvent(bb, () => { SendEquipCollectNew(); });
						}
						else if(forgingState == Forging.ForginState.free || forgingState == Forging.ForginState.making || forgingState == Forging.ForginState.refitting)
						{
							bb.onClick.RemoveAllListeners();
							NormalButtonEvent(bb);
							if (bb.targetPick != null)
							{
								Destroy(bb.targetPick.gameObject);
							}
						}
						break;
					}
				case "Hospital":
				case "Repairer":
					{
						bb.onClick.RemoveAllListeners();
						NormalButtonEvent(bb);
						if (bb.targetPick != null)
						{
							Destroy(bb.targetPick.gameObject);
						}

						//修补所
						if(ViewTreatmentLogic.armySum(curInfo.buildingID) > 0)
						{
							childDataDisplayMapper["ready"].gameObject.SetActive(true);
						}
						else
						{
							childDataDisplayMapper["ready"].gameObject.SetActive(false);
						}

						break;
					}
				case "GrandeCannon":
				case "LaserTower":
				case "TeslaCoil":
					{
						if (!curInfo.componentDic.ContainsKey("defense"))
						{
							return;
						}
						if (ViewFixLogic.instance != null)
						{
							DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() =>
							{
								ViewFixLogic.instance.Refreash();
							}).Play();
						}
						bb.onClick.RemoveAllListeners();
						NormalButtonEvent(bb);
						if (bb.targetPick != null)
						{
							Destroy(bb.targetPick.gameObject);
						}
						// Defense state 0 shows only the work overlay. State 1 shows free and
						// repair. Any other state shows free and damaged.
						var hurt = (Defense)curInfo.componentDic["defense"];
						if(hurt.state == 0)
						{
							childDataDisplayMapper["work"].gameObject.SetActive(true);
							childDataDisplayMapper["free"].gameObject.SetActive(false);
							childDataDisplayMapper["damaged"].gameObject.SetActive(false);
							childDataDisplayMapper["repair"].gameObject.SetActive(false);
						}
						else if(hurt.state == 1)
						{
							childDataDisplayMapper["work"].gameObject.SetActive(false);
							childDataDisplayMapper["free"].gameObject.SetActive(true);
							childDataDisplayMapper["damaged"].gameObject.SetActive(false);
							childDataDisplayMapper["repair"].gameObject.SetActive(true);
						}
						else
						{
							childDataDisplayMapper["work"].gameObject.SetActive(false);
							childDataDisplayMapper["free"].gameObject.SetActive(true);
							childDataDisplayMapper["damaged"].gameObject.SetActive(true);
							childDataDisplayMapper["repair"].gameObject.SetActive(false);
						}
						
						break;
					}
				case "NuclearReactor":
					{
						// Reads the electrical component without a ContainsKey check. States 1 and
						// 2 bind a resource-collect click like the production buildings.
						var state1 = ((Electrical)curInfo.componentDic["electrical"]).state;
						if (state1 == 1 ||
						    state1 == 2)
						{
							if (bb.targetPick == null)
							{
								bb.targetPick = ATargetPickManager.instance.SpawnPick(PickType.normal, 0, bb.transform, 100, ADataAtlasManager.GetDataWithTypeById<Iconlist>(productDic[curInfo.buildingID]));
								CheckStateToCloseModuleView(dateBaseID);
							}
							bb.onClick.RemoveAllListeners();
							ButtonAddEvent(bb, () => { SendResourceCollectMessage(dateBaseID); });
						}
						else
						{
							bb.onClick.RemoveAllListeners();
							NormalButtonEvent(bb);
							if (bb.targetPick != null)
							{
								Destroy(bb.targetPick.gameObject);
							}
						}


						// Overlays: state 255 shows damaged only, state 6 shows free, and any
						// other state shows work.
						if (state1 == 255)
						{
							childDataDisplayMapper["damaged"].gameObject.SetActive(true);//复活
							childDataDisplayMapper["work"].gameObject.SetActive(false);
							childDataDisplayMapper["free"].gameObject.SetActive(false);

						}
						else
						{
							childDataDisplayMapper["damaged"].gameObject.SetActive(false);
							if (state1 != 6)
							{
								childDataDisplayMapper["work"].gameObject.SetActive(true);
								childDataDisplayMapper["free"].gameObject.SetActive(false);
							}
							else
							{
								childDataDisplayMapper["work"].gameObject.SetActive(false);
								childDataDisplayMapper["free"].gameObject.SetActive(true);
							}

						}
      						
						break;
					}
				case "Fence":
					{
						if (ViewDefenseLogic.instance != null)
						{
							DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() =>
							{
								ViewDefenseLogic.RefreshView();
							}).Play();
						}
						// Any non-zero fireState for the current city shows the optional fire
						// overlay.
						if (ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].fireState == 0)
						{
							if(childDataDisplayMapper.ContainsKey("fire"))
							{
								childDataDisplayMapper["fire"].gameObject.SetActive(false);
							}
						}
						else
						{
							if(childDataDisplayMapper.ContainsKey("fire"))
							{
								childDataDisplayMapper["fire"].gameObject.SetActive(true);
							}
						}
						bb.onClick.RemoveAllListeners();
						NormalButtonEvent(bb);
						if (bb.targetPick != null)
						{
							Destroy(bb.targetPick.gameObject);
						}
						break;
					}
				case "TradeCenter":
					{
						bb.onClick.RemoveAllListeners();
						NormalButtonEvent(bb);
						if (bb.targetPick != null)
						{
							Destroy(bb.targetPick.gameObject);
						}
						// The trade view refresh is delayed 0.2 s and happens only when the record
						// has timers and the view is open.
						if (curInfo.timersSize > 0 && ViewBusinessResouceLogic.instance != null)
						{
							DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() =>
							{
								ViewBusinessResouceLogic.instance.RemoveCallback();//commerce saved buttonBuilding is null
								ViewBusinessResouceLogic.instance.RefreshDialog();
							}).Play();
						}
						break;
					}
				case "Billboard":
					{
						bb.onClick.RemoveAllListeners();
						NormalButtonEvent(bb);
						if (bb.targetPick != null)
						{
							Destroy(bb.targetPick.gameObject);
						}
						ViewGameNoticeLogic.SetLoginViewUnread();
						break;
					}
				default:
					{
						bb.onClick.RemoveAllListeners();
						NormalButtonEvent(bb);
						if (bb.targetPick != null)
						{
							Destroy(bb.targetPick.gameObject);
						}
						break;
						//cure / wall / 
					}
			}
			//refresh time for accelerate dialog
			if(ViewAccelerateWithPropsLogic.instance != null)
			{
				// After 0.2 s the accelerate dialog is refreshed while currentBuilding, not
				// necessarily this building, still has timers and valid props. Otherwise the
				// dialog is closed.
				DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() => 
				{
					if(ANetModulesDataAtlas.currentBuilding.timersSize > 0 && ViewAccelerateWithPropsAdapter.IsContainValidAccProps())
					{
						ViewAccelerateWithPropsLogic.instance.RefreashDialogFull();
					}
					else
					{
						AUIManager.CloseDialog("AcceWithPropsDialog");
					}
				}).Play();
			}

		}
	}

	/// <summary>
	/// Compares an incoming server record with the stored one to play completion or start effects.
	/// It must run while BuildingDataDic still holds the previous record; if that entry were
	/// already newBuilding, newLevel &gt; curLevel could never hold. Any exception is logged and
	/// swallowed.
	/// </summary>
	public static void BuildingCompnentStateChange(BuildingInfo newBuilding)
	{
		try
		{
			if (Singleton<AHostDataBuffer>.Instance.BuildingDataDic.ContainsKey(newBuilding.dataBaseId))
			{
				int curLevel = Singleton<AHostDataBuffer>.Instance.BuildingDataDic[newBuilding.dataBaseId].level;
				int newLevel = newBuilding.level;

				BuildingInfo curInfo = Singleton<AHostDataBuffer>.Instance.BuildingDataDic[newBuilding.dataBaseId];
				int curState = -1;
				int newState = -1;

				var keyEnumerator = curInfo.componentDic.GetEnumerator();

				while (keyEnumerator.MoveNext())
				{
					var kvp = keyEnumerator.Current;

					switch (kvp.Key)
					{
						case "armytrain":
							curState = ((ArmyTrain)kvp.Value).state;
							newState = ((ArmyTrain)newBuilding.componentDic["armytrain"]).state;
							break;
						case "production":
							curState = ((Production)kvp.Value).state;
							newState = ((Production)newBuilding.componentDic["production"]).state;
							break;
						case "research":
							curState = ((Research)kvp.Value).state;
							newState = ((Research)newBuilding.componentDic["research"]).state;
							break;
						case "defense":
							curState = ((Defense)kvp.Value).state;
							newState = ((Defense)newBuilding.componentDic["defense"]).state;
							break;
						case "cure":
							curState = ((Cure)kvp.Value).state;
							newState = ((Cure)newBuilding.componentDic["cure"]).state;
							break;
						case "gem":
							curState = ((Gem)kvp.Value).state;
							newState = ((Gem)newBuilding.componentDic["gem"]).state;
							break;
						case "forging":
							curState = (int)((Forging)kvp.Value).state;
							newState = (int)((Forging)newBuilding.componentDic["forging"]).state;
							break;
						case "wall":
							curState = ((Wall)kvp.Value).state;
							newState = ((Wall)newBuilding.componentDic["wall"]).state;
							break;
					}
				}

				Building building = ADataAtlasManager.GetDataWithTypeById<Building>(newBuilding.buildingID);
				// States 0 and 6 are completion states. A higher level shows the level_up tip, for
				// example stored level 4 becoming 5. At the same level, completion plays only if
				// the stored state was non-zero, and the build_building tip shows only if the
				// stored record had a CREATE timer.
				if (newBuilding.serverState == 0 || newBuilding.serverState == 6)
				{
					if (newLevel > curLevel)
					{
						OnBuildingUpgradeComplete(newBuilding);
						Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(building.buildingName);
						ViewHUDLogic.Instance.ShowTip("get_building_information", stringcontent.content, ADataAtlasManager.GetDataWithTypeById<Stringcontent>("level_up").content);
						if (ANetModulesDataAtlas.currentBuilding != null
						    && ANetModulesDataAtlas.currentBuilding.dataBaseId == newBuilding.dataBaseId)
							AUIManager.CloseDialog("secondConfirmation_normal");
					}
					else
					{
						if (curInfo.serverState != 0)//BS_Building finished high building
						{
							OnBuildingUpgradeComplete(newBuilding);
							Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(building.buildingName);
							bool isHasCreateTimer = false;	
							foreach (BuildingTimer buildingTimer in curInfo.TimerArray)
							{
								if (buildingTimer.type == "CREATE")
								{
									isHasCreateTimer = true;
									break;
								}
							}
							if(isHasCreateTimer && ViewHUDLogic.Instance != null)
							{
								ViewHUDLogic.Instance.ShowTip("get_building_information", stringcontent.content, ADataAtlasManager.GetDataWithTypeById<Stringcontent>("build_building").content);
							}
						}
					}
				}
				else if (newBuilding.serverState == 100)
				{
					OnBuildingUpgradeComplete(newBuilding);
				}
				else if (newBuilding.serverState == 1)
				{
					OnBuildingStartUpgrading(newBuilding);
				}

				// Copies buildTR from the stored record onto newBuilding, so OnUnionHelpOccured
				// can still reach this button through it.
				newBuilding.buildTR = curInfo.buildTR;
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
			Debug.LogError(e.StackTrace);
		}
	}

	#endregion


	#region Building Upgrade Check

	/// <summary>
	/// 检查所有建筑是否可升级
	/// </summary>
	/// <param name="dateBaseID"></param>
	/// <param name="go"></param>
	public void CheckForBuildingCanBeGrade(long dateBaseID, GameObject go)
	{
		// Uses this button's own name rather than the event's dateBaseID, so every subscribed
		// button rechecks itself on each notification. If parsing fails, ID stays 0 and normally
		// no record matches.
		long ID = 0;
		long.TryParse(gameObject.name, out ID);
		BuildingInfo tempInfo;
		if (Singleton<AHostDataBuffer>.Instance.BuildingDataDic.TryGetValue(ID, out tempInfo))
		{
			CheckOneBuildingCanBeGrade(tempInfo);
		}
	}

	/// <summary>
	/// 建筑收到联盟帮助时
	/// </summary>
	public static void OnUnionHelpOccured(BuildingInfo buildingInfo, int helpCount)
	{
		// A record without buildTR, or a transform without ButtonBuilding, is ignored. State 2 is
		// also skipped so its free pick stays. Otherwise a positive helpCount shows the help pick
		// with a help-all click, and zero restores the normal click.
		if (buildingInfo == null || null == buildingInfo.buildTR)
			return; 
		
		var bb = buildingInfo.buildTR.GetComponent<ButtonBuilding>();

		if (bb == null)
		{
			return;
		}

		if (buildingInfo != null && buildingInfo.serverState != 2)
		{
			if(helpCount > 0)
			{
				if (bb.targetPick == null)
				{
					bb.targetPick = ATargetPickManager.instance.SpawnPick(PickType.normal, 0, bb.transform, 100, ADataAtlasManager.GetDataWithTypeById<Iconlist>("helpAllBtn"));
				}
				
				bb.onClick.RemoveAllListeners();
				ButtonAddEvent(bb, () => { ACustomExpression.Helpall(null); });
			}
			else
			{
				bb.onClick.RemoveAllListeners();
				NormalButtonEvent(bb);
				if (bb.targetPick != null)
				{
					Destroy(bb.targetPick.gameObject);
				}
			}

		}
	}

	/// <summary>
	/// 检查单个建筑是否可升级
	/// </summary>
	/// <returns><c>true</c> if this instance can be grade the specified building; otherwise, <c>false</c>.</returns>
	public bool CheckOneBuildingCanBeGrade(BuildingInfo buildingInfo)
	{
		// Returns true only when the upgrade arrow was switched on. Every false path leaves the
		// arrow hidden if the prefab has one.
		Building building = ADataAtlasManager.GetDataWithTypeById<Building>(buildingInfo.buildingID);
		DataBind upgrade;
		if (buildDataBindMapper.TryGetValue("lvArrow", out upgrade))
		{
			upgrade.gameObject.SetActive(false);
			if (buildingInfo.level < building.maxLevel)
			{
				Buildinglevel data = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(building.levelDataList[buildingInfo.level]);
				if(ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(data.needBuildingIDList[0]) != null
				&& ViewLevelUpLogic.TrySearchForPreBuilding(ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(data.needBuildingIDList[0]).buildingID,
				                     int.Parse(ZaldeVexTools.Convert(data.needBuildingIDList[0]))))
				{
					upgrade.gameObject.SetActive(true);
					return true;
				}
				return false;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Returns the button of the first record with this building ID in dictionary order. If that
	/// record has no GameObject, the method returns null without checking later matches.
	/// </summary>
	public static ButtonBuilding FindBB(string buildName)
	{
		foreach (var binfo in Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Values)
		{
			if (binfo != null && binfo.buildingID == buildName)
			{
                var bui = Singleton<AHostDataBuffer>.Instance.GetBuilding(binfo.dataBaseId);
                if (null == bui)
                    return null;
                return bui.gameObject.GetComponentInChildren<ButtonBuilding>();
			}
		}

		return null;
	}

	/// <summary>
	/// 建筑升级开始
	/// </summary>
	/// <param name="buildingInfo"></param>
	public static void OnBuildingStartUpgrading(BuildingInfo buildingInfo)
	{

	}

	/// <summary>
	/// 建筑升级完成
	/// </summary>
	/// <param name="buildingInfo"></param>
	public static void OnBuildingUpgradeComplete(BuildingInfo buildingInfo)
	{
		// The sound plays even when the building's GameObject is gone.
		PlayCompleteAudio();

		var building = Singleton<AHostDataBuffer>.Instance.GetBuilding(buildingInfo.dataBaseId);
		if (building != null)
		{
			var bb = building.gameObject.GetComponent<ButtonBuilding>();
			// Requires the "upgrade", "building", "free" and "upgradeComplete" binds.
			bb.buildDataBindMapper["upgrade"].gameObject.SetActive(false);
			bb.buildDataBindMapper["building"].gameObject.SetActive(false);
			bb.buildDataBindMapper["free"].gameObject.SetActive(true);

			var dataBindUC = bb.buildDataBindMapper["upgradeComplete"];
			dataBindUC.gameObject.SetActive (false);
			//HACK： 无法重播建造完成
			dataBindUC.gameObject.SetActive (true);

			// The completion effect stays visible 8 s for CityCenter and 1.5 s for every other
			// building.
			float completeDisplayTime;
			if (buildingInfo.buildingID == "CityCenter")
			{
				completeDisplayTime = 8;
			}
			else
			{
				completeDisplayTime = 1.5f;
			}

			DOTween.Sequence().AppendInterval(completeDisplayTime).AppendCallback(() =>
			{
				dataBindUC.gameObject.SetActive(false);
			});
		}

		if (ViewHUDLogic.Instance != null)
		{
			ViewHUDLogic.Instance.OnBuildingLevelUpComplete(buildingInfo);
		}
    }

	/// <summary>
	/// 建筑工作状态变化
	/// </summary>
	/// <param name="buildingInfo"></param>
	/// <param name="isWorking"></param>
	public static void OnBuildingWorkingChanged(BuildingInfo buildingInfo, bool isWorking)
	{
		// Missing "work" or "free" binds are tolerated. Only the binds that exist are toggled,
		// always to opposite states.
		var building = Singleton<AHostDataBuffer>.Instance.GetBuilding(buildingInfo.dataBaseId);
		if (building != null)
		{
			var bb = building.gameObject.GetComponent<ButtonBuilding>();
			if (bb == null)
			{
				return;
			}
			DataBind work;
			bb.buildDataBindMapper.TryGetValue("work", out work);
			DataBind free;
			bb.buildDataBindMapper.TryGetValue("free", out free);

			if (isWorking)
			{
				if (free != null) free.gameObject.SetActive(false);
				if (work != null) work.gameObject.SetActive(true);
			}
			else
			{
				if (free != null) free.gameObject.SetActive(true);
				if (work != null) work.gameObject.SetActive(false);
			}
		}
	}

	#endregion



	#region Sounds

	public static void PlayCompleteAudio()
	{
		// The default of 1 means sound is on unless the preference was saved as 0.
		if (PlayerPrefs.GetInt("SOUND_OFFON", 1) == 0)
		{
			return;
		}
		Sound sound = ADataAtlasManager.GetDataWithTypeById<Sound>("constructionComplete");
		if (sound != null)
		{
			// Reuses one AudioSource on the scene manager, adding it on first use. A second
			// completion replaces the clip and restarts playback.
			GameObject sounSource = ASceneManager.Instance.gameObject;
            AudioSource audioSource = sounSource.GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = sounSource.AddComponent<AudioSource>();
            }
			audioSource.clip = AResource.Load<AudioClip>(sound.foldername + "/" + sound.uID);
			audioSource.Play();
		}
		else
		{
			ADebug.Log("找不到constructionComplete对应的音频文件");
		}

	}


	#endregion



	#region NetFunctionForModules

	/// <summary>
	/// Closes the five building dialogs only when the ID matches the selected building.
	/// </summary>
	static void CheckStateToCloseModuleView(long databaseID)
	{
		if (ANetModulesDataAtlas.currentBuilding != null && databaseID == ANetModulesDataAtlas.currentBuilding.dataBaseId)
		{
			AUIManager.CloseDialog("modulesDialog");
			AUIManager.CloseDialog("detailDialog");
			AUIManager.CloseDialog("secondConfirmation");
			AUIManager.CloseDialog("AcceWithPropsDialog");
			AUIManager.CloseDialog("secondConfirmation_normal");
		}
	}

	/// <summary>
	/// 发送加速完成建筑消息
	/// </summary>
	/// <param name="dateBaseID"></param>
	static void SendAccFreeMessage(long dateBaseID)
	{
		// Writes Int32 9, Int32 0, the Int64 database ID and Int32 0, in that order.
		ANetManager.SocketGameSend(delegate(NetStream writer)
		{
			((HighPerformanceNetStream)writer).WriteInt32(9);
			((HighPerformanceNetStream)writer).WriteInt32(0);
			((HighPerformanceNetStream)writer).WriteInt64(dateBaseID);
			((HighPerformanceNetStream)writer).WriteInt32(0);
		}, () => { ADebug.Log("AccFree message request has been sent"); });
	}

	/// <summary>
	/// Written by AccFreeOrGoldHandler and read by AccFreeOrGoldHandlerDoEvent.
	/// </summary>
	static byte AccResult;

	/// <summary>
	/// 接收加速完成建筑或黄金消息
	/// </summary>
	[Net(0, 0, 9)]
	public static void AccFreeOrGoldHandler(NetStream reader)
	{
		AccResult = ((HighPerformanceNetStream)reader).ReadByte();

		ADebug.Log("AccFreeOrGold has been responsed");
	}

	[Net(0, 1, 9)]
	public static void AccFreeOrGoldHandlerDoEvent()
	{
		byte result = AccResult;
		AUIManager.CloseDialog("secondConfirmation");
		// When the purifier view is open, the first finished gem of currentBuilding is sent. This
		// needs a gem component with a non-empty produced list, whatever the result byte was.
		if (ViewOrePurifierLogic.instance != null)
		{
			//计算当前建筑状态
			var info = ANetModulesDataAtlas.currentBuilding;
			var gemComponent = (Gem)info.componentDic["gem"];

			ViewOrePurifierLogic.SendGemMessage(info.dataBaseId, gemComponent.productedList[0]);
		}

		// Result 0 closes the training and research accelerate dialogs and refreshes the fix view.
		// Any other result skips this.
		if (result == 0)
		{
			if (AUIManager.IsDialogOpen("soldierProduct"))
				AUIManager.CloseDialog("soldierProduct");
			
			//关闭研究加速界面
			if (AUIManager.IsDialogOpen("researchAccelerate"))
				AUIManager.CloseDialog("researchAccelerate");
				
			if(ViewFixLogic.instance != null)
			{
				ViewFixLogic.instance.Refreash();
			}

		}

		//advanced new guide
		BGuide.Instance.NetOperateDetect(result, GuideStep.step01, NetOperateType.freeBuilding);

		//new guide
		BGuide.Instance.NetOperateDetect(result, GuideStep.step01, NetOperateType.trainingacc);

	}

	/// <summary>
	/// 发送资源收集消息
	/// </summary>
	public static void SendResourceCollectMessage(long dateBaseID)
	{
		// Writes Int32 7, the current city ID and the Int64 database ID, in that order.
		ANetManager.SocketGameSend(delegate(NetStream writer)
		{
			((HighPerformanceNetStream)writer).WriteInt32(7);
			((HighPerformanceNetStream)writer).WriteInt32(ANetModulesDataAtlas.currentCityId);
			((HighPerformanceNetStream)writer).WriteInt64(dateBaseID);
		}, () => { ADebug.Log("Resource Collect message request has been sent"); });

	}

	/// <summary>
	/// 接收资源收集消息
	/// </summary>
	static int collectResult;
	/// <summary>
	/// Shared with the event handler below. Parameters named dateBaseID in other methods shadow
	/// this field, so only the two resource-collect handlers use it.
	/// </summary>
	static long dateBaseID;
	static long getNum;

	[Net(0, 0, 7)]
	public static void ResourceCollectMessageRecieve(NetStream reader)
	{
		ADebug.Log("ResourceCollect Message Recieve");

		// The ID and amount are read only on result 0. On other results the fields keep their
		// previous values, and the event handler does nothing.
		collectResult = ((HighPerformanceNetStream)reader).ReadByte();
		if (collectResult == 0)
		{
			dateBaseID = ((HighPerformanceNetStream)reader).ReadInt64();
			getNum = ((HighPerformanceNetStream)reader).ReadInt64();
		}

	}

	/// <summary>
	/// Six fixed x offsets. The collect animation uses the first five.
	/// </summary>
	static float[] randomNum = {-40, 60, 20, -20, 40, -60};

	[Net(0, 1, 7)]
	public static void ResourceCollectMessageRecieveEvent()
	{
		// On success, five doobers spawn at x offsets -40, 60, 20, -20 and 40, 0.12 s apart, and
		// the amount floats up in green. For example, a getNum of 350 shows "+350". The building's
		// ID must be in productDic.
		if (collectResult == 0)
		{
			var icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(productDic[Singleton<AHostDataBuffer>.Instance.BuildingDataDic[dateBaseID].buildingID]);
			var pos = Singleton<AHostDataBuffer>.Instance.GetBuilding(Singleton<AHostDataBuffer>.Instance.BuildingDataDic[dateBaseID].dataBaseId).transform.position;

			Sequence seq = DOTween.Sequence();
			for (int i = 0; i < 5; i++)
			{
				// p is declared inside the loop, so each callback captures its own offset
				// position.
				var p = pos + new Vector3(randomNum[i], 0, 0);
				seq.AppendCallback(() =>
				   {
					   AUIManager.CreateDooberForAcquire(icon, ZaldeVexConst.AcquireType.Resources, p, 0, true);
				   });
				seq.AppendInterval(0.12f);
			}
			seq.Play();

			AUIManager.FlyText(pos, "+" + getNum.ToString(), Color.green, 50, null, 38);
		}
	}

	/// <summary>
	/// 发送召回消息
	/// </summary>
	static void SendTrainingCollectMessage(long dateBaseID)
	{
		// Writes Int32 6, the current city ID and the Int64 database ID, in that order.
		ANetManager.SocketGameSend(delegate(NetStream writer)
		{
			((HighPerformanceNetStream)writer).WriteInt32(6);
			((HighPerformanceNetStream)writer).WriteInt32(ANetModulesDataAtlas.currentCityId);
			((HighPerformanceNetStream)writer).WriteInt64(dateBaseID);
		}, () => { ADebug.Log("Training Collect message request has been sent"); });

	}

	/// <summary>
	/// 接受召回消息
	/// </summary>
	static byte trainingCollectResult;
	static long trainingCollectDatabaseId;

	[Net(0, 0, 6)]
	public static void TrainingCollectMessageRecieve(NetStream reader)
	{
		// The database ID follows only on result 0.
		trainingCollectResult = ((HighPerformanceNetStream)reader).ReadByte();
		if (trainingCollectResult == 0)
		{
			trainingCollectDatabaseId = ((HighPerformanceNetStream)reader).ReadInt64();
		}
	}

	[Net(0, 1, 6)]
	public static void TrainingCollectMessageRecieveDoEvent()
	{
		
		byte result = trainingCollectResult;

		if (result == 0)
		{
			var dbid = trainingCollectDatabaseId;
			//加资源/单位图标, 放在靠近建筑底座的中间位置
			var num = ((ArmyTrain)Singleton<AHostDataBuffer>.Instance.BuildingDataDic[dbid].componentDic["armytrain"]).trainCount;
			AUIManager.FlyText(Singleton<AHostDataBuffer>.Instance.GetBuilding(dbid).transform.position, "+" + num.ToString(), Color.green, 50, null, 38);

			//出兵动画
			var curBuilding = Singleton<AHostDataBuffer>.Instance.BuildingDataDic[dbid];
			var curSlotID = curBuilding.slotId;
			var curSlotGo = Singleton<AHostDataBuffer>.Instance.GetSlotGO(curSlotID);

			// Without a bornPos child no troop animation plays, but the guide is still notified.
			Transform bornPos = curSlotGo.transform.FindChild("bornPos");

			if (bornPos != null)
			{
				GameObject go = null;
				var armyType = ZaldeVexConst.ArmyType.SoldiersCamp;

				// The prefab depends on building type and, for SoldiersCamp and AirCom, on a
				// substring of armyID. Other building IDs return from the whole method, skipping
				// the guide notification below.
				switch (curBuilding.buildingID)
				{
					case "SoldiersCamp":
						if (((ArmyTrain)curBuilding.componentDic["armytrain"]).armyID.Contains("rocketFlight"))
						{
							go = AUIManager.InstantiatePrefab(bornPos.gameObject, "default/Game/Prefabs/Building/FlightsoldiersGathered", false);
							armyType = ZaldeVexConst.ArmyType.SoldiersFly;
						}
						else
						{
							go = AUIManager.InstantiatePrefab(bornPos.gameObject, "default/Game/Prefabs/Building/SoldiersGathered", false);
							armyType = ZaldeVexConst.ArmyType.SoldiersCamp;
						}
						break;
					case "WarFact":
						go = AUIManager.InstantiatePrefab(bornPos.gameObject, "default/Game/Prefabs/Building/WarchariotGathered", false);
						armyType = ZaldeVexConst.ArmyType.WarFact;
						break;
					case "TankFact":
						go = AUIManager.InstantiatePrefab(bornPos.gameObject, "default/Game/Prefabs/Building/tankGathered", false);
						armyType = ZaldeVexConst.ArmyType.TankFact;
						break;
					case "AirCom":
						var tmpArmyTrain = (ArmyTrain)curBuilding.componentDic["armytrain"];
						if (tmpArmyTrain.armyID.Contains("kirov"))
						{
							go = AUIManager.InstantiatePrefab(bornPos.gameObject, "default/Game/Prefabs/Building/AirshipGathered", false);
							armyType = ZaldeVexConst.ArmyType.Kirov;
						}
						else
						{
							go = AUIManager.InstantiatePrefab(bornPos.gameObject, "default/Game/Prefabs/Building/HelicopterGathered", false);
							armyType = ZaldeVexConst.ArmyType.AirCom;
						}
						break;
					default:
						return;
				}

				ArmyGo(go, armyType, curSlotID);

				// WarFact and TankFact send a second unit along the same path 1 s after the first.
				if (armyType == ZaldeVexConst.ArmyType.WarFact || armyType == ZaldeVexConst.ArmyType.TankFact)
				{
					DOTween.Sequence().AppendInterval(1).AppendCallback(
						() =>
						{
							GameObject go1 = null;
							if (armyType == ZaldeVexConst.ArmyType.WarFact)
							{
								go1 = AUIManager.InstantiatePrefab(bornPos.gameObject, "default/Game/Prefabs/Building/WarchariotGathered", false);
							}
							else if (armyType == ZaldeVexConst.ArmyType.TankFact)
							{
								go1 = AUIManager.InstantiatePrefab(bornPos.gameObject, "default/Game/Prefabs/Building/tankGathered", false);
							}
							ArmyGo(go1, armyType, curSlotID);
						});
				}
			}
		}

		//advanced new guide 
		BGuide.Instance.NetOperateDetect(result, GuideStep.step01, NetOperateType.armyCollect);
	}

	/// <summary>
	/// Moves a spawned troop prefab, then fades and destroys it. Flying types show the take-off
	/// panel, shift by (-100, 100), switch to the flight panel after 1 s and fly straight to the
	/// last path slot at 200 units per second. Ground types walk each slot of pathList in turn at
	/// 150 units per second. For example, a 300-unit leg takes 2 s in flight, or 2 s plus a 0.1 s
	/// pause on foot.
	/// </summary>
	static void ArmyGo(GameObject go, ZaldeVexConst.ArmyType armyType, string slotId)
	{
		DataBind[] dataBinds = go.GetComponentsInChildren<DataBind>(true);

		var cfg = ADataAtlasManager.GetDataWithTypeById<Basebuildingslot>(slotId);

		var seq = DOTween.Sequence();
		
		var originPos = go.transform.localPosition;

		if (armyType == ZaldeVexConst.ArmyType.AirCom || armyType == ZaldeVexConst.ArmyType.Kirov || armyType == ZaldeVexConst.ArmyType.SoldiersFly)
		{
			foreach (DataBind dataBind in dataBinds)
			{
				if (dataBind.key == "panel_takeOff")
				{
					dataBind.gameObject.SetActive(true);
				}
				else
				{
					dataBind.gameObject.SetActive(false);
				}
			}

			go.transform.localPosition += new Vector3(-100, 100, 0);
			var newSlotId = cfg.pathList[cfg.pathList.Count - 1];
			// Path slot IDs are 1-based child indices of pathLayer, so slot "5" is child 4.
			var newBasebuildingslot = CityMapManager.instance.pathLayer.GetChild(int.Parse(newSlotId) - 1);
			var newOriginPos = go.transform.InverseTransformPoint(newBasebuildingslot.position);
			var time = Vector3.Distance(newOriginPos, originPos) / 200;

			seq.AppendInterval(1).AppendCallback(() =>
			{
				foreach (DataBind dataBind in dataBinds)
				{
					if (dataBind.key == "panel_flight")
					{
						dataBind.gameObject.SetActive(true);
					}
					else
					{
						dataBind.gameObject.SetActive(false);
					}
				}
			}).Append(go.transform.DOLocalMove(newOriginPos, time).SetEase(Ease.Linear));


		}
		else
		{
			foreach (string slot in cfg.pathList)
			{
				var newSlotId = slot;

				var newBasebuildingslot = CityMapManager.instance.pathLayer.GetChild(int.Parse(newSlotId) - 1);

				var newOriginPos = go.transform.InverseTransformPoint(newBasebuildingslot.position);
				var time = Vector3.Distance(newOriginPos, originPos) / 150;

				seq.AppendCallback(() =>
				{
					// A target above picks walk_topLeft. Otherwise a target more than 70 units
					// left picks walk_bottomLeft, else walk_bottomRight. For example, a target 80
					// left and lower gives bottomLeft.
					if (newOriginPos.y - go.transform.localPosition.y > 0)
					{
						foreach (DataBind dataBind in dataBinds)
						{
							if (dataBind.key == "walk_topLeft")
							{
								dataBind.gameObject.SetActive(true);
							}
							else
							{
								dataBind.gameObject.SetActive(false);
							}
						}
					}
					else
					{
						if (newOriginPos.x - go.transform.localPosition.x < -70)
						{
							foreach (DataBind dataBind in dataBinds)
							{
								if (dataBind.key == "walk_bottomLeft")
								{
									dataBind.gameObject.SetActive(true);
								}
								else
								{
									dataBind.gameObject.SetActive(false);
								}
							}
						}
						else
						{
							foreach (DataBind dataBind in dataBinds)
							{
								if (dataBind.key == "walk_bottomRight")
								{
									dataBind.gameObject.SetActive(true);
								}
								else
								{
									dataBind.gameObject.SetActive(false);
								}
							}
						}

					}
					// The tween starts inside the callback and is not appended, so the following
					// interval of time + 0.1 s is what makes the sequence wait for each leg.
					go.transform.DOLocalMove(newOriginPos, time).SetEase(Ease.Linear);
				}).AppendInterval(time + 0.1f);

				// Each leg's duration is measured from the previous waypoint, not from the start.
				originPos = newOriginPos;
			}
		}
		// Fades the images of the first active bind over 0.5 s, then destroys the troop after 0.6
		// s and redraws the army. The return keeps it to one destroy. If no bind is active, the
		// object is not destroyed.
		seq.AppendCallback(() =>
			{
				foreach (DataBind dataBind in dataBinds)
				{
					if (dataBind.gameObject.activeSelf)
					{
						Image[] images = dataBind.GetComponentsInChildren<Image>();
						foreach (Image image in images)
						{
							image.DOFade(0, 0.5f);
						}
						DOTween.Sequence().AppendInterval(0.6f).AppendCallback(
							() =>
							{
								GameObject.DestroyImmediate(go);
								CityMapManager.instance.DisplayArmy();
							}).Play();
						return;
					}
				}
			}).Play();


	}

	/// <summary>
	/// 装备进度条小按钮
	/// </summary>
	public static void SendEquipCollect()
	{
		// Writes Int32 40, the current city ID, the Int64 ID of currentBuilding and a trailing
		// Int64 0. currentBuilding must be non-null.
		ANetManager.SocketGameSend(delegate(NetStream writer)
		{
			((HighPerformanceNetStream)writer).WriteInt32(40);
			((HighPerformanceNetStream)writer).WriteInt32(ANetModulesDataAtlas.currentCityId);
			((HighPerformanceNetStream)writer).WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
			((HighPerformanceNetStream)writer).WriteInt64(0);
        }, () => { ADebug.Log("Equip Collect message has been send"); });
	}

    /// <summary>
    /// Bound to the EquipLab completed pick. Writes Int32 183, the current city ID and the Int64 ID
    /// of currentBuilding, with no trailing field.
    /// </summary>
    public static void SendEquipCollectNew()
    {
        ANetManager.SocketGameSend(delegate(NetStream writer)
        {

            ((HighPerformanceNetStream)writer).WriteInt32(183);
            ((HighPerformanceNetStream)writer).WriteInt32(ANetModulesDataAtlas.currentCityId);
            ((HighPerformanceNetStream)writer).WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
   
        }, () => { ADebug.Log("Equip Collect message has been send");});
    }
	#endregion
}
