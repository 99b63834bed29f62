/*
 * Drives the main VIP screen. StartBegin reads the player's VIP level and loads the current and
 * next Viplevel rows. Bind fills the texts and the slider from those rows. StartEnd locates the
 * scroll and its Grid, arranges a jump to the player's level once the list is filled, and sets the
 * page labels. As the scroll moves, SetGrid derives the visible page from the grid position and
 * updates the labels, toggles and arrows. A VIP change notification reruns this sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using DG.Tweening;


public class ViewVipLogic : UIViewDataBind {
	public static ViewVipLogic	instance;

	public int 			currenVipLevel;
	public Viplevel 	currentVipLevelInfo;
	public Viplevel 	nextVipLevelInfo;
	/// <summary>
	/// This is static so ViewVipListCellMapper can use it as the parent of each cell's inner
	/// scroll. It is assigned when achieve_list binds.
	/// </summary>
	public static TickScrollRect	tickScrollRect;
	public AListView	alistView;
	private RectTransform		scroll;
	private RectTransform		grid;
    private Text leftVip;
	private Text rightVip;

	public Text vipTime;

	public override void BindModule (DataBind dataBind, Button button)
	{
		switch (dataBind.key) {
		case "activatebtn_main":
			button.onClick.AddListener (() => {
				ANetModulesDataAtlas.propType = 5;
				ViewUsePropsLogic.SetTitle("VIP"+ADataAtlasManager.GetDataWithTypeById<Stringcontent>("Time").content);
			});
			break;
		case "btn_getmore":
			button.onClick.AddListener (() => {
				ANetModulesDataAtlas.propType = 6;
				ViewUsePropsLogic.SetTitle(ADataAtlasManager.GetDataWithTypeById<Stringcontent>("vippoints").content);
			});
			break;
		default :
			break;
		}

	}

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "btn_herobg":
			dataBind.GetComponent<Button> ().onClick.AddListener (() => {
				// The list index is level minus 1, clamped to the last cell index, Count-2. With
				// 10 levels, a player at level 10 gets index 9, which clamps to 8.
				alistView.GotoIndex(Mathf.Clamp(currenVipLevel - 1, 0, ADataAtlasManager.GetDataWithType<Viplevel> ().Count - 2), .5f);
			});
			break;
		case "achieve_list":
			tickScrollRect = dataBind.GetComponent<TickScrollRect> ();
			tickScrollRect.offsetRatio = 0.1f;
			tickScrollRect.onValueChanged.AddListener (ve2 => {
				SetGrid ();
			});
			break;
		case "helpbtn":
			break;
		case "hero_icon":
			ZaldeVexTools.GetHeadIcon (dataBind.MyImage,ANetModulesDataAtlas.userInfo.iconId , 0, "");
			break;
		case "left_vipexpnum":
			break;
		case "left_vipnum":
			// A null next row means the player is at the top level, so the bar shows level-1 to
			// level instead of level to level+1.
			if(nextVipLevelInfo==null)
				dataBind.Text.text=(ANetModulesDataAtlas.vipInfo.level-1).ToString();
			else
				dataBind.Text.text=ANetModulesDataAtlas.vipInfo.level.ToString();
			break;
		case "left_vipnumsmall":
			leftVip = dataBind.GetComponent<Text>();
			break;
		case "panel_activated":
			if (ANetModulesDataAtlas.vipInfo.state == 1) {
				dataBind.gameObject.SetActive (true);
			} else {
				dataBind.gameObject.SetActive (false);
			}
			break;
		case "Panel_goldbtn":
			break;
		case "right_vipexpnum":
			if(nextVipLevelInfo==null)
				dataBind.Text.text="("+currentVipLevelInfo.exp+")";
			else
				dataBind.Text.text="("+nextVipLevelInfo.exp+")";
			break;
		case "right_vipnum":
			if(nextVipLevelInfo==null)
				dataBind.Text.text=ANetModulesDataAtlas.vipInfo.level.ToString();
			else
				dataBind.Text.text=(ANetModulesDataAtlas.vipInfo.level+1).ToString();
			break;
		case "right_vipnumsmall":
			rightVip = dataBind.GetComponent<Text>();
			break;
		case "text_vipnum":
			dataBind.Text.text = ANetModulesDataAtlas.vipInfo.level.ToString();
			break;
		case "time_Countdown":
			vipTime = dataBind.GetComponent<Text>();
			break;
		case "toggle1":
			break;
		case "toggle10":
			break;
		case "toggle11":
			break;
		case "toggle12":
			break;
		case "toggle13":
			break;
		case "toggle14":
			break;
		case "toggle2":
			break;
		case "toggle3":
			break;
		case "toggle4":
			break;
		case "toggle5":
			break;
		case "toggle6":
			break;
		case "toggle7":
			break;
		case "toggle8":
			break;
		case "toggle9":
			break;
		case "vipnum_present":
			if(nextVipLevelInfo==null)
				dataBind.Text.text="("+currentVipLevelInfo.exp+")";
			else
				dataBind.Text.text="("+ANetModulesDataAtlas.vipInfo.exp+")";
			break;
		case "slider":
			if(nextVipLevelInfo==null){
				dataBind.GetComponent<Slider>().value=1;
			}else{
				// Progress is current exp over the next level's threshold, so 300 of 1000 gives
				// 0.3. The float cast keeps the fraction.
				dataBind.GetComponent<Slider>().value=(float)ANetModulesDataAtlas.vipInfo.exp/nextVipLevelInfo.exp;
			}
			break;
		default:
			break;
		}
		yield return 0;
	}

	public override void StartBegin ()
	{
		instance = this;
		currenVipLevel = ANetModulesDataAtlas.vipInfo.level;
		currentVipLevelInfo = ADataAtlasManager.GetDataWithTypeById<Viplevel> (currenVipLevel.ToString ());
		nextVipLevelInfo = ADataAtlasManager.GetDataWithTypeById<Viplevel> ((currenVipLevel + 1).ToString ());
		// StartBegin adds this handler each time it runs, which is why RefreshView removes it
		// before calling StartBegin again.
		ANotifications.onVipChanged += RefreshView;
		alistView = GetDataBind ("achieve_list").GetComponentInChildren<AListView> ();
	}

	public override void StartEnd ()
	{
		// This needs tickScrollRect from Bind, so binding must already have run.
		scroll = tickScrollRect.GetComponent<RectTransform> ();
		grid = tickScrollRect.transform.Find ("Grid").GetComponent<RectTransform> ();
		GotoIndex ();
		SetGrid ();
	}

	public void SetGrid ()
	{
        // lenght is the cell count, and each cell is sizeDelta.x/lenght wide. With a width of 900
        // and 9 cells, each cell is 100. If the grid sits 200 right of the scroll, offset is
        // 450-200=250, currNum is 2, and the increment below makes it 3.
        int lenght = ADataAtlasManager.GetDataWithType<Viplevel> ().Count - 1;
		float offset = grid.sizeDelta.x / 2 - (grid.transform.position.x - scroll.transform.position.x);
		int currNum = (int)(offset / (grid.sizeDelta.x / lenght));
		float temp = offset % (grid.sizeDelta.x / lenght);
		currNum++;
		if (temp> grid.sizeDelta.x / lenght) {
			currNum++;
		}

		int leftNumber;
		// Right-to-left layouts mirror the page number: with 9 cells, position 3 reads as 10-3=7.
		if (ALocalizeManager.Instance.IsRtl) {
			leftNumber = lenght + 1 - currNum;
		} else {
			leftNumber = currNum;
		}

		leftVip.text = leftNumber.ToString();
		rightVip.text = (leftNumber + 1).ToString();
		// The null check skips page numbers that have no matching toggle.
		DataBind toggleBind = GetDataBind ("toggle" + leftNumber.ToString());
		if (toggleBind != null) {
			toggleBind.GetComponent<Toggle> ().isOn = true;
		}
		// The arrows use the unmirrored currNum, hiding left at the first position and right at
		// the last.
		if (currNum == 1) {
			GetDataBind ("leftArrow").gameObject.SetActive(false);
			GetDataBind ("rightArrow").gameObject.SetActive(true);
		}else if (currNum == lenght) {
			GetDataBind ("leftArrow").gameObject.SetActive(true);
			GetDataBind ("rightArrow").gameObject.SetActive(false);
		}else  {
			GetDataBind ("leftArrow").gameObject.SetActive(true);
			GetDataBind ("rightArrow").gameObject.SetActive(true);
		}
	}
	public void GotoIndex(){
		alistView = grid.GetComponent<AListView> ();
		// The jump runs once the list reports its data filled. At the top level, index level-2 is
		// the last cell, so 10 levels and level 10 give index 8.
		alistView.OnDataFillCompleted = () => {
			if(nextVipLevelInfo==null) {
				alistView.GotoIndex (currenVipLevel-2, 0.5f);
			}else{
				alistView.GotoIndex (Mathf.Clamp(currenVipLevel-1, 0, ADataAtlasManager.GetDataWithType<Viplevel> ().Count - 2), .5f);
			}
		};
	}
	public static void RefreshView ()
	{
		// The handler is removed here because StartBegin adds it again.
		ANotifications.onVipChanged -= RefreshView;
		instance.StartBegin ();
		instance.RefreshDataBind ();
		instance.StartEnd ();
		instance.alistView.GotoIndex (Mathf.Clamp(instance.currenVipLevel-1, 0, ADataAtlasManager.GetDataWithType<Viplevel> ().Count - 2), .5f);
	}


	public static void AddGameTimer() {
		BuildingTimer buildingTimer = new BuildingTimer();
		buildingTimer = ANetModulesDataAtlas.vipInfo.time;
		GameTimerManager.Add("vipActivation",buildingTimer, GameTimerType.VipActivation, null);
	}

	/// <summary>
	/// Writes the remaining seconds to the open view's countdown and leaves it alone when no
	/// instance exists. The method returns false in every case.
	/// </summary>
	public static bool UpdateVipTime(GameTimer timer) {
		if (instance != null)
		{
			instance.vipTime.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
		}
		return false;
	}

	#region implemented abstract members of UIView
	public override void Destroy ()
	{
		// Removes the handler so RefreshView stays unsubscribed once the view is destroyed.
		ANotifications.onVipChanged -= RefreshView;
	}
	#endregion
	public override void OnSpawn() {
		instance= this;
		base.OnSpawn();
	}

	/// <summary>
	/// Clearing instance lets UpdateVipTime skip a view that is back in the pool.
	/// </summary>
	public override void OnDeSpawn() {
		base.OnDeSpawn();
		instance = null;
	}
}
