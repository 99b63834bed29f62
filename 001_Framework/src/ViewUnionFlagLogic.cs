/*
 * Drives the union flag change dialog. Awake and OnSpawn publish this object as the static
 * Instance that the adapter and flag cells use, and OnDeSpawn clears it. Bind wires up the preview
 * image, the particle holder, the grid and the gold price. StartEnd then shows the current flag,
 * fills the shared flag ID list from the icon table if it is empty, and attaches the adapter.
 * While the dialog is enabled, it listens for the flag-change success event, which shows a tip,
 * refreshes the manage and my-union views, and closes the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using LitJson;
using System;

public class ViewUnionFlagLogic : UIViewDataBind
{
	public ListView listViewInstance;
	public Button editButton;
	public MyImage myFlag;
	private static ViewUnionFlagLogic instance;
	public Text editText;
	public Text requiredGold;
	public GameObject selectedFlag;
	public GameObject myFlagParticle;

	private ViewUnionFlagLogic ()
	{
		
	}

	public static ViewUnionFlagLogic Instance {
		get { 
			return instance; 
		}
	}

	public override void Awake ()
	{
		instance = this;
		base.Awake ();
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		UnionInfo.OnFlagChangeSuccessUpdate += OnChangeFlagSucceed;
	}

	public override void OnDisable ()
	{
		base.OnDisable ();
		// Unsubscribing here stops a disabled dialog from handling the success event.
		UnionInfo.OnFlagChangeSuccessUpdate -= OnChangeFlagSucceed;
	}

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "alliance_flag":
			myFlag = dataBind.GetComponent<MyImage> ();
			break;
		case "panel_flagEffect":
			myFlagParticle = dataBind.gameObject;
			break;
		case "flag_list":
			listViewInstance = dataBind.transform.FindChild ("Grid").GetComponent<ListView> ();
			break;
		case "num_gold":
			requiredGold = dataBind.GetComponent<Text> ();
			requiredGold.text = GameConfig.unionFlagPrice.ToString ();
			// The price text is marked poor when the player cannot afford the change.
			if (!ZaldeVexTools.IsGoldSufficient (GameConfig.unionFlagPrice)) {
				ZaldeVexTools.SetPoorState (requiredGold);
			}
			break;
		default:
			break;
		}   
		yield break;
	}

	public override void BindModule (DataBind dataBind, Button button)
	{
		switch (dataBind.key) {
		case "btn_revise":      //俱乐部改旗帜按钮
			editButton = button;
			editText = ZaldeVexTools.FindDeepChild (editButton.transform, "Text").GetComponent<Text> ();
			// The edit button starts grey because the current flag is selected first. Cells make
			// it normal when a different flag is chosen.
			ZaldeVexTools.MakeButtonGrey (editButton);
			button.onClick.AddListener (() => {
				Iconlist mIconList = ADataAtlasManager.GetDataWithTypeById<Iconlist> (ANetModulesDataAtlas.selectedFlagName);
				// The click handler only stores the selected flag's description as the
				// second-confirm text.
				ANetModulesDataAtlas.secondConfirm = new string[]{ mIconList.description };
			});
			break;
		default:
			break;
		}
	}

	public override void StartEnd ()
	{
		RefreshFlag (UnionInfo.UserUnion.flagIcon);
		// IDs are collected only while the list is empty, so later openings reuse it without
		// adding duplicates.
		if (ANetModulesDataAtlas.unionFlagList.Count == 0) {
			foreach (Iconlist icon in ADataAtlasManager.GetDataWithType<Iconlist> ().Values) {
				if (icon.id.StartsWith ("allianceFlag_")) {
					ANetModulesDataAtlas.unionFlagList.Add (icon.id);
				}
			}
		}
		listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<ViewUnionFlagAdapter> ();
	}

	public void RefreshFlag (string flagID)
	{
		Iconlist mIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist> (flagID);
		this.myFlag.sprite = AResource.LoadSpriteFromPrefab (mIcon.foldername, mIcon.uID);

		// Removes every particle effect under the holder each time the preview changes.
		for (int i = myFlagParticle.transform.childCount - 1; i >= 0; i--) {
			UnityEngine.Object.Destroy (myFlagParticle.transform.GetChild (i).gameObject);
		}
	}


	public void OnChangeFlagSucceed ()
	{
		AUIManager.SetDialogActive ("SpinnerSun", false);
		ACommonDialogUtils.Instance.ShowInternationalTip ("union_flag_change_succeed", (Dialog d) => {
			ViewManageUnionLogic.Instance.RefreshFlag (UnionInfo.UserUnion.flagIcon);
			ViewMyUnionLogic.Instance.RefreshFlag (UnionInfo.UserUnion.flagIcon);
			AUIManager.CloseDialog ("allianceFlagView");
		}, null, "");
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
