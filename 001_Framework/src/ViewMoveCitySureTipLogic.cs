/*
 * Runs the confirmation dialog for moving the player's city. On open it hides the HUD and
 * world-map UI and registers itself under "ConstructionSureTip" in a dictionary that all
 * HUD-hiding dialogs share. On close it removes that entry, and it restores the HUD, map UI,
 * camera and highlight only when no other such dialog is left in the dictionary. Bind stores the
 * cost widgets by key and wires the buttons to OnYesFunc or OnNoFunc, each followed by a close.
 * StartEnd then fills those stored widgets with either two resource costs taken from the current
 * city's level data or, for Superb migration, a single item or gold cost.
 */
using DG.Tweening;
using Framework;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ViewMoveCitySureTipLogic : UIViewDataBind
{
	/// <summary>
	/// Set in Awake and OnSpawn and cleared in OnDeSpawn, so Instance is null while the dialog is
	/// despawned.
	/// </summary>
	private static ViewMoveCitySureTipLogic instance;

	/// <summary>
	/// Read by Bind for "build_prize_num" and cleared when closing begins, so a caller has to set
	/// it again before each opening.
	/// </summary>
	public static UnionBuilding uBuildingInfo;

	/// <summary>
	/// Picks the cost layout in StartEnd; it is not reset on close, so the previous value carries
	/// over unless the caller sets it.
	/// </summary>
	public static MigrationType migrationType;

	[HideInInspector]
	public string titleText;

	[HideInInspector]
	public string yesText;

	[HideInInspector]
	public string noText;

	[HideInInspector]
	public Text position;

	/// <summary>
	/// Run by both Btn_sure and Btn_build just before the dialog closes; it may be left null.
	/// </summary>
	public Action OnYesFunc;

	public Action OnNoFunc;

	private MyImage resourceIcon1;

	private MyImage resourceIcon2;

	private Text resourceCost1;

	private Text resourceCost2;

	private Text sureButtonText;

	private Button sureButton;

	private ViewMoveCitySureTipLogic()
	{
	}

	public static ViewMoveCitySureTipLogic Instance
	{
		get
		{
			return ViewMoveCitySureTipLogic.instance;
		}
	}

	public override void Awake()
	{
		ViewMoveCitySureTipLogic.instance = this;
		base.Awake();
	}

	public override void StartBegin()
	{
		ViewHUDLogic HUDLogic = ViewHUDLogic.Instance;
		// Only the first registration of this key hides the HUD and map UI, so opening again while
		// the dialog is already registered does not hide them twice.
		if (!ASceneManager.Instance.openedHideHUDDialogDic.ContainsKey("ConstructionSureTip"))
		{
			ASceneManager.Instance.openedHideHUDDialogDic.Add("ConstructionSureTip", 1);
			ViewHUDLogic.Instance.MoveOut();
			AWorldMapLogic.instance.SetAllUIVisible(false);
		}
		// Both close callbacks remove the key, and a Dictionary Remove on a missing key just
		// returns false. The HUD moves back in as closing begins, while the map UI and camera wait
		// for the close to finish.
		base.GetComponent<Dialog>().AddBeginClose(delegate
		{
			ViewMoveCitySureTipLogic.uBuildingInfo = null;
			ASceneManager.Instance.openedHideHUDDialogDic.Remove("ConstructionSureTip");
			if (ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
			{
				ViewHUDLogic.Instance.MoveIn();
			}
		});
		base.GetComponent<Dialog>().AddClosed(delegate
		{
			ASceneManager.Instance.openedHideHUDDialogDic.Remove("ConstructionSureTip");
			if (ASceneManager.Instance.openedHideHUDDialogDic.Count == 0)
			{
				if (CameraGestureEvent.Instance.needRestore)
				{
					// When a camera position was saved, the camera tweens back over 0.3 s and the
					// map UI reappears only once the tween completes; needRestore is cleared at
					// once so a later close does not tween again.
					Camera.main.transform.DOMove(CameraGestureEvent.Instance.restorePoint, 0.3f, false).SetEase(Ease.InOutSine).OnComplete(delegate
					{
						AWorldMapLogic.instance.SetAllUIVisible(true);
						HUDLogic.SetDistanceLabelVisibility(true);
					});
					CameraGestureEvent.Instance.needRestore = false;
				}
				else
				{
					AWorldMapLogic.instance.SetAllUIVisible(true);
					HUDLogic.SetDistanceLabelVisibility(true);
				}
				// The highlight is cancelled only when no other HUD-hiding dialog remains open.
				ATiledMap.Instance.CancelHighlight();
			}
		});
		// The distance label is hidden on every open, even when the HUD was already hidden by
		// another dialog.
		HUDLogic.SetDistanceLabelVisibility(false);
	}

	public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
	{
		string key;
		switch (key = dataBind.key)
		{
		case "text_sure":
			this.sureButtonText = dataBind.GetComponent<Text>();
			break;
		case "build_prize_num":
			if (ViewMoveCitySureTipLogic.uBuildingInfo != null)
			{
				dataBind.Text.text = ViewMoveCitySureTipLogic.uBuildingInfo.costScores.ToString();
			}
			break;
		case "prize_icon_card2":
			this.resourceIcon1 = dataBind.GetComponent<MyImage>();
			break;
		case "prize_num2":
			this.resourceCost1 = dataBind.GetComponent<Text>();
			break;
		case "prize_icon_card1":
			this.resourceIcon2 = dataBind.GetComponent<MyImage>();
			break;
		case "prize_num1":
			this.resourceCost2 = dataBind.GetComponent<Text>();
			break;
		case "Btn_sure":
			this.sureButton = dataBind.gameObject.GetComponent<Button>();
			// Clearing the listeners first keeps a reused dialog from running the callback once
			// for every earlier bind.
			this.sureButton.onClick.RemoveAllListeners();
			this.sureButton.onClick.AddListener(delegate
			{
				if (this.OnYesFunc != null)
				{
					this.OnYesFunc();
				}
				AUIManager.CloseDialog("ConstructionSureTip");
			});
			break;
		case "Btn_build":
		{
			Button component = dataBind.gameObject.GetComponent<Button>();
			component.onClick.RemoveAllListeners();
			component.onClick.AddListener(delegate
			{
				if (this.OnYesFunc != null)
				{
					this.OnYesFunc();
				}
				AUIManager.CloseDialog("ConstructionSureTip");
			});
			break;
		}
		case "btn_cancel":
		{
			Button component2 = dataBind.gameObject.GetComponent<Button>();
			component2.onClick.RemoveAllListeners();
			component2.onClick.AddListener(delegate
			{
				if (this.OnNoFunc != null)
				{
					this.OnNoFunc();
				}
				AUIManager.CloseDialog("ConstructionSureTip");
			});
			break;
		}
		case "title":
		{
			Text component3 = dataBind.gameObject.GetComponent<Text>();
			// titleText must be set before binding; a later change does not update the label.
			component3.text = this.titleText;
			break;
		}
		case "position":
			this.position = dataBind.gameObject.GetComponent<Text>();
			break;
		}
		yield break;
	}

	public override void StartEnd()
	{
		if (ANetModulesDataAtlas.currentWorldObject != null)
		{
			WorldPlayerCity worldPlayerCity = ANetModulesDataAtlas.currentWorldObject as WorldPlayerCity;
			if (worldPlayerCity != null)
			{
				// The level-data id is "base" plus the city level, e.g. "base5" for a level-5
				// city.
				string id = "base" + worldPlayerCity.GetLevel().ToString();
				Worldbuildinglevel dataWithTypeById = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(id);
				// buildCostList needs at least two entries of the form "resourceId:amount". For
				// example, "r1:500" splits into "r1", which looks up the icon and is used in the
				// sufficiency check, and "500", which is shown as-is and parsed as a long.
				string cost1 = dataWithTypeById.buildCostList[0];
				string cost2 = dataWithTypeById.buildCostList[1];
				string[] cost1Parts = cost1.Split(new char[]
				{
					':'
				});
				string[] cost2Parts = cost2.Split(new char[]
				{
					':'
				});
				Resourcestype dataWithTypeById2 = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(cost1Parts[0]);
				Resourcestype dataWithTypeById3 = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(cost2Parts[0]);
				// Icon and cost 1 come from the "card2"/"num2" keys, and icon and cost 2 come from
				// "card1"/"num1".
				SoldierHelper.SetIcon(this.resourceIcon1, dataWithTypeById2.iconId);
				SoldierHelper.SetIcon(this.resourceIcon2, dataWithTypeById3.iconId);
				SoldierHelper.SetName(this.resourceCost1, cost1Parts[1]);
				SoldierHelper.SetName(this.resourceCost2, cost2Parts[1]);
				if (!ZaldeVexTools.IsResourceSufficient(cost1Parts[0], long.Parse(cost1Parts[1])))
				{
					ZaldeVexTools.SetPoorState(this.resourceCost1);
				}
				if (!ZaldeVexTools.IsResourceSufficient(cost2Parts[0], long.Parse(cost2Parts[1])))
				{
					ZaldeVexTools.SetPoorState(this.resourceCost2);
				}
			}
		}
		// Superb migration hides the second cost slot and reuses slot 1. It shows one item when
		// the player has enough, otherwise the item's gold shop price.
		if (ViewMoveCitySureTipLogic.migrationType == MigrationType.Superb)
		{
			((Component)this.resourceIcon2.transform.parent).gameObject.SetActive(false);
			((Component)this.resourceCost2).gameObject.SetActive(false);
			Item dataWithTypeById4 = ADataAtlasManager.GetDataWithTypeById<Item>("Accurate_Chronosphere");
			ADebug.Assert(dataWithTypeById4 != null, "item表里没有高级迁城道具", new object[0]);
			bool itemEnough = (bool)ACustomExpression.IsMoveCityItemEnough(new object[0]);
			if (itemEnough)
			{
				SoldierHelper.SetIcon(this.resourceIcon1, dataWithTypeById4.iconId);
				SoldierHelper.SetName(this.resourceCost1, "1");
				// The explicit reset matters because slot 1 may have been set to the poor state by
				// the two-resource check just above.
				ZaldeVexTools.SetNormalState(this.resourceCost1, Color.white);
			}
			else
			{
				ADebug.Assert(dataWithTypeById4.goldPrice != "0", "高级迁城道具不可购买", new object[0]);
				// The item's goldPrice serves as the Shop id here.
				Shop dataWithTypeById5 = ADataAtlasManager.GetDataWithTypeById<Shop>(dataWithTypeById4.goldPrice);
				ADebug.Assert(dataWithTypeById5 != null, "shop表里没有高级迁城道具", new object[0]);
				SoldierHelper.SetIcon(this.resourceIcon1, "goldcoin");
				SoldierHelper.SetName(this.resourceCost1, dataWithTypeById5.normalPrice.ToString());
				if (!ZaldeVexTools.IsGoldSufficient(dataWithTypeById5.normalPrice))
				{
					ZaldeVexTools.SetPoorState(this.resourceCost1);
				}
				else
				{
					ZaldeVexTools.SetNormalState(this.resourceCost1, Color.white);
				}
			}
			SoldierHelper.SetI18NName(this.sureButtonText, "atlas_item_removal");
		}
		else
		{
			((Component)this.resourceIcon2.transform.parent).gameObject.SetActive(true);
			((Component)this.resourceCost2).gameObject.SetActive(true);
			SoldierHelper.SetI18NName(this.sureButtonText, "atlas_removal");
		}
	}

	public override void OnSpawn()
	{
		ViewMoveCitySureTipLogic.instance = this;
		base.OnSpawn();
	}

	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		ViewMoveCitySureTipLogic.instance = null;
	}
}
