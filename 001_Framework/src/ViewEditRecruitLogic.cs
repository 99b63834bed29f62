/*
 * Edits the alliance's recruit limits: a minimum level and a minimum fight value. StartBegin
 * stores the current limits as default strings. Bind wires the ON and OFF buttons and the two
 * input fields, whose placeholders show "0" when isOpen is set and the defaults otherwise. The
 * end-edit handlers keep empty and valid flags for each field and grey or enable the save button
 * from them. Save parses the inputs into minLevel and minFight. A static instance is set in Awake
 * and OnSpawn and cleared in OnDeSpawn, and a recruit-success event is subscribed only while the
 * view is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Framework;

public class ViewEditRecruitLogic : UIViewDataBind
{
	/// <summary>
	/// Holds whichever object last ran Awake or OnSpawn; it is null after OnDeSpawn.
	/// </summary>
	private static ViewEditRecruitLogic instance;

	private ViewEditRecruitLogic (){}

	public static ViewEditRecruitLogic Instance {
		get {
			return instance;
		}
	}

	public Button buttonON;
	public Button buttonOFF;
	public Button buttonSave;

	/// <summary>
	/// The OK flags mean the last entry in that field passed the digit check. The Empty flags mean
	/// the field ended empty. Both fields start empty, so save stays grey until one of them has
	/// content.
	/// </summary>
	private bool isLevelOK = false; 
	private bool isFightOK = false;
	private bool isLevelEmpty = true;
	private bool isFightEmpty = true;

	public InputField levelInput;
	public InputField fightInput;

	public int minLevel;
	public int minFight;

	/// <summary>
	/// Current limits as strings, set in StartBegin. They serve as placeholders and as the fallback
	/// when a field is empty or cannot be parsed.
	/// </summary>
	private string defaultLevel;
	private string defaultFight;

	/// <summary>
	/// Set by the ON and OFF buttons and read only when Bind sets the placeholders.
	/// </summary>
	public bool isOpen;

	public override void Awake ()
	{
		instance = this;
		base.Awake ();
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		UnionInfo.OnRecruitSuccessUpdate +=OnChangeRecruitSucceed;
	}

	public override void OnDisable ()
	{
		base.OnDisable ();
		UnionInfo.OnRecruitSuccessUpdate -=OnChangeRecruitSucceed;
	}

	public override void StartBegin ()
	{
		defaultLevel =  UnionInfo.UserUnion.recruitLimitLevel.ToString ();
		defaultFight =  UnionInfo.UserUnion.recruitLimitFight.ToString ();
	}

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		DataBind key = dataBind;
		switch(key.key) {
			case "alliance_name":
				key.Text.text = UnionInfo.UserUnion.unionName;
				break;
			case "btn_off":
				buttonOFF = key.GetComponent<Button>();
                buttonOFF.onClick.AddListener (OnClickButtonOFF);
				break;
			case "btn_on":
				buttonON = key.GetComponent<Button>();
                buttonON.onClick.AddListener (OnClickButtonON);
				break;
			case "levelInput":
				levelInput = key.GetComponent<InputField>();
				levelInput.onEndEdit.AddListener(OnLevelInputEnd);
				if(isOpen)
					levelInput.transform.FindChild("Placeholder").GetComponent<Text>().text = "0";
				else
					levelInput.transform.FindChild("Placeholder").GetComponent<Text>().text = defaultLevel;
				break;
			case "powerInput":
				fightInput = key.GetComponent<InputField>();
				fightInput.onEndEdit.AddListener(OnFightInputEnd);
				if(isOpen)
					fightInput.transform.FindChild("Placeholder").GetComponent<Text>().text = "0";
				else
					fightInput.transform.FindChild("Placeholder").GetComponent<Text>().text = defaultFight;
				break;
		}
		yield break;
		
	}

	public override void BindModule (DataBind dataBind, Button button)
	{
		switch(dataBind.key)
		{
			case "btn_save":
				buttonSave = button;
				buttonSave.onClick.AddListener(() => {
					// If the text is not a valid int (for example empty, or too large), the value
					// comes from the default instead. With an empty level field and defaultLevel
					// "10", minLevel becomes 10.
					if(!int.TryParse(levelInput.text, out minLevel))
						int.TryParse(defaultLevel, out minLevel);
					if(!int.TryParse(fightInput.text, out minFight))
						int.TryParse(defaultFight, out minFight);
				});
				ZaldeVexTools.MakeButtonGrey(buttonSave);
				break;
		}
	}
	public override void StartEnd ()
	{
		// Both fields count as valid at first, but save starts grey. It is enabled only after an
		// end-edit with content or a press of ON or OFF.
		isLevelOK =true;
		isFightOK =true;
		ZaldeVexTools.MakeButtonGrey(buttonSave);
	}
	private void OnLevelInputEnd(string value){
		if(value == string.Empty){
			isLevelEmpty = true;
			// An emptied field is checked against its default. So with the level cleared and the
			// fight field holding "500", the level passes if defaultLevel is all digits.
			value = defaultLevel;
		}
		else{
			isLevelEmpty = false;
		}
		// When both fields are empty, save is greyed whatever the flags say.
		if(isLevelEmpty && isFightEmpty){
			ZaldeVexTools.MakeButtonGrey(buttonSave);
		}
		else{
			if(!ZaldeVexTools.IsOnlyMadeOfN (value)){
				isLevelOK = false;
				// A non-numeric entry is cleared and its flag stays false until a valid entry, so
				// save stays grey even if the other field is fine.
				levelInput.text = string.Empty;

				ZaldeVexTools.MakeButtonGrey(buttonSave);
			}else
				isLevelOK = true;
			if(isLevelOK&&isFightOK){
				ZaldeVexTools.MakeButtonNormal(buttonSave);
			}
		}
	}
	/// <summary>
	/// Mirrors OnLevelInputEnd for the fight field, falling back to defaultFight.
	/// </summary>
	private void OnFightInputEnd(string value){
		if(value == string.Empty){
			isFightEmpty = true;
			value = defaultFight;
		}
		else{
			isFightEmpty = false;
		}
		if(isLevelEmpty && isFightEmpty){
			ZaldeVexTools.MakeButtonGrey(buttonSave);
		}
		else{
			if(!ZaldeVexTools.IsOnlyMadeOfN (value)){
				isFightOK = false;
				fightInput.text = string.Empty;

				ZaldeVexTools.MakeButtonGrey(buttonSave);
			}else
				isFightOK = true;
			if(isLevelOK&&isFightOK){
				ZaldeVexTools.MakeButtonNormal(buttonSave);
			}
		}
	}

	public void OnClickButtonON()
	{
		// Shows the info panel named "offBtn_info", hides "onBtn_info", and enables save without
		// checking the input flags.
		ZaldeVexTools.FindDeepChild(transform,"offBtn_info").gameObject.SetActive(true);
		ZaldeVexTools.FindDeepChild(transform,"onBtn_info").gameObject.SetActive(false);
		isOpen = true;
		ZaldeVexTools.MakeButtonNormal(buttonSave);
	}
	public void OnClickButtonOFF()
	{
		ZaldeVexTools.FindDeepChild(transform,"onBtn_info").gameObject.SetActive(true);
		ZaldeVexTools.FindDeepChild(transform,"offBtn_info").gameObject.SetActive(false);
		isOpen = false;
		// Resets both flags, so the next end-edit is checked from a valid starting state.
		isLevelOK =true;isFightOK =true;
		ZaldeVexTools.MakeButtonNormal(buttonSave);
	}

	public void OnChangeRecruitSucceed(){
		AUIManager.SetDialogActive("SpinnerSun",false);
		// Hides the spinner, shows the success tip, and closes the "alliance_recruit" dialog from
		// the tip's callback.
		ACommonDialogUtils.Instance.ShowInternationalTip("union_recruit_change_succeed",(d)=>{
			AUIManager.CloseDialog ("alliance_recruit");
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
