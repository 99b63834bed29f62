/*
 * Fills a two-gift banner using UIBind-bound widgets. The left side uses shopChargeInfos[0] and
 * the right side uses [1]. Unlike the month card banner, both sides always show a buy button and a
 * check button, with no receive state and no day counts. The check button stores the charge info
 * in a static field, opens the "giftView2" detail dialog and wires that dialog's get button to buy
 * the same entry. Each side also shows its price and its "multiplying" value in an always-visible
 * sale panel.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 双连礼包2的监听类
/// </summary>
public class ChargeShopBannerTwin2 : UIViewDataBind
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

	/// <summary>
	/// 初始化方法
	/// </summary>
	/// <param name="banner"></param>
	public void Setup(Banner banner)
	{
		Banner bannerShow = banner;
		List<ShopChargeInfo> chargeInfos = bannerShow.shopChargeInfos;

		//获取地址
		leftImage.sprite = AResource.WeakLoad<Sprite>(Singleton<ALocalizeManager>.Instance.GetLocalizePath("default/image/middle/Shop/") + "dvip15@1");
		// Both images load fixed file names from the localized shop image folder.
		rightImage.sprite = AResource.WeakLoad<Sprite>(Singleton<ALocalizeManager>.Instance.GetLocalizePath("default/image/middle/Shop/") + "dvip30@1");
		

		//左侧数据初始化
		buyBtn1.onClick.AddListener(() =>
		{
			// The closure reads chargeInfos at click time, so index 0 must still exist then.
			ListViewForChargesShop.BuyShopEntry(bannerShow, chargeInfos[0]);
		});
		this.checkBtn1.onClick.AddListener(() =>
		{
			View giftView;
			giftView = ADataAtlasManager.GetDataWithTypeById<View>("giftView2");
			// Set before the dialog opens, so the value is in place when it is created.
			ViewTreasureBoxDetailLogic.ShopChargeInfo = chargeInfos[0];
			Dialog dlg = AUIManager.OpenDialog(giftView.path + giftView.uID, null, (Dialog d) =>
			{

			});
			ViewTreasureBoxDetailLogic logic = dlg.GetComponent<ViewTreasureBoxDetailLogic>();
			// A new dialog is opened on each click, and its get button gets one purchase listener.
			logic.btnGet.onClick.AddListener(() =>
			{
				ListViewForChargesShop.BuyShopEntry(bannerShow, chargeInfos[0]);
			});
		});
		this.leftPrice.text = ZaldeVexTools.GetStringContentFormat("price_shop", chargeInfos[0].chargePrice);
		this.panelSale1.SetActive(true);
		// paramMapper must contain "multiplying", or this lookup fails.
		this.multiplePercent1.text = chargeInfos[0].paramMapper["multiplying"];

		//右侧数据初始化
		buyBtn2.onClick.AddListener(() =>
		{
			ListViewForChargesShop.BuyShopEntry(bannerShow, chargeInfos[1]);
		});
		this.checkBtn2.onClick.AddListener(() =>
		{
			View giftView;
			giftView = ADataAtlasManager.GetDataWithTypeById<View>("giftView2");
			// Same flow as the left side, using index 1.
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
		this.rightPrice.text = ZaldeVexTools.GetStringContentFormat("price_shop", chargeInfos[1].chargePrice);
		this.panelSale2.SetActive(true);
		this.multiplePercent2.text = chargeInfos[1].paramMapper["multiplying"];

		RenderVisibleUtils.AddRenderVisible(this.gameObject);
	}

	private void SetTimer(float elapsedSeconds, float totalSeconds)
	{

	}
}
