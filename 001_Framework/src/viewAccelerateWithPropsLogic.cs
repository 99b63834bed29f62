/*
 * Runs a dialog that speeds up a running timer by using items. StartBegin picks the timer from the
 * current building's state or type and reads its remaining seconds. From the selected item's
 * per-use seconds and owned count, it computes the largest and the default use counts. Bind hooks
 * the timer's per-frame and done events to the countdown, progress bar and dialog close, and keeps
 * useCount within 1 to maxUseCount through a slider and an input field. UseAccProps sends
 * useCount, and Destroy unhooks the timer and clears the item selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Framework;
using UnityEngine.UI;

public class ViewAccelerateWithPropsLogic : UIViewDataBind
{
	public static Timer currentTimer = null;

	public static ViewAccelerateWithPropsLogic instance;

	public static Text timerText;
	public static Text accTime;

	public int useCount;
	private int freeTime;
	private int leftTime;
	private int maxUseCount;
	private int perfectUseCount;//完全消除倒计时的数量
	private Slider  selectSlider; 
	private InputField numInputField;

	public override void Awake()
	{
		instance = this;
		base.Awake ();
	}

	public override void StartBegin ()
	{
		freeTime = 0;
		useCount = 0;
		maxUseCount = 0;
		perfectUseCount = 0;
		leftTime = 0;

		// Store or troop upgrades count the building free time against the remaining time. They
		// look up the LEVEL timer first and fall back to CREATE.
		if (AUILogic.GetBuildingState (BuildType.BUILDING_STORE, "") == ANetModulesDataAtlas.BUILD_STATE_UPGRATE || AUILogic.GetBuildingState (BuildType.BUILDING_TROOP, "") == ANetModulesDataAtlas.BUILD_STATE_UPGRATE) {
			freeTime = (int)ANetModulesDataAtlas.freeTime.freeBuilding;
			if(TryGetCurrentBuildingTimer ("LEVEL")){
			} else if(TryGetCurrentBuildingTimer ("CREATE")){
			}
		} else if (AUILogic.GetBuildingState (BuildType.BUILDING_SWEEP, "") == ANetModulesDataAtlas.BUILD_STATE_UPGRATE) {
			TryGetCurrentBuildingTimer ("REMOVE");
		} else {
			//找到适当的标记
			switch (ANetModulesDataAtlas.currentBuilding.buildingID) {
			case "SoldiersCamp":
			case "WarFact":
			case "AirCom":
			case "TankFact":
			case "MilitaryFact":
				TryGetCurrentBuildingTimer ("TRAIN");
				break;
			case "TechCenter"://科技中心 研究加速
				TryGetCurrentBuildingTimer ("RESEARCH");
				freeTime = (int)ANetModulesDataAtlas.freeTime.freeResearch;
				break;
			case "Hospital":
			case "Repairer":
				TryGetCurrentBuildingTimer ("CURE");
				break;
			case "EquipLab":
				if(!TryGetCurrentBuildingTimer ("MANUFACTUREEQUIP")){
					TryGetCurrentBuildingTimer ("REFITEQUIP");
				}
				break;
			case "Banner":
				string key = "SOLDIERUPGRADE" + ViewSoldierOperationLogic.selectedArmy.id;
				if (TimerManager.timerMapper.ContainsKey (key)) {
					currentTimer = TimerManager.timerMapper [key];
				}
				break;
			}
		}

		if (currentTimer != null) {
			leftTime = (int)currentTimer.leftSeconds;
		} else {
			leftTime = 0;
		}

		//计时器剩余时间小于 物品单次使用加速的时间
		if (ViewAccelerateWithPropsAdapter.selectedItem != null) {
			Item fixedItemInfo = ADataAtlasManager.GetDataWithTypeById<Item> (ViewAccelerateWithPropsAdapter.selectedItem.id);
			// This is the number of uses needed to cover the remaining time after free time,
			// rounded up. For example, 3600 seconds left, 300 free and 600 per use gives
			// ceil(3300/600) = 6.
			int mc = Mathf.CeilToInt((leftTime - freeTime)/float.Parse(fixedItemInfo.effectAfterUse));
			// With 10 items owned, 6 is below the count, so maxUseCount is 6 and the default
			// perfectUseCount is 5. With 4 owned, both become 4. Each value is raised to at least
			// 1.
			if(mc < (int)ViewAccelerateWithPropsAdapter.selectedItem.count)
			{
				maxUseCount = mc;
				perfectUseCount = maxUseCount - 1;
				maxUseCount = Math.Max(maxUseCount,1);
				perfectUseCount = Math.Max(perfectUseCount,1);
			}else
			{
				maxUseCount = (int)ViewAccelerateWithPropsAdapter.selectedItem.count;
				maxUseCount = Math.Max(maxUseCount,1);
				perfectUseCount = maxUseCount;
			}

		}

	}

	private bool TryGetCurrentBuildingTimer(string key){
		// Since currentTimer is passed as out, every call overwrites it, so in a chain of lookups
		// the last call decides its value.
		return TimerManager.timerMapper.TryGetValue (ANetModulesDataAtlas.currentBuilding.dataBaseId + key, out currentTimer);
	}

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "accelerationTime":
			if (ViewAccelerateWithPropsAdapter.selectedItem != null) {
				Item fixedItemInfo = ADataAtlasManager.GetDataWithTypeById<Item> (ViewAccelerateWithPropsAdapter.selectedItem.id);
				accTime = dataBind.Text;
				accTime.text = RATime.SecondsAsFormattedString (int.Parse (fixedItemInfo.effectAfterUse) * perfectUseCount);
			}

			break;
		case "btn_left":
			break;
		case "btn_right":
			break;
		case "prop_list":
			ListView accelerateListView = dataBind.GetComponentInChildren<ListView> ();
			accelerateListView.Adapter = accelerateListView.gameObject.AddComponentSafe<ViewAccelerateWithPropsAdapter> ();
			break;
		case "select_slider":
			break;
		case "time":
			timerText = dataBind.Text;
			if (currentTimer != null) {
				// Destroy removes these handlers again; the done event closes the dialog.
				currentTimer.doEveryFrame += SetTimer;
				currentTimer.doTimerDone += CloseThisDialog;
			}
			break;
		case "time_progressBar":
			Slider progress = dataBind.GetComponent<Slider> ();
			if (currentTimer != null) {
				progress.minValue = 0f;
				progress.maxValue = (float)currentTimer.last;
			}
			break;
		case "training_num":
			if (numInputField == null) {
				numInputField = dataBind.GetComponent<InputField> ();
			}
			if (selectSlider == null) {
				selectSlider = GetDataBind ("select_slider").GetComponent<Slider> ();
			}
			// Old listeners are cleared first so a refresh does not stack handlers on the same
			// slider and field.
			selectSlider.onValueChanged.RemoveAllListeners ();
			numInputField.onEndEdit.RemoveAllListeners ();
			if (ViewAccelerateWithPropsAdapter.selectedItem != null) {
				Item fixedItemInfo = ADataAtlasManager.GetDataWithTypeById<Item> (ViewAccelerateWithPropsAdapter.selectedItem.id);
				accTime = GetDataBind("accelerationTime").Text;
				selectSlider.minValue = 0;
				selectSlider.maxValue = maxUseCount;
				selectSlider.value = perfectUseCount;
				selectSlider.onValueChanged.AddListener ((float value) => {
					// Values below 1 snap the slider back to 1, which fires this listener again
					// with 1. Other values update the field, the shown time and useCount.
					if(value<1){
						selectSlider.value = 1;
					}else{
						numInputField.text = ((int)value).ToString ();
						accTime.text = RATime.SecondsAsFormattedString (int.Parse (fixedItemInfo.effectAfterUse) * (int)value);
						useCount = (int)value;
					}


				});

				// The slider may not raise its change event when the value is unchanged, so the
				// field and useCount are set directly here.
				selectSlider.value = perfectUseCount;
				numInputField.text = ((int)selectSlider.value).ToString ();
				useCount = perfectUseCount;
				numInputField.onEndEdit.AddListener ((string str) => {
					int parseNum = 0;
					// Unparsable or below-1 input restores the last useCount, and input above
					// maxUseCount is clamped. Valid input moves the slider, whose listener then
					// updates the shown time.
					if(int.TryParse(str,out parseNum)){
						if(parseNum < 1){
							numInputField.text = useCount.ToString();
						}else if(parseNum > maxUseCount) {
							numInputField.text = maxUseCount.ToString();
							useCount = maxUseCount;
							selectSlider.value = maxUseCount;
						}else{
							useCount = parseNum;
							selectSlider.value = parseNum;
						}
					}else{
						numInputField.text = useCount.ToString();
					}
				});
			}
			break;
		}
		yield break;
	}

	/// <summary>
	/// Sets the timer.
	/// </summary>
	/// <param name="elapsedSeconds">Elapsed seconds.</param>
	/// <param name="totalSeconds">Total seconds.</param>
	public void SetTimer(float elapsedSeconds,float totalSeconds){
		// Receives per-frame elapsed and total seconds from the timer and shows the remaining
		// whole seconds; the bar tracks elapsed seconds up to the timer's last value.
		timerText.text = RATime.SecondsAsFormattedString ((int)(totalSeconds - elapsedSeconds));
		Slider progress = GetDataBind("time_progressBar").GetComponent<Slider> ();
		progress.value = elapsedSeconds;
	}

	/// <summary>
	/// Refreashs the dialog.
	/// </summary>
	public void RefreashDialog(){
		StartBegin ();
		RefreshDataBind( "training_num");
		RefreshDataBind( "accelerationTime");
	}

	public void RefreashDialogFull(){
		if (!AUIManager.IsDialogOpen ("AcceWithPropsDialog")) return;	// closed (the work became free or ended) before this delayed refresh
		// Destroy runs before StartBegin so handlers come off the old timer before StartBegin may
		// replace currentTimer. RefreshDataBind then rebinds every key and hooks the new timer.
		Destroy ();
		StartBegin ();
		RefreshDataBind ();
	}

	private void CloseThisDialog(){
		AUIManager.CloseDialog(dialog);
	}

	/// <summary>
	/// Destroy this instance.
	/// </summary>
	public override void Destroy ()
	{
		if (currentTimer != null) {
			currentTimer.doEveryFrame -= SetTimer;
			currentTimer.doTimerDone -= CloseThisDialog;
		}
		ViewAccelerateWithPropsAdapter.selectedItem = null;
		ViewAccelerateWithPropsAdapter.ClearData ();
	}

	/// <summary>
	/// Uses the accelerate props.
	/// </summary>
	public static void UseAccProps(){
		//建造物升级或者建造训练加速
		if (ViewAccelerateWithPropsAdapter.selectedItem != null && ViewSoldierOperationLogic.instance == null) {
			// Reads useCount from the static instance, so it depends on a dialog having set
			// instance in Awake or OnSpawn.
			ViewGeneraUseLogic.SendUseItemMessage (ViewAccelerateWithPropsAdapter.selectedItem.id, instance.useCount, 0, ANetModulesDataAtlas.currentBuilding.dataBaseId);
		}
	}

	public override void OnSpawn ()
	{
		instance = this;
		base.OnSpawn ();
	}

	public override void OnDeSpawn ()
	{
		base.OnDeSpawn ();
		instance = null;
	}
}
