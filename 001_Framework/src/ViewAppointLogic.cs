/*
 * Drives an appointment panel for a selected union member. Buttons arrive through BindModule, and
 * each click stores the member's name in ANetModulesDataAtlas.secondConfirm. For every button
 * except demise, the click also stores the button label's source text. StartEnd then greys out the
 * buttons that the current user's rank does not allow. The static instance is set on Awake and
 * OnSpawn and cleared on OnDeSpawn, while the appoint-success event is subscribed only between
 * OnEnable and OnDisable, so a disabled panel does not react to it.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewAppointLogic : UIViewDataBind
{
	/// <summary>
	/// Points at the live panel between spawn and despawn and is null after OnDeSpawn, so callers
	/// of Instance must be ready for null.
	/// </summary>
	private static ViewAppointLogic instance;

	public Button demiseBtn;
	public Button fiveStarBtn;
	public Button generalBtn;
	public Button lieutenantBtn;
	public Button normalBtn;

	private ViewAppointLogic()
	{
	}

	public static ViewAppointLogic Instance
	{
		get
		{
			return ViewAppointLogic.instance;
		}
	}

	public override void Awake()
	{
		ViewAppointLogic.instance = this;
		base.Awake();
	}

	public override void OnEnable()
	{
		base.OnEnable();
		// Removing it in OnDisable with a fresh delegate works because delegates for the same
		// method on the same object compare equal.
		UnionInfo.OnAppointSuccessUpdate += new Action(OnAppointSuccess);
	}

	public override void OnDisable()
	{
		base.OnDisable();
		UnionInfo.OnAppointSuccessUpdate -= new Action(OnAppointSuccess);
	}

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
		case "title":
		{
			// The title reads the member chosen elsewhere, so selectedMember must be set before
			// this panel binds.
			string officialName = ANetModulesDataAtlas.selectedMember.officialName;
			dataBind.Text.text = officialName;
			break;
		}
		}
		yield break;
	}

	public override void BindModule(DataBind dataBind, Button button)
	{
		switch (dataBind.key)
		{
		case "btn_demise":
			this.demiseBtn = button;
			this.demiseBtn.onClick.AddListener(delegate()
			{
				string name = ANetModulesDataAtlas.selectedMember.name;
				ANetModulesDataAtlas.secondConfirm = new string[] { name };
			});
			break;
		case "btn_fiveStar":
			this.fiveStarBtn = button;
			this.fiveStarBtn.onClick.AddListener(delegate()
			{
				string name = ANetModulesDataAtlas.selectedMember.name;
				string sourceText = this.fiveStarBtn.GetComponentInChildren<Text>().GetSourceText();
				ANetModulesDataAtlas.secondConfirm = new string[] { name, sourceText };
			});
			break;
		case "btn_General":
			this.generalBtn = button;
			this.generalBtn.onClick.AddListener(delegate()
			{
				string name = ANetModulesDataAtlas.selectedMember.name;
				string sourceText = this.generalBtn.GetComponentInChildren<Text>().GetSourceText();
				ANetModulesDataAtlas.secondConfirm = new string[] { name, sourceText };
			});
			break;
		case "btn_lieutenantGeneral":
			this.lieutenantBtn = button;
			this.lieutenantBtn.onClick.AddListener(delegate()
			{
				string name = ANetModulesDataAtlas.selectedMember.name;
				string sourceText = this.lieutenantBtn.GetComponentInChildren<Text>().GetSourceText();
				ANetModulesDataAtlas.secondConfirm = new string[] { name, sourceText };
			});
			break;
		case "btn_normal":
			this.normalBtn = button;
			this.normalBtn.onClick.AddListener(delegate()
			{
				string name = ANetModulesDataAtlas.selectedMember.name;
				string sourceText = this.normalBtn.GetComponentInChildren<Text>().GetSourceText();
				ANetModulesDataAtlas.secondConfirm = new string[] { name, sourceText };
			});
			break;
		}
	}

	public override void StartEnd()
	{
		UnionMemberInfo userSelf = UnionInfo.UserUnion.GetUserSelf();
		// Higher rank numbers allow fewer choices: rank 3 greys demise, five-star and general,
		// leaving lieutenant and normal usable, and the normal button is never greyed here.
		if (userSelf.rank > 1)
		{
			this.MakeButtonGrey(this.demiseBtn);
			this.MakeButtonGrey(this.fiveStarBtn);
		}
		if (userSelf.rank > 2)
		{
			this.MakeButtonGrey(this.generalBtn);
		}
		if (userSelf.rank > 3)
		{
			this.MakeButtonGrey(this.lieutenantBtn);
		}
	}

	/// <summary>
	/// Needs a button already assigned by BindModule that carries a MyImage component.
	/// </summary>
	private void MakeButtonGrey(Button button)
	{
		button.interactable = false;
		MyImage component = button.GetComponent<MyImage>();
		component.SetGray(true);
	}

	public void OnAppointSuccess()
	{
		AUIManager.SetDialogActive("SpinnerSun", false);
		ViewMyUnionLogic.Instance.RefreshDataBind("name_allianceMaster");
		// The two dialogs close only when the tip's callback runs, not as soon as the success
		// event arrives.
		ACommonDialogUtils.Instance.ShowInternationalTip("msg_appoint_success", delegate(Dialog d)
		{
			AUIManager.CloseDialog("allianceAppointOffice", false);
			AUIManager.CloseDialog("allianceMemberInfoView", false);
		}, null, "");
	}

	public override void OnSpawn()
	{
		ViewAppointLogic.instance = this;
		base.OnSpawn();
	}

	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		ViewAppointLogic.instance = null;
	}
}
