/*
 * Chooses between two panels from the "wechat" entry in ANetModulesDataAtlas.vertifications.
 * StartBegin registers the static instance and fetches the entry, Bind stores the panels and
 * input, and StartEnd shows type1 when the entry is missing or at state 0 and type2 at state 2.
 * RefreshView reruns that sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Framework;
using System.Collections.Generic;

public class ViewOfficialAccountsLogic : UIViewDataBind
{
	public static ViewOfficialAccountsLogic instance;

	public GameObject type1;

	public GameObject type2;

	public InputField input;

	private Verification phoneVerification;

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "type1":
			type1 = dataBind.gameObject;
			break;
		case "type2":
			type2 = dataBind.gameObject;
			break;
		case "weixinButton":
			break;
		case "button1":
			break;
		case "input":
			input = dataBind.GetComponent<InputField> ();
			break;
		}
		yield break;
	}

	public override void StartBegin ()
	{
		instance = this;
		ANetModulesDataAtlas.vertifications.TryGetValue ("wechat", out phoneVerification);
	}

	public override void StartEnd ()
	{
		if (phoneVerification == null || phoneVerification.statetype == 0) {
			type1.SetActive (true);
			type2.SetActive (false);
		} else if (phoneVerification != null && phoneVerification.statetype == 2) {
			type2.SetActive (true);
			type1.SetActive (false);
		}
	}

	public void RefreshView ()
	{
		StartBegin ();
		RefreshDataBind ();
		StartEnd ();
	}

	public override void OnSpawn ()
	{
		instance = this;
		base.OnSpawn ();
	}

	public override void OnDeSpawn ()
	{
		base.OnDeSpawn ();
		// Cleared after the base despawn, so the static reference never outlives a spawned view.
		instance = null;
	}
}
