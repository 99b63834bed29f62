/*
 * Shows the VIP level-up dialog. Bind captures the head icon and the two level texts by key.
 * StartEnd then fills those texts from the static leftNum and rightNum, closes the props, VIP and
 * buy dialogs, loads the user's head icon and makes the see button close vip_levelup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using DG.Tweening;
public class ViewViplevelUpShowLogic : UIViewDataBind {
	public MyImage icon;
	public Text vipLeft;
	public Text vipRight;
	/// <summary>
	/// Both statics default to 0. They are read only in StartEnd, so a value set after the view has
	/// started is not shown.
	/// </summary>
	public static int leftNum = 0;
	public static int rightNum = 0;

	#region implemented abstract members of UIView
	public override void BindModule (DataBind dataBind, Button button)
	{
		switch (dataBind.key) {
		case "btn_activateNow":
			button.onClick.AddListener ( () => {
				ANetModulesDataAtlas.propType = 5;
				ViewUsePropsLogic.SetTitle("VIP"+ADataAtlasManager.GetDataWithTypeById<Stringcontent>("Time").content);

			});
			break;
		default:
			break;
		}
	}
	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "hero_icon":
			icon = dataBind.GetComponent<MyImage> ();
			break;
		case "text_vipnumleft":
			vipLeft = dataBind.GetComponent<Text> ();
			break;
		case "text_vipnumright":
			vipRight = dataBind.GetComponent<Text> ();
			break;
		default:
			break;
		}
		yield break;
	}
	#endregion


	#region implemented abstract members of UIView



	public override void StartEnd ()
	{
		vipLeft.text = leftNum.ToString ();
		vipRight.text = rightNum.ToString ();
		// At VIP state 1, RemoveAllListeners drops every listener added through AddListener, such
		// as the one BindModule adds. The button then only shows a tip saying VIP is already
		// activated.
		if (ANetModulesDataAtlas.vipInfo.state == 1) {
			Button btn = GetDataBind ("btn_activateNow").GetComponent<Button> ();
			btn.onClick.RemoveAllListeners ();
			btn.onClick.AddListener (() => {
				AUIManager.ShowTip ("default/Game/Prefabs/UIView/generalTips");
				ViewGeneralTipsLogic.Instance.textContent.text =  ZaldeVexTools.GetStringContentFormat("vip_Activated");
			});
		}
		AUIManager.CloseDialog("resPropsView");
		AUIManager.CloseDialog("VIP_view");
		AUIManager.CloseDialog("generaBuyWindow");

		ZaldeVexTools.GetHeadIcon (icon, ANetModulesDataAtlas.userInfo.iconId, 0, "");
		GetDataBind ("btn_see").GetComponent<Button> ().onClick.AddListener (() => {
			AUIManager.CloseDialog("vip_levelup");
		});
	}
	#endregion
}
