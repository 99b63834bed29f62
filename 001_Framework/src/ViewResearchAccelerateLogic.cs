/*
 * Shows the research currently running in the current building and what speeding it up costs.
 * StartBegin loads the tech, its current and next upgrade rows, and the building's research timer.
 * Bind fills texts and the progress bar from those values, so it needs them to be set first. While
 * the dialog is open, SetTimer runs on every timer frame to refresh the remaining time, the price
 * and the slider. When the timer finishes the dialog closes, and Destroy detaches both handlers.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ViewResearchAccelerateLogic : UIViewDataBind {

	public string techID = "";
	public int techLevel = 0;
	public Tech tech;
	public Techupgrade currentTechInfo;
	public Techupgrade nextTechInfo;
	public static ViewResearchAccelerateLogic instance;

	Text researchTimer;
	Text priceAccelerate;
	/// <summary>
	/// Shared research timer, looked up in StartBegin; it stays null when TimerManager has no
	/// entry, which Destroy checks for.
	/// </summary>
	Timer timerY;

	public override void BindModule(DataBind dataBind, Button button)
	{
		switch (dataBind.key)
		{
			case ("btn_toolsaccelerate")://道具加速
				// The button is greyed when TryFindItem for these ids returns 2; any other result
				// leaves it as it is.
				if (AUILogic.TryFindItem("|267|269") == 2)
				{
					ZaldeVexTools.MakeButtonGrey(button);
				}
				break;
			default:
				break;
		}
	}

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
			case ("tech_icon"):
				ZaldeVexTools.SetImageSprite(dataBind.MyImage,tech.iconId);
				break;
			case ("tech_name"):
				dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(tech.name);
				break;
			case ("title"):
				dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(tech.name);
				break;
			case ("tech_effect"):
				dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(tech.description);
				break;
			case ("tech_level"):
				dataBind.Text.text = techLevel.ToString() + "/" + tech.maxPoints;
				break;
			case ("currentLevel_effect"):
				float currentTechValue;
				// Stops on a missing upgrade row for a level above 0; at level 0 StartBegin always
				// supplies a placeholder.
				if (currentTechInfo == null && this.techLevel != 0)
				{
					yield break ;
				}
				// Index 1 of buffList holds the effect value; the level-0 placeholder's "0" shows
				// as 0.
				currentTechValue = float.Parse(currentTechInfo.buffList[1]);
				// Datatype "2" is shown as a percentage with one decimal, anything else as the raw
				// number.
				if (tech.datatype[0] == "2")
				{
					dataBind.Text.text = ZaldeVexTools.FloatToPercentString(currentTechValue, 1);
				}
				else
				{
					dataBind.Text.text = currentTechValue.ToString();
				}
				break;
			case ("nextLevel_effect"):

				// nextTechInfo is checked before the max-level test, so at max level with no row
				// for the next level the text stays unchanged instead of showing "--".
				if (nextTechInfo == null)
				{
					yield break;
				}
				if (techLevel == tech.maxPoints)
				{
					dataBind.Text.text = ("--");
					break;
				}
				float nextTechValue = float.Parse(nextTechInfo.buffList[1]);
				if (tech.datatype[0] == "2")
				{
					dataBind.Text.text = ZaldeVexTools.FloatToPercentString(nextTechValue,1);
				}
				else
				{
					dataBind.Text.text = nextTechValue.ToString();
				}
				break;
			case ("study_progressBar"):
				Slider slider = dataBind.GetComponent<Slider>();
				if (ANetModulesDataAtlas.currentBuilding.timersSize > 0)
				{
					slider.minValue = 0;
					slider.maxValue = timerY.last;
				}
				break;
			case ("study_time"):
				researchTimer = dataBind.GetComponent<Text>();
				if (ANetModulesDataAtlas.currentBuilding.timersSize > 0)
				{
					// These subscriptions tie the shared timer to this view: each frame refreshes
					// time, price and slider, and expiry closes the dialog.
					timerY.doEveryFrame += SetTimer;
					timerY.doTimerDone += CloseDialog;
				}
				// The initial text comes from the first entry in the current city's research
				// queue, whether or not a timer was found.
				researchTimer.text = RATime.SecondsAsFormattedString((int)ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].researchQueueList[0].last);
				break;
			case ("price_accelerate"):
				priceAccelerate = dataBind.GetComponent<Text>();
				if (ANetModulesDataAtlas.currentBuilding.timersSize > 0)
				{
					long researchTimerLeftSeconds = (long)timerY.leftSeconds;
					// Price comes from the seconds left and the free research time; if it exceeds
					// the user's money, the text turns red and its Shadow is removed, once, since
					// SetTimer only updates the number.
					priceAccelerate.text = ZaldeVexTools.TimeChgMoney(researchTimerLeftSeconds,ZaldeVexTools.GetFreeResearchTime()) + "";
					if (ZaldeVexTools.TimeChgMoney(researchTimerLeftSeconds, ZaldeVexTools.GetFreeResearchTime()) > ANetModulesDataAtlas.userInfo.money)//金币小于需要时间
					{
						priceAccelerate.color = new Color(0.654902f, 0.2627451f, 0.2627451f);
						Destroy(priceAccelerate.GetComponent<Shadow>());

					}
				}
				break;

		}
		yield break;
	}

	void SetTimer(float elapsedSeconds, float totalSeconds)
	{
		// Remaining time is total minus elapsed: 600 total and 150 elapsed show and price 450
		// seconds, while the slider gets 150 out of the maxValue set in Bind.
		researchTimer.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
		priceAccelerate.text = ZaldeVexTools.TimeChgMoney((int)(totalSeconds - elapsedSeconds),ZaldeVexTools.GetFreeResearchTime()) + "";
		// The slider is reached through the static instance, which OnSpawn sets and OnDeSpawn
		// clears.
		Slider slider = instance.GetDataBind("study_progressBar").GetComponent<Slider>();
		slider.value = elapsedSeconds;
	}
	
	public override void StartBegin() {
		ViewResearchAccelerateLogic.instance = this;
		// The tech id comes from the current building's research component; Bind depends on tech
		// and the upgrade rows set here.
		this.techID = (ANetModulesDataAtlas.currentBuilding.componentDic["research"] as Research).techID;
		this.tech = ADataAtlasManager.GetDataWithTypeById<Tech>(this.techID);
		if (ANetModulesDataAtlas.techDic.ContainsKey(this.tech.id))
		{
			this.techLevel = ANetModulesDataAtlas.techDic[this.tech.id];
			Singleton<AHostDataBuffer>.Instance.GetTechUpgradeByTechIDAndTeckLevel(this.techID, this.techLevel, out this.currentTechInfo);
		}
		else
		{
			// A tech missing from techDic counts as level 0 and gets a placeholder whose
			// buffList[1] is "0", so its current effect parses to 0.
			this.techLevel = 0;
			Techupgrade techUpgradeInfo = new Techupgrade();
			techUpgradeInfo.buffList = new List<string>();
			techUpgradeInfo.buffList.Add("x");
			techUpgradeInfo.buffList.Add("0");
			this.currentTechInfo = techUpgradeInfo;
		}
		// The next level is always the current level plus 1; at max level this lookup may leave
		// nextTechInfo null, and Bind handles that.
		Singleton<AHostDataBuffer>.Instance.GetTechUpgradeByTechIDAndTeckLevel(this.techID, this.techLevel + 1, out this.nextTechInfo);
		// Timers are keyed by the building's dataBaseId followed by "RESEARCH"; a missing key
		// leaves timerY null.
		TimerManager.timerMapper.TryGetValue(ANetModulesDataAtlas.currentBuilding.dataBaseId + "RESEARCH", out timerY);
	}

	public override void Destroy()
	{
		if (timerY != null)
		{
			// Without unsubscribing, the shared timer would keep calling SetTimer and CloseDialog
			// on this view after it is gone.
			timerY.doEveryFrame -= SetTimer;
			timerY.doTimerDone -= CloseDialog;
		}
	}

	public void CloseDialog()
	{
		AUIManager.CloseDialog(gameObject.GetComponent<Dialog>());
	}

	public override void OnSpawn()
	{
		instance = this;
		base.OnSpawn();
	}

	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		instance = null;
	}
}
