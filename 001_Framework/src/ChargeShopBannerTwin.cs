/*
 * Fills a two-card banner whose widgets are bound through UIBind attributes. Setup uses
 * shopChargeInfos[0] for the left card and [1] for the right, so the banner needs at least two
 * charge infos, and each must have a "multiplying" entry. Each side gets a buy button and the sale
 * multiplier. Depending on the matching month card flag, it also gets either a get button that
 * claims the reward or a check button that opens a detail dialog whose own button buys the same
 * entry. Remaining days and prices come from the month card info and the charge infos.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 双联VIP礼包的监听类
/// </summary>
public class ChargeShopBannerTwin : UIViewDataBind
{
	[UIBind("btn_buy_1")]
	Button buyBtn1;
	[UIBind("btn_check1")]
	Button checkBtn1;
	[UIBind("btn_get1")]
	Button getBtn1;
	[UIBind("btn_buy_2")]
	Button buyBtn2;
	[UIBind("btn_check2")]
	Button checkBtn2;
	[UIBind("btn_get2")]
	Button getBtn2;
	[UIBind("time_get_1")]
	Text leftCount;
	[UIBind("time_get_2")]
	Text rightCount;
	[UIBind("text_prizenum1")]
	Text leftPrice;
	[UIBind("text_prizenum2")]
	Text rightPrice;
	[UIBind("pannel_sale1")]
	GameObject panelSale1;
	[UIBind("num_multiple1")]
	Text multiplePercent1;
	[UIBind("pannel_sale2")]
	GameObject panelSale2;
	[UIBind("num_multiple2")]
	Text multiplePercent2;
	[UIBind("leftimage")]
	MyImage leftImage;
	[UIBind("rightimage")]
	MyImage rightImage;


	protected override bool IsBindOverrited
	{
		get { return false; }
	}

	public void Setup(Banner banner)
	{
		Banner bannerShow = banner;
		List<ShopChargeInfo> chargeInfos = bannerShow.shopChargeInfos;
		// Sprite paths are the localized shop image folder plus a fixed file name.
		leftImage.sprite = AResource.WeakLoad<Sprite>(Singleton<ALocalizeManager>.Instance.GetLocalizePath("default/image/middle/Shop/") + "paid_small_month_card@1");
		rightImage.sprite = AResource.WeakLoad<Sprite>(Singleton<ALocalizeManager>.Instance.GetLocalizePath("default/image/middle/Shop/") + "paid_big_month_card@1");
		//月卡1

		this.buyBtn1.onClick.AddListener(() =>
		{
			// The closure captures chargeInfos, so the click buys whatever entry sits at index 0
			// at click time.
			ListViewForChargesShop.BuyShopEntry(bannerShow, chargeInfos[0]);
		});
		// Only a flag value of exactly 1 shows the get button; any other value shows the check
		// button.
		if (ANetModulesDataAtlas.monthCardInfo.smallCanReceive == 1)
		{
			this.checkBtn1.gameObject.SetActive(false);
			this.getBtn1.gameObject.SetActive(true);
			this.getBtn1.onClick.AddListener(() =>
			{
				// The small card claims with argument 1; the big card uses 0.
				ViewMonthCardInfoLogic.ReceiveMonthCardReward(1);
			});
		}
		else
		{
			this.getBtn1.gameObject.SetActive(false);
			this.checkBtn1.gameObject.SetActive(true);
			this.checkBtn1.onClick.AddListener(() =>
			{
				View giftView;
				// The "giftView2" view record gives the dialog path, built as path plus uID.
				giftView = ADataAtlasManager.GetDataWithTypeById<View>("giftView2");
				// Stored in a static field before OpenDialog, so the value is in place when the
				// dialog is created.
				ViewTreasureBoxDetailLogic.ShopChargeInfo = chargeInfos[0];
				Dialog dlg = AUIManager.OpenDialog(giftView.path + giftView.uID, null, (Dialog d) =>
				{

				});
				ViewTreasureBoxDetailLogic logic = dlg.GetComponent<ViewTreasureBoxDetailLogic>();
				// The detail dialog's get button buys the same entry as this side's buy button.
				logic.btnGet.onClick.AddListener(() =>
				{
					ListViewForChargesShop.BuyShopEntry(bannerShow, chargeInfos[0]);
				});
			});
		}
		// Remaining days are formatted with the "monthcardtimesurplus" string.
		this.leftCount.text = ZaldeVexTools.GetStringContentFormat("monthcardtimesurplus", ANetModulesDataAtlas.monthCardInfo.smallDays.ToString());
		this.leftPrice.text = ZaldeVexTools.GetStringContentFormat("price_shop", chargeInfos[0].chargePrice);
		// The sale panel is always shown, and its text comes from the "multiplying" parameter.
		this.panelSale1.SetActive(true);
		this.multiplePercent1.text = chargeInfos[0].paramMapper["multiplying"];

		//月卡2
		this.buyBtn2.onClick.AddListener(() =>
		{
			ListViewForChargesShop.BuyShopEntry(bannerShow, chargeInfos[1]);
		});
		// Same choice for the right card, driven by bigCanReceive.
		if (ANetModulesDataAtlas.monthCardInfo.bigCanReceive == 1)
		{
			this.checkBtn2.gameObject.SetActive(false);
			this.getBtn2.gameObject.SetActive(true);
			this.getBtn2.onClick.AddListener(() =>
			{
				ViewMonthCardInfoLogic.ReceiveMonthCardReward(0);
			});
		}
		else
		{
			this.getBtn2.gameObject.SetActive(false);
			this.checkBtn2.gameObject.SetActive(true);
			this.checkBtn2.onClick.AddListener(() =>
			{
				View giftView;
				giftView = ADataAtlasManager.GetDataWithTypeById<View>("giftView2");
				ViewTreasureBoxDetailLogic.ShopChargeInfo = chargeInfos[1];
				Dialog dlg = AUIManager.OpenDialog(giftView.path + giftView.uID, null, (Dialog d) =>
				{

				});
				ViewTreasureBoxDetailLogic logic = dlg.GetComponent<ViewTreasureBoxDetailLogic>();
				logic.btnGet.onClick.AddListener(() =>
				{
					ListViewForChargesShop.BuyShopEntry(bannerShow, chargeInfos[1]);
				});
			});
		}
		this.rightCount.text = ZaldeVexTools.GetStringContentFormat("monthcardtimesurplus", ANetModulesDataAtlas.monthCardInfo.bigDays.ToString());
		this.rightPrice.text = ZaldeVexTools.GetStringContentFormat("price_shop", chargeInfos[1].chargePrice);
		this.panelSale2.SetActive(true);
		this.multiplePercent2.text = chargeInfos[1].paramMapper["multiplying"];

		// Registers the whole banner object with RenderVisibleUtils after all widgets are filled.
		RenderVisibleUtils.AddRenderVisible(this.gameObject);
	}

	private void SetTimer(float elapsedSeconds, float totalSeconds)
	{

	}
}
