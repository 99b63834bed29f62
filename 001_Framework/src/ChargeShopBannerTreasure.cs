/*
 * Fills one treasure gift banner cell. Bind caches the UI widgets by their data-bind key, so it
 * must run before Setup, which uses those fields. Setup reads the banner's first charge info and
 * sets up the background, the gold amount, the sale, first-double and buy-once panels, both
 * prices, the buy button and a nested reward list. It also starts a countdown when the server time
 * falls inside one of the banner's limit periods. Destroy detaches the countdown's per-frame
 * handler before the base teardown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 财富礼包的监听类
/// </summary>
public class ChargeShopBannerTreasure : UIViewDataBind
{
	/// <summary>
	/// Countdown label; Setup hides it and shows it again only when a limit period is active.
	/// </summary>
	private Text		timerText;
	private MyImage		image;
	private GameObject	spinner;

	/// <summary>
	/// Timer made for the active limit period; Destroy reads it to unhook SetTimer.
	/// </summary>
	private Timer limitTimer;

	private Text multiplePercent;
	private Text oldPrize;
	private Text newPrice;

	private Button buyBtn;
	private Button checkBtn;

	private GameObject panelSale;
	private GameObject panelFirstOrder;
	private GameObject panelLimitOne;
	private Text       goldText;
	private ListView   prizeList;
	
	public void Setup(Banner banner, ScrollRect parentScrollRect = null)
	{
		Banner bannerShow = banner;
		ViewRechargeShopLogicNew.FillBannerBG(bannerShow, image, spinner);
		gameObject.name			= bannerShow.bannerId;
		ShopChargeInfo chargeInfo = bannerShow.shopChargeInfos[0];
		timerText.gameObject.SetActive(false);
		// limitTime holds periods split by '#', each written as "start-end". Both parts are turned
		// into seconds by ToSecondsLong.
		if (bannerShow.limitTime != string.Empty)
		{
			string[] periods = bannerShow.limitTime.Split('#');
			for (int i = 0; i < periods.Length; i++)
			{
				string period = periods[i];
				string[] start_end = period.Split('-');

				long start = ZaldeVexTools.ToSecondsLong(start_end[0]);
				long end = ZaldeVexTools.ToSecondsLong(start_end[1]);
				// Both ends are inclusive. If more than one period matches, each one makes a
				// timer, and limitTimer keeps the last.
				if (Global.serverLiveTime >= start && Global.serverLiveTime <= end)
				{
					timerText.gameObject.SetActive(true);
					BuildingTimer buildtimer = new BuildingTimer();

					buildtimer.start = 0;
					buildtimer.now = 0;
					// The timer runs for the remaining seconds only. For example, end 1000 and
					// serverLiveTime 940 give last = 60.
					buildtimer.last = end - Global.serverLiveTime;
					buildtimer.type = bannerShow.bannerId;


					this.limitTimer				= TimerManager.SetNoBuildingTimer(buildtimer, "");
					this.limitTimer.doEveryFrame += this.SetTimer;

					//设定时间到后重新刷新界面数据
					long tempEndTime = end;
					// When the timer ends, serverLiveTime is pushed past the period end so that
					// the range check fails when the dialog refreshes. tempEndTime gives the
					// closure its own copy of end.
					this.limitTimer.doTimerDone = delegate
					{
						if (Global.serverLiveTime <= tempEndTime)
						{
							Global.serverLiveTime = tempEndTime + 1;
						}

						ListViewForChargesShop.instance.RefreshDialog();
					};
				}
			}
		}

		// chargeData is a comma list of "key:value" entries. Only "goldcoin" is used here, and its
		// value is written straight into the gold label.
		string[] chargeDatas = chargeInfo.chargeData.Split(',');
		for (int i = 0; i < chargeDatas.Length; i++)
		{
			string chargeData = chargeDatas[i];
			string[] keyAndCount = chargeData.Split(':');
			switch (keyAndCount[0])
			{
				case "goldcoin":
					if (this.goldText==null)
					{
						Transform transCoin = this.transform.FindChild("coin");
						Debug.Log("ChargeShopBannerTreasure.Setup3.transCoin:"+(transCoin==null));
					}
					goldText.text = keyAndCount[1];
					break;

			}
		}

		// paramMapper must contain "state". A "0" is checked first, so a state holding both "0"
		// and "2" hides the sale panel. A state holding neither leaves the panel as it was.
		string state = chargeInfo.paramMapper["state"];
		//是否首单双倍开启
		if (chargeInfo.isFirstDouble)
			this.panelFirstOrder.SetActive(true);
		else
			this.panelFirstOrder.SetActive(false);
		if (state.Contains("0"))
		{
			this.panelSale.SetActive(false);
		}
		else if (state.Contains("2"))
		{
			this.panelSale.SetActive(true);
			this.multiplePercent.text = chargeInfo.paramMapper["multiplying"];
		}

		// The buy-once panel is shown only when limitNum is exactly 1.
		if (bannerShow.limitNum == 1)
		{
			this.panelLimitOne.SetActive(true);
		}
		else
		{
			this.panelLimitOne.SetActive(false);
		}

		// Old price comes from paramMapper "oldPrice" and new price from chargePrice, both
		// formatted with the "price_shop" string.
		this.oldPrize.text = ZaldeVexTools.GetStringContentFormat("price_shop", chargeInfo.paramMapper["oldPrice"]);
		this.newPrice.text = ZaldeVexTools.GetStringContentFormat("price_shop", chargeInfo.chargePrice);

		///添加按钮监听
		this.buyBtn.onClick.AddListener(() => 
		{
			// The closure captures this banner and its first charge info, so the purchase uses the
			// entry shown in this cell.
			ListViewForChargesShop.BuyShopEntry(bannerShow, chargeInfo);
        });

        ///列表适配器
        SetTreasureListAdapter(chargeInfo, parentScrollRect);
	}

	/// <summary>
	/// Maps each data-bind key to a widget field and ignores unknown keys. The enumerator yields
	/// nothing, so it ends on its first step.
	/// </summary>
	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
			case "limit_time":
				this.timerText = dataBind.GetComponent<Text>();
				break;
			case "num_multiple":
				this.multiplePercent = dataBind.GetComponent<Text>();
				break;
			case "prize_old":
				this.oldPrize = dataBind.GetComponent<Text>();
				break;
			case "prize_new":
				this.newPrice = dataBind.GetComponent<Text>();
				break;
			case "btn_buy":
				this.buyBtn = dataBind.GetComponent<Button>();
				break;
			case "btn_check":
				this.checkBtn = dataBind.GetComponent<Button>();
				break;
            case "pannel_sale":
				this.panelSale = dataBind.gameObject;
				break;
			case "pannel_first":
				this.panelFirstOrder = dataBind.gameObject;
				break;
			case "coin":
				this.goldText = dataBind.GetComponent<Text>();
				break;
			case "spinner_sun":
				this.spinner = dataBind.gameObject;
				break;
			case "image_gift":
				this.image = dataBind.GetComponent<MyImage>();
				break;
			case "prize_list":
				this.prizeList = dataBind.GetComponent<ListView>();
				break;
			case "panel_buyonly1":
				this.panelLimitOne = dataBind.gameObject;
				break;
		}

		yield break;
	}

	/// <summary>
	/// The list's parent scroll is linked to the outer scroll and set to vertical. Then a new
	/// adapter component is added to the list object and filled from GetRewards.
	/// </summary>
	private void SetTreasureListAdapter(ShopChargeInfo chargeInfo, ScrollRect parentScrollRect)
	{
		VHScrollRect vhScrollRect;
		vhScrollRect = prizeList.transform.parent.GetComponent<VHScrollRect>();
		vhScrollRect.parentScroll = parentScrollRect;
		vhScrollRect.isTickScrollRect = true;
		vhScrollRect.isVertical = true;

		ChargesShopTreasureListAdapter adapter;
		adapter = prizeList.gameObject.AddComponent<ChargesShopTreasureListAdapter>();
		adapter.rewards = GetRewards(chargeInfo);
		prizeList.Adapter = adapter;
	}
	/// <summary>
	/// Keeps only "item" entries and rejoins their id and count. For example,
	/// "goldcoin:100,item:7:2" gives ["7:2"]. An "item" entry needs three parts, or indexing fails.
	/// </summary>
	public static List<string> GetRewards(ShopChargeInfo shopChargeInfo)
	{
		List<string> rewards = new List<string>();
		string[] chargeDatas = shopChargeInfo.chargeData.Split(',');
		for (int i = 0; i < chargeDatas.Length; i++)
		{
			string chargeData = chargeDatas[i];
			string[] keyAndCount = chargeData.Split(':');
			switch (keyAndCount[0])
			{
				case "goldcoin":
					break;
				case "item":
					string item = keyAndCount[1] + ":" + keyAndCount[2];
					rewards.Add(item);
					break;
			}
		}

		return rewards;
	}


	/// <summary>
	/// Shows remaining seconds, cut down to an int. For example, total 60 and elapsed 12.7 show 47.
	/// </summary>
	private void SetTimer(float elapsedSeconds, float totalSeconds)
	{
		this.timerText.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
	}

	/// <summary>
	/// Unhooks the per-frame callback so the running timer stops writing to this view's label.
	/// </summary>
	public override void Destroy()
	{
		if (limitTimer != null)
		{
			limitTimer.doEveryFrame -= SetTimer;
		}
		base.Destroy();
	}
}
