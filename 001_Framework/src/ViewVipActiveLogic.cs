/*
 * Runs the VIP activation prompt. Its confirm button sets the prop type to 5, titles the props
 * view with "VIP" plus the "Time" string, and closes the generalTips_vipActivate dialog. The
 * static instance is set on Awake and on spawn, and cleared on despawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
public class ViewVipActiveLogic : UIViewDataBind {
	public static ViewVipActiveLogic instance;
	public Text tips;

	public override void Awake() {
		instance = this;
		base.Awake();
	}

	public override void BindModule(DataBind dataBind, Button button) {
		switch (dataBind.key) {
			case "Btn_sure":
				button.onClick.AddListener(()=>{
					ANetModulesDataAtlas.propType = 5;
					ViewUsePropsLogic.SetTitle("VIP"+ADataAtlasManager.GetDataWithTypeById<Stringcontent>("Time").content);
					AUIManager.CloseDialog("generalTips_vipActivate");
				});
				break;
			default :
				break;
		}
	}
	public override IEnumerator<float> Bind(DataBind dataBind) {
		yield break;
	}

	public override void OnSpawn() {
		instance = this;
		base.OnSpawn();
	}

	public override void OnDeSpawn() {
		base.OnDeSpawn();
		instance = null;
	}

}
