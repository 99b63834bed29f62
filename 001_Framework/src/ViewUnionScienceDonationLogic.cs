/*
 * Drives a union science donation dialog for the science record taken from the static scienceCell,
 * which must be set before the view wakes. Bind fills keyed slots with the science's name, icon,
 * current and next buff values, star progress and experience bar. BindModule builds one
 * DonationButton per donation row and stores each clicked row's index in the static
 * donateButtonIndex. While enabled, the view listens to UnionInfo events: list updates reprice the
 * buttons, a successful donation reloads the record and switches between the donate and level-up
 * panels, and a level-up start closes the dialog. Destroy writes the latest record back into
 * scienceCell.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Framework;

public class ViewUnionScienceDonationLogic : UIViewDataBind
{
	/// <summary>
	/// Set in Awake and OnSpawn and cleared in OnDeSpawn, so the static UpdateEveryFrame callback
	/// does nothing while no dialog is live.
	/// </summary>
	private static ViewUnionScienceDonationLogic instance;
	/// <summary>
	/// Copied from scienceCell in Awake, then replaced by the union's current entry after each
	/// successful donation.
	/// </summary>
	private UnionScienceInfo scienceParam;
	/// <summary>
	/// Static and read in Awake, so it must be assigned before this view is instantiated or Awake
	/// throws.
	/// </summary>
	public static ViewUnionDonationCell scienceCell;

	public Text scienceTitle;
	public MyImage scienceIcon;
	public Text scienceName;
	public Text scienceCurrentLevel;
	public Text scienceNextLevel;
	public Slider scienceSlider;
	public Text scienceProgress;
	/// <summary>
	/// Rebuilt on every Panel_star1 bind and holds the first min(childCount, starCount) star
	/// objects.
	/// </summary>
	public List<GameObject> starList = new List<GameObject>();
	public GameObject panelDonate;
	public GameObject panelStars;
	public GameObject panelLevelup;
	public Button levelUpButton;
	public GameObject panelNormal;
	public GameObject panelMax;
	/// <summary>
	/// Filled from btn_research_1's sibling rows; entry i lines up with entry i of the donation ID
	/// list in OnDonationListUpdate.
	/// </summary>
	public List<DonationButton> buttonList = new List<DonationButton>();
	public GameObject[] buttons = new GameObject[3];
	/// <summary>
	/// Holds the index (0 to 2) of the last donation row clicked; it is static so it can be read
	/// without the instance.
	/// </summary>
	public static int donateButtonIndex;
	public Text donationCD;

	private ViewUnionScienceDonationLogic ()
	{
	}

	public static ViewUnionScienceDonationLogic Instance {
		get {
			return instance;
		}
	}

	public override void Awake ()
	{
		instance = this;
		scienceParam = scienceCell.science;
		base.Awake ();
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		// Each subscription is removed in OnDisable, so a hidden view receives no union callbacks.
		UnionInfo.OnScienceDonationDataUpdate += OnDonationListUpdate;
		UnionInfo.OnTechDonateSuccessUpdate += OnDonationSucceed;
		UnionInfo.OnScienceLevelUpUpdate += OnScienceLevelUpStart;
		UnionInfo.OnUserUnionInfoDataUpdate += OnUserUnionInfoDataUpdate;
	}

	public override void OnDisable ()
	{
		base.OnDisable ();
		UnionInfo.OnScienceDonationDataUpdate -= OnDonationListUpdate;
		UnionInfo.OnTechDonateSuccessUpdate -= OnDonationSucceed;
		UnionInfo.OnScienceLevelUpUpdate -= OnScienceLevelUpStart;
		UnionInfo.OnUserUnionInfoDataUpdate -= OnUserUnionInfoDataUpdate;
	}

	public override void Destroy ()
	{
		int index;
		// Looks up the union's current copy of this science by id and gives it to the cell, so the
		// cell shows post-donation values.
		if (UnionUtility.ContainsID (UnionInfo.UserUnion.scienceList, scienceParam.id, out index)) {
			if (scienceCell != null) {
				scienceCell.science = UnionInfo.UserUnion.scienceList [index];
			}
		}
		scienceCell.Refresh (null);
	}

	public override void StartBegin ()
	{
		panelStars = ZaldeVexTools.FindDeepChild (transform, "star_group").gameObject;
	}

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "donateCD_time":
			donationCD = dataBind.Text;
			BuildingTimer donationTimer = UnionInfo.UserUnion.GetUserSelf ().donationTimer;
			// The countdown's parent is shown only while the user's donation timer exists and has
			// not ended; UpdateEveryFrame then updates the text and hides it at zero.
			if (donationTimer != null && !donationTimer.isEnd) {
				donationCD.transform.parent.gameObject.SetActive (true);
			} else {
				donationCD.transform.parent.gameObject.SetActive (false);
			}
			break;
			
		case "panel_bg":
			panelNormal = dataBind.gameObject;
			break;
			
		case "panel_max":
			panelMax = dataBind.gameObject;
			break;
			
		case "science_name":
			scienceTitle = dataBind.Text;
			string scienceNameContent = RedAlertTools.GetStringContentSafe (scienceParam.name);
			scienceTitle.text = scienceNameContent;
			break;
			
		case "science_icon":
		case "science_icon2":
			scienceIcon = dataBind.MyImage;
			ZaldeVexTools.SetImageSprite (scienceIcon, scienceParam.icon);
			break;
			
		case "science_info":
		case "skillInfo3":
			scienceName = dataBind.Text;
			Stringcontent scienceDesContent = ADataAtlasManager.GetDataWithTypeById<Stringcontent> (scienceParam.des);
			scienceName.text = scienceDesContent.content;
			break;

		case "num_currentLevel":
		case "text_lvlMax":
			scienceCurrentLevel = dataBind.Text;
			// Level 0 has no upgrade row to read, so "0" is written directly.
			if (scienceParam.level == 0) {
				scienceCurrentLevel.text = "0";
			} else {
				Techupgrade currentTechUpgrade;
				Singleton<AHostDataBuffer>.Instance.GetTechUpgradeByTechIDAndTeckLevel (scienceParam.id, scienceParam.level, out currentTechUpgrade);
				List<string> bufflist = currentTechUpgrade.buffList;
				// Entry 1 of buffList holds the buff value; values below 1 are fractions shown as
				// percent ("0.05" gives "5%"), others are truncated to int ("120.7" gives "120").
				float techCurrentValue = float.Parse (bufflist [1]);
				if (techCurrentValue < 1) {
					techCurrentValue *= 100;
					scienceCurrentLevel.text = techCurrentValue.ToString () + "%";
				} else {
					scienceCurrentLevel.text = ((int)techCurrentValue).ToString ();
				}
			}
			break;
			
		case "num_nextLevel":
			scienceNextLevel = dataBind.Text;
			Techupgrade nextTechUpgrade;
			Singleton<AHostDataBuffer>.Instance.GetTechUpgradeByTechIDAndTeckLevel (scienceParam.id, scienceParam.level + 1, out nextTechUpgrade);
			// At the top level there is no row for level + 1, so the text is left unchanged.
			if (nextTechUpgrade != null) {
				List<string> upgradelist = nextTechUpgrade.buffList;
				float techUpgradeValue = float.Parse (upgradelist [1]);
				if (techUpgradeValue < 1) {
					techUpgradeValue *= 100;
					scienceNextLevel.text = techUpgradeValue.ToString () + "%";
				} else {
					scienceNextLevel.text = ((int)techUpgradeValue).ToString ();
				}
			}
			break;
			
		case "Panel_star1":
			// When curExp reaches nextLevelExp * starCount, every star is filled and the level-up
			// panel is used instead, so star setup is skipped.
			if (scienceParam.curExp >= scienceParam.nextLevelExp * scienceParam.starCount) {
				//不生成星星
				yield break;
			}

			Transform starPanel = dataBind.transform.parent;
			starList.Clear ();
			// The number of stars used is capped by both the child objects available and the
			// science's starCount.
			int starCount = Mathf.Min (starPanel.childCount, scienceParam.starCount);

			for (int i = 0; i < starCount; i++) {
				starList.Add (starPanel.GetChild (i).gameObject);
			}

			if (scienceParam.nextLevelExp != 0) {
				//当前点亮星星数
				int lightedStarCount = (int)(scienceParam.curExp / scienceParam.nextLevelExp);
				for (int i = 0; i < lightedStarCount; i++) {
					GameObject comStar = ZaldeVexTools.FindDeepChild (starList [i].transform, "complete").gameObject;
					comStar.SetActive (true);
				}
				//未点亮当前星星
				for (int i = lightedStarCount; i < starList.Count; i++) {
					GameObject comStar = ZaldeVexTools.FindDeepChild (starList [i].transform, "complete").gameObject;
					comStar.SetActive (false);
				}
				//不显示多余的星星
				for (int i = starList.Count; i < starPanel.childCount; i++) {
					starPanel.GetChild (i).gameObject.SetActive (false);
				}
				//显示正在点亮的星星
				ZaldeVexTools.FindDeepChild (starList [lightedStarCount].transform, "conduct").gameObject.SetActive (true);
				ZaldeVexTools.FindDeepChild (starList [lightedStarCount].transform, "complete").gameObject.SetActive (false);
			}
			break;
			
		case "Research_progressBar":
			// A nextLevelExp of 0 marks a science that cannot level up; this check also avoids
			// dividing by zero.
			if (scienceParam.nextLevelExp != 0) {
				//当前点亮星星数
				int lightedStarCount = (int)(scienceParam.curExp / scienceParam.nextLevelExp);
				scienceSlider = dataBind.GetComponent<Slider> ();
				scienceSlider.interactable = false;
				scienceSlider.wholeNumbers = true;
				scienceSlider.maxValue = scienceParam.nextLevelExp;
				// Shows progress inside the current star only: with the example above, maxValue is
				// 100 and value is 250 - 2*100 = 50.
				scienceSlider.value = scienceParam.curExp - lightedStarCount * scienceParam.nextLevelExp;
			}
			break;
			
		case "Research_num":
			scienceProgress = dataBind.Text;
			if (scienceParam.nextLevelExp != 0) {
				//当前点亮星星数
				int lightedStarCount = (int)(scienceParam.curExp / scienceParam.nextLevelExp);
				// Uses the same arithmetic as the slider, so the example reads "50/100".
				scienceProgress.text = (scienceParam.curExp - lightedStarCount * scienceParam.nextLevelExp) + "/" + scienceParam.nextLevelExp;
			}
			break;
			
		case "panel_donate":
			panelDonate = dataBind.gameObject;
			break;
			
		case "panel_lvlUp":
			panelLevelup = dataBind.gameObject;
			break;
		}
	}

	public override void BindModule (DataBind dataBind, Button button)
	{
		switch (dataBind.key) {
		case "btn_research_1":
			// Goes two parents up to the container of all donation rows and builds one
			// DonationButton per child. Inner DataBinds are matched by key prefix;
			// GetComponentsInChildren(true) also finds inactive panels.
			Transform buttonTransform = button.transform.parent.parent;
			for (int i = 0; i < buttonTransform.childCount; i++) {
				DonationButton donationButton = new DonationButton ();
				donationButton.gameObject = buttonTransform.GetChild (i).gameObject;
				DataBind[] donationBinds = donationButton.gameObject.GetComponentsInChildren<DataBind> (true);
				foreach (DataBind donationBind in donationBinds) {
					if (donationBind.key.StartsWith ("icon_research")) {
						donationButton.resourceType = donationBind.GetComponent<MyImage> ();
					} else if (donationBind.key.StartsWith ("num_research")) {
						donationButton.resourceCount = donationBind.GetComponent<Text> ();
					} else if (donationBind.key.StartsWith ("num_sciencePoint")) {
						donationButton.scienceExp = donationBind.GetComponent<Text> ();
					} else if (donationBind.key.StartsWith ("num_honor")) {
						donationButton.personalContribution = donationBind.GetComponent<Text> ();
					} else if (donationBind.key.StartsWith ("panel_btn_usable")) {
						donationButton.panelUsable = donationBind.gameObject;
					} else if (donationBind.key.StartsWith ("panel_btn_disabled")) {
						donationButton.panelUnusable = donationBind.gameObject;
						// The background is the sibling named "bg" of the disabled panel.
						donationButton.panelBG = donationButton.panelUnusable.transform.parent.FindChild ("bg").gameObject;
					}
				}
				buttonList.Add (donationButton);
			}
			// The listener only records which row was clicked.
			button.onClick.AddListener (() => {
				donateButtonIndex = 0;
			});
			buttons [0] = button.gameObject;
			break;
			
		case "btn_research_2":
			button.onClick.AddListener (() => {
				donateButtonIndex = 1;
			});
			buttons [1] = button.gameObject;
			break;
			
		case "btn_research_3":
			button.onClick.AddListener (() => {
				donateButtonIndex = 2;
			});
			buttons [2] = button.gameObject;
			break;
		case "btn_upgrade":
			levelUpButton = button;
			break;
		}
	}

	public override string FormatString (DataBind databind)
	{
		switch (databind.key) {
		case "time_upgrade":
			Text timeText = databind.Text;
			Stringcontent text = ADataAtlasManager.GetDataWithTypeById<Stringcontent> (databind.stringID);
			// researchTime is divided by 3600f before formatting, so 5400 is inserted as 1.5.
			timeText.text = string.Format (text.content, scienceParam.researchTime / 3600f);
			return timeText.text;
		}

		return ZaldeVexTools.GetStringContentFormat (databind.stringID);
	}

	public override void StartEnd ()
	{
		// A nextLevelExp of 0 shows the max panel instead of the normal one.
		if (scienceParam.nextLevelExp == 0) {//不可升级
			panelNormal.SetActive (false);
			panelMax.SetActive (true);
		} else {
			panelNormal.SetActive (true);
			panelMax.SetActive (false);
		}
		// Applies the current donation list and refreshes all bindings once at start.
		OnDonationListUpdate ();
		OnUserUnionInfoDataUpdate ();
	}

	void OnDonationSucceed ()
	{
		int index;
		// If the id is no longer in the union list, the previous record is kept.
		if (UnionUtility.ContainsID (UnionInfo.UserUnion.scienceList, scienceParam.id, out index)) {
			scienceParam = UnionInfo.UserUnion.scienceList [index];
		}
		// Full stars swap the donate and stars panels for the level-up panel; the level-up button
		// appears only when the user has authority "16".
		if (scienceParam.curExp >= scienceParam.nextLevelExp * scienceParam.starCount) {
			panelLevelup.SetActive (true);
			panelDonate.SetActive (false);
			panelStars.SetActive (false);
			if (!UnionInfo.UserUnion.GetUserSelf ().HasAuthority ("16")) {
				levelUpButton.gameObject.SetActive (false);
			} else {
				levelUpButton.gameObject.SetActive (true);
			}
		} else {
			panelLevelup.SetActive (false);
			panelDonate.SetActive (true);
		}
		RefreshDataBind ();
	}

	void OnUserUnionInfoDataUpdate ()
	{
		RefreshDataBind ();
	}

	void OnDonationListUpdate ()
	{

		List<int> donationList = new List<int> ();
		// TryGetValue sets the out list to null for a missing id, so the empty-list fallback below
		// is needed for the loop.
		UnionInfo.UserUnion.scienceDonationDict.TryGetValue (scienceParam.id, out donationList);
		if (donationList == null) {
			donationList = new List<int> ();
		}

		for (int i = 0; i < donationList.Count; i++) {
			int donationID = donationList [i];
			// Donation ID 0 marks a row that cannot be donated now, so the disabled panel is shown
			// and the background hidden.
			if (donationID == 0) {//不可以捐献
				buttonList [i].panelUnusable.SetActive (true);
				buttonList [i].panelUsable.SetActive (false);
				buttonList [i].panelBG.SetActive (false);
			} else {//可以捐赠
				// Row 0 keeps its current panel state; only rows 1 and 2 are switched to the
				// usable look here.
				if (i != 0) {
					buttonList [i].panelUnusable.SetActive (false);
					buttonList [i].panelUsable.SetActive (true);
					buttonList [i].panelBG.SetActive (true);
				}
				buttonList [i].donationID = donationID;
				Allianceresearch allianceResearch = ADataAtlasManager.GetDataWithTypeById <Allianceresearch> (donationID.ToString ());
				buttonList [i].scienceExp.text = allianceResearch.resExp.ToString ();
				buttonList [i].personalContribution.text = allianceResearch.persContr.ToString ();
				// The first resource entry has the form "type:amount": "goldcoin:500" gives the
				// icon and type key "goldcoin" and the shown count "500".
				string[] resource = allianceResearch.resources [0].Split (':');
				buttonList [i].resourceCount.text = resource [1];
				Iconlist iconList = ADataAtlasManager.GetDataWithTypeById <Iconlist> (resource [0]);
				buttonList [i].resourceType.sprite = AResource.LoadSpriteFromPrefab (iconList.foldername, iconList.uID);
				buttonList [i].experience = allianceResearch.resExp;

				long resourceNum = 0;
				// Gold is checked against the user's money, and other types against the current
				// city's stock. For example, 300 held against 500 needed turns the count red and
				// sets isResourceEnough to false.
				if (resource [0] == "goldcoin") {
					resourceNum = ANetModulesDataAtlas.userInfo.money;
				} else {
					resourceNum = ANetModulesDataAtlas.cityDic [ANetModulesDataAtlas.currentCityId].resouceDic [resource [0]];
				}
				if (resourceNum >= long.Parse (resource [1])) {
					buttonList [i].resourceCount.color = Color.white;
					buttonList [i].isResourceEnough = true;
				} else {
					buttonList [i].resourceCount.color = Color.red;
					buttonList [i].isResourceEnough = false;
				}
			}
		}
	}

	/// <summary>
	/// Holds the widget references for one donation row, plus the donation ID, experience and
	/// affordability last applied to it.
	/// </summary>
	public class DonationButton
	{
		public GameObject gameObject;
		public MyImage resourceType;
		public Text resourceCount;
		public Text scienceExp;
		public Text personalContribution;
		public int experience;
		public int donationID;
		public GameObject panelUsable;
		public GameObject panelUnusable;
		public GameObject panelBG;
		public bool isResourceEnough;
	}

	void OnScienceLevelUpStart ()
	{
		// Once a level-up has started, the spinner is hidden and this donation dialog is closed.
		AUIManager.SetDialogActive ("SpinnerSun", false);
		AUIManager.CloseDialog (PlayerPanelType.allianceScience_donate.ToString ());
	}

	/// <summary>
	/// Static timer callback that writes the remaining time, hides the countdown at zero or below,
	/// and sets AUILogic.cost from the seconds left. It returns false on every call.
	/// </summary>
	public static bool UpdateEveryFrame (GameTimer timer)
	{
		if (instance != null) {
			instance.donationCD.text = RATime.SecondsAsFormattedString ((int)timer.leftSeconds);
			if (timer.leftSeconds <= 0) {
				instance.donationCD.transform.parent.gameObject.SetActive (false);
			}
			AUILogic.cost = ZaldeVexTools.ConvertTime2Money ((int)timer.leftSeconds);
		}
		return false;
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
