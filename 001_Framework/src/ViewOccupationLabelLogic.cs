/*
 * Drives the label shown over a world map object, using the state of linkedWorldObject. Bind is
 * called once per bound child, keyed by string: some keys only store the child or one of its
 * components in a field, while others set visibility, text, colour or size at once from the
 * object's type, belong, level and union. StartEnd runs after binding and uses those stored panels
 * to show garrison, protection, monster and countdown state for resource cells and role cities,
 * hooking per-frame timer callbacks that write into countDownNew. RefreshGameTimer is called from
 * outside to push a GameTimer's progress into the stored countdown text and slider.
 */
using UnityEngine;
using System.Collections;
using Framework;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ViewOccupationLabelLogic : UIViewDataBind
{
	public WorldBaseObject linkedWorldObject;

	public GameObject timerPanel;
	public Text timerCountdown;
	public Slider timerProgress;

	protected Text unionShortName;
	protected MyImage unionIcon;
	protected RectTransform nameBG;
	protected Text unionText;
	protected Text nameText;

	protected RectTransform nameBG2;
	protected Text unionText2;
	protected Text nameText2;

	public static List<GameObject> cacheObject = new List<GameObject>();
	GameObject panelcountDownNew;
	Text countDownNew;

	protected DateTime labelDt = new DateTime(0);

	GameObject panelGarrisonedFriend;
	GameObject panelGarrisonedEnemy;
	GameObject panelCannotAttack;
	MyImage monsterImage;

	public override void StartBegin()
	{
		isUseCoroutine = false;
	}
	public override IEnumerator < float > Bind (DataBind dataBind)
	{
		// With no linked object every key is ignored, so no field is stored and StartEnd returns
		// early.
		if (linkedWorldObject != null) {
			switch (dataBind.key) {
			case "state_type":
				// These keys only store references; StartEnd and SetPanelGarrisoned dereference
				// them later, so they must be bound before StartEnd runs.
				panelcountDownNew = dataBind.gameObject;
				break;
			case "zhufang":
				panelGarrisonedFriend = dataBind.gameObject;
				break;
			case "panelGarrisonedEnemy":
				panelGarrisonedEnemy = dataBind.gameObject;
				break;
			case "mianzhan":
				panelCannotAttack = dataBind.gameObject;
				break;
			case "monster":
				monsterImage = dataBind.GetComponent<MyImage>();
				break;
			case "Panel_ally":
			case "Panel_enemy":
			case "Panel_me":
				// All three resource panels go through one method, which shows at most the one
				// whose key matches the object's belong.
				UpdateResourceState(dataBind);
				break;
			case "MonsterTag":
				if (linkedWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_MONSTER 
					|| linkedWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE) {
					dataBind.gameObject.SetActive (true);
				} else {
					dataBind.gameObject.SetActive (false);
				}
				break;
			case "MonsterLevel":
				dataBind.Text.text = string.Format ("{0}", linkedWorldObject.GetLevel ());
				break;
			case "Panel_city":
				if (linkedWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UNION_CITY || linkedWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_ECTYPE) {
					// The city panel is hidden only while the "modulesDialogWorld" dialog is open
					// on this same object; otherwise union cities and ectypes show it.
					if (AUIManager.openedDialogs.ContainsKey ("modulesDialogWorld") && ANetModulesDataAtlas.currentWorldObject == linkedWorldObject) {
						dataBind.gameObject.SetActive (false);
					} else {
						dataBind.gameObject.SetActive (true);
					}
				} else {
					dataBind.gameObject.SetActive (false);
				}
				break;
			case "city_name":
				if (linkedWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_UNION_CITY) {		
					dataBind.Text.text = linkedWorldObject.GetName ();
				}
				break;
			case "buildingNameTag":
				// For role cities the tag stays visible in both branches; only its nameBg child is
				// hidden while the "modulesDialogWorld" dialog is open on this object.
				if (AUIManager.openedDialogs.ContainsKey ("modulesDialogWorld") && ANetModulesDataAtlas.currentWorldObject == linkedWorldObject) {
					if (linkedWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_ROLE_CITY) {
						dataBind.gameObject.SetActive (true);
						dataBind.transform.FindChild ("nameBg").gameObject.SetActive (false);
					} else {
						dataBind.gameObject.SetActive (false);
					}
				} else {
					if (linkedWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_ROLE_CITY) {
						dataBind.gameObject.SetActive (true);
						dataBind.transform.FindChild ("nameBg").gameObject.SetActive (true);
					} else {
						dataBind.gameObject.SetActive (false);
					}
				}
				break;

			case "building_namebg":
				nameBG = dataBind.GetComponent<RectTransform>();
				nameText = ZaldeVexTools.FindDeepChild (dataBind.transform, "name").GetComponent<Text> ();
				nameText.text = linkedWorldObject.GetName ();
				{
					WorldBaseObject.WorldObjectBelong belong = linkedWorldObject.GetBelong ();
					SetNameColor (nameText, belong);
				}
				break;
			case "building_name":
				
				break;
			case "building_level":
				dataBind.Text.text = string.Format ("{0}", linkedWorldObject.GetLevel ());
				break;
			case "alliance_Name":
				unionText = dataBind.GetComponent<Text> ();
				// An empty short name hides the union text; otherwise it is bracketed, so "ABC"
				// becomes "[ABC]".
				string buildingunion = linkedWorldObject.GetUnionShortName ();
				if (buildingunion == "") {
					unionText.gameObject.SetActive (false);
				} else {
					unionText.gameObject.SetActive (true);
					unionText.text = string.Format ("[{0}]", buildingunion);
				}
				break;
			case "fortress_namebg":
				nameBG2 = dataBind.GetComponent<RectTransform>();
				// unionText2 and unionShortName are the same Text; an empty short name hides its
				// parent rather than the text itself.
				unionText2 = unionShortName = ZaldeVexTools.FindDeepChild (dataBind.transform, "allianceName").GetComponent<Text> ();
				string shortname = linkedWorldObject.GetUnionShortName ();
				if (shortname == "") {
					unionShortName.transform.parent.gameObject.SetActive (false);
				} else {
					unionShortName.transform.parent.gameObject.SetActive (true);
					unionShortName.text = string.Format ("[{0}]", shortname);
				}
				nameText2 = ZaldeVexTools.FindDeepChild (dataBind.transform, "name").GetComponent<Text> ();
				nameText2.text = linkedWorldObject.GetName ();
				{
					WorldBaseObject.WorldObjectBelong belong = linkedWorldObject.GetBelong ();
					SetNameColor (nameText2, belong);
				}

				// The background width is the preferred widths plus 80 and its height is kept,
				// e.g. a 60 wide union text and a 100 wide name give 240; without the union text
				// it would be 180.
				if (unionText2.transform.gameObject.activeSelf) {
					nameBG2.sizeDelta = new Vector2 (unionText2.preferredWidth + nameText2.preferredWidth + 80, nameBG2.sizeDelta.y);
				}
				else {
					nameBG2.sizeDelta = new Vector2 (nameText2.preferredWidth + 80, nameBG2.sizeDelta.y);
				}
				break;
			case "alliance_Name_fortress":

				break;
			case "guildIcon":
				// Same rule as the name: the flag sprite is shown only when the union short name
				// is non-empty.
				MyImage icon0 = dataBind.GetComponent<MyImage>();
				string shortname0 = linkedWorldObject.GetUnionShortName ();
				if (shortname0 == "") {
					icon0.gameObject.SetActive (false);
				} else {
					icon0.gameObject.SetActive (true);
					icon0.sprite = linkedWorldObject.GetUnionFlag ();
				}
				break;
			case "guildIcon_fortress":
				unionIcon = dataBind.GetComponent<MyImage>();
				string shortname1 = linkedWorldObject.GetUnionShortName ();
				if (shortname1 == "") {
					unionIcon.gameObject.SetActive (false);
				} else {
					unionIcon.gameObject.SetActive (true);
					unionIcon.sprite = linkedWorldObject.GetUnionFlag ();
				}
				break;
			case "fortressNameTag":
				// Fortresses and camps show the tag with its name background, garrisons show it
				// without, and any other type hides it.
				if (linkedWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_FORTRESS || linkedWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_CAMP) {
					dataBind.gameObject.SetActive (true);
					dataBind.transform.FindChild ("nameBg").gameObject.SetActive (true);
				} else if (linkedWorldObject.objectType == WorldObjectType.MAP_CELL_GARRISON) {
					dataBind.gameObject.SetActive (true);
					dataBind.transform.FindChild ("nameBg").gameObject.SetActive (false);
				} else {
					dataBind.gameObject.SetActive (false);
				}
				break;
			case "fortress_name":
				
				break;
			case "fortress_level":
				dataBind.Text.text = linkedWorldObject.GetLevel().ToString();
				break;
			case "Panel_fight":
				// Shown only for a positive attack count; zero or a negative count hides it.
				int attackCount = linkedWorldObject.GetAttackCount ();
				if (attackCount > 0) {
					dataBind.gameObject.SetActive (true);
				} else {
					dataBind.gameObject.SetActive (false);
				}
				break;
			case "TimeTag":
				timerPanel = dataBind.gameObject;
				// timerCountdown and timerProgress are reset here only if their keys were bound
				// earlier, so bind order decides whether the reset happens.
				UpdateTimeLabelVisible (dataBind);
				break;
			case "Construction_Time":
				timerCountdown = dataBind.GetComponent<Text> ();
				break;
			case "event_progressBar":
				timerProgress = dataBind.GetComponent<Slider> ();
				break;
			case "new_timer":
				countDownNew = dataBind.GetComponent<Text>();
				break;
			case "AccelerateBtn":
				Button buttonClick = dataBind.gameObject.GetComponent<Button>();
				// The delegate reads linkedWorldObject when clicked, so it acts on whatever object
				// is linked at that moment.
				buttonClick.onClick.AddListener (delegate() {
					AWorldMapLogic.instance.FortressCompleteRequest(linkedWorldObject, 0, string.Empty);
				});
				break;
			}
		}
		yield break;
	}

	public override void StartEnd()
	{
		// Without a linked object or any bound child, the stored panels may be unassigned, so
		// nothing below may run.
		if (linkedWorldObject == null || GetDataBindsDicCount () <= 0) {
			return;
		}
		// Garrison panels always start hidden here; only an outside call to
		// SetPanelGarrisoned(true) shows one.
		SetPanelGarrisoned (false);
		if (linkedWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE) {
			SetPanelCannotAttack (linkedWorldObject.KeepSafe);
			// For resource cells monsterImage, panelcountDownNew and countDownNew must have been
			// bound, since they are used without null checks.
			monsterImage.gameObject.SetActive (linkedWorldObject.HasMonster);
			if (linkedWorldObject.HasMonster) {
				ZaldeVexTools.SetImageSprite (monsterImage, linkedWorldObject.MonsterAnimation ());
			}
			panelcountDownNew.SetActive (linkedWorldObject.Abandoned || linkedWorldObject.CollectedOrTrained);
			if (linkedWorldObject.Abandoned) {
				Timer abandonTimer = linkedWorldObject.AbandonTimer ();
				if (abandonTimer != null) {
					// Assigning null first drops every handler already on the timer, so repeated
					// StartEnd runs leave one updater instead of stacking them.
					abandonTimer.doEveryFrame = null;
					abandonTimer.doEveryFrame += delegate(float elapsedSeconds, float totalSeconds) {
						// Remaining time is total minus elapsed, truncated to whole seconds, e.g.
						// 90 - 12.7 = 77.3 gives 77.
						string leftTime = RATime.SecondsAsFormattedString ((int)(totalSeconds - elapsedSeconds));
						countDownNew.text = ZaldeVexTools.GetStringContentFormat ("GiveUp", new object[] { leftTime });
					};
				}
			}
			if (linkedWorldObject.CollectedOrTrained) {
				Timer collectTimer = linkedWorldObject.CollectTimer ();
				if (collectTimer != null) {
					string timerTips = string.Empty;
					// The text key for the countdown depends only on whether the timer's name
					// contains "GRID_TUNDEN".
					if (collectTimer.timerName.Contains ("GRID_TUNDEN")) {
						timerTips = "Mita";
					} else {
						timerTips = "atlas_train_time";
					}
					// As with the abandon timer, prior handlers are cleared so only this label
					// writes the countdown.
					collectTimer.doEveryFrame = null;
					collectTimer.doEveryFrame += delegate(float elapsedSeconds, float totalSeconds) {
						string leftTime = RATime.SecondsAsFormattedString ((int)(totalSeconds - elapsedSeconds));
						countDownNew.text = ZaldeVexTools.GetStringContentFormat (timerTips, new object[] { leftTime });
					};
				}
			}
		} else if (linkedWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_ROLE_CITY) {
			// Role cities never show the countdown panel but do show the protection panel when
			// KeepSafe is set.
			panelcountDownNew.SetActive (false);
			SetPanelCannotAttack (linkedWorldObject.KeepSafe);
		}
	}

	/// <summary>
	/// Components are divided by 255 into Unity's 0..1 range: allies get (174, 255, 0), own objects
	/// (76, 244, 255), and every other belong white.
	/// </summary>
	void SetNameColor(Text text,WorldBaseObject.WorldObjectBelong belong){
		switch (belong) {
		case WorldBaseObject.WorldObjectBelong.allys:
			text.color = new Color (174 / 255f, 1f, 0f);
			break;
		case WorldBaseObject.WorldObjectBelong.mine:
			text.color = new Color (76 / 255f, 244 / 255f, 1f);
			break;
		default:
			text.color = new Color (1f, 1f, 1f);
			break;
		}
	}

	/// <summary>
	/// The panel is hidden first, so non-resource objects and non-matching belongs leave all three
	/// resource panels hidden.
	/// </summary>
	protected void UpdateResourceState(DataBind dataBind){
		if (linkedWorldObject != null) {
			dataBind.gameObject.SetActive (false);
			if (linkedWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE) {
				WorldBaseObject.WorldObjectBelong dataBelong = linkedWorldObject.GetBelong ();
				if (dataBind.key == "Panel_ally" && dataBelong == WorldBaseObject.WorldObjectBelong.allys) {
					dataBind.gameObject.SetActive (true);
				}
				if (dataBind.key == "Panel_enemy" && dataBelong == WorldBaseObject.WorldObjectBelong.emeny) {
					dataBind.gameObject.SetActive (true);
				}
				if (dataBind.key == "Panel_me" && dataBelong == WorldBaseObject.WorldObjectBelong.mine) {
					dataBind.gameObject.SetActive (true);
				}
			}
		}
	}

	/// <summary>
	/// True only for own or allied objects in Construction, Discard or LevelUp state; any other
	/// belong is always false.
	/// </summary>
	protected bool CheckTimeLableVisible(){
		WorldBaseObject.WorldBuildingState buildingState = linkedWorldObject.GetBuildingState();
		if (linkedWorldObject.GetBelong () == WorldBaseObject.WorldObjectBelong.mine 
			|| linkedWorldObject.GetBelong () == WorldBaseObject.WorldObjectBelong.allys) {
			if (buildingState == WorldBaseObject.WorldBuildingState.Construction || 
				buildingState == WorldBaseObject.WorldBuildingState.Discard ||
				buildingState == WorldBaseObject.WorldBuildingState.LevelUp) {
				return true;
			} else {
				return false;
			}
		}

		return false;
	}

	protected void UpdateTimeLabelVisible(DataBind dataBind){
		if (linkedWorldObject != null) {
			if (CheckTimeLableVisible ()) {
				dataBind.gameObject.SetActive (true);

				if (timerCountdown != null && timerProgress != null) {
					timerCountdown.text = "";
					timerProgress.value = 0;
				}
			} else {
				dataBind.gameObject.SetActive (false);
			}
		}
	}

	public void SetPanelGarrisoned(bool flag){
		// The flag goes to the enemy panel for enemy objects and to the friendly one otherwise;
		// the other panel is always hidden.
		if (linkedWorldObject.GetBelong () == WorldBaseObject.WorldObjectBelong.emeny) {
			panelGarrisonedEnemy.SetActive (flag);
			panelGarrisonedFriend.SetActive (false);
		} else {
			panelGarrisonedFriend.SetActive (flag);
			panelGarrisonedEnemy.SetActive (false);
		}
	}

	public void SetPanelCannotAttack(bool flag){
		panelCannotAttack.SetActive (flag);
	}

	public void RefreshGameTimer(GameTimer timer){
		if(linkedWorldObject != null){
			// Progress is 1 minus the left fraction, e.g. 30 seconds left of 120 gives 0.75, and
			// the text shows the truncated seconds.
			float seconds = timer.leftSeconds;
			timerCountdown.text = RATime.SecondsAsFormattedString ((int)seconds);
			timerProgress.value = 1 - seconds / timer.last;
		}
	}

	private void SetTimer(float elapsedSeconds, float totalSeconds){
	}

	private void OnAbandon(){
		AWorldMapLogic.instance.FortressCompleteRequest (linkedWorldObject,0,string.Empty);
	}
}
