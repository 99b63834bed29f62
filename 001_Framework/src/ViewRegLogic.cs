/*
 * Runs the registration form: Bind attaches a validator to each of the three input fields and
 * hides the three judge panels until something is typed. Each validator stores the text, sets its
 * ok flag, shows the right or wrong marker in its panel and then calls SetButton, which greys or
 * enables the confirm button from all three flags. StartEnd greys that button at the start.
 * EnsureReg re-checks the inputs, posts account and password to the user server, and on success
 * hands the returned credentials to the login view and starts the game.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ViewRegLogic : UIViewDataBind
{
	/// <summary>
	/// Raw texts of the three fields, overwritten on every keystroke by the matching handler;
	/// EnsureReg sends account and password.
	/// </summary>
	public string account = "";
	public string password = "";
	public string passwordAgain = "";

	/// <summary>
	/// Validation results; they start false, so the confirm button stays grey until the handlers
	/// set all three to true.
	/// </summary>
	bool isPasswordOk = false;
	bool isAccountOk = false;
	bool isPasswordAgainOk = false;

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		// Each key must equal the binding's key exactly; an unmatched key falls through and that
		// control gets no listener.
		switch (dataBind.key)
		{
			case "inout_passwrod":
				dataBind.GetComponent<InputField>().onValueChanged.AddListener(InputPassword);
				break;
			case "input_account":
				dataBind.GetComponent<InputField>().onValueChanged.AddListener(InputAccount);
				break;
			case "input_sure":
				dataBind.GetComponent<InputField>().onValueChanged.AddListener(InputPasswordAgain);
				break;
			// The judge panels start hidden and become visible on the first change to their field.
			case "panel_judge1":
				dataBind.gameObject.SetActive(false);
				break;
			case "panel_judge2":
				dataBind.gameObject.SetActive(false);
				break;
			case "panel_judge3":
				dataBind.gameObject.SetActive(false);
				break;
		}
		yield break;
	}

	public override void StartEnd()
	{
		// The button starts grey; only SetButton turns it back to normal.
		ZaldeVexTools.MakeButtonGrey(GetDataBind("Btn_sure").GetComponent<Button>());
	}

	public void SetButton()
	{
		if (isAccountOk && isPasswordOk && isPasswordAgainOk)
		{
			ZaldeVexTools.MakeButtonNormal(GetDataBind("Btn_sure").GetComponent<Button>());
		}
		else {
			ZaldeVexTools.MakeButtonGrey(GetDataBind("Btn_sure").GetComponent<Button>());
		}
	}

	void InputPassword(string str)
	{
		password = str;
		if (System.Text.RegularExpressions.Regex.IsMatch(password, @"^[0-9a-zA-Z`~!@#$%\^&*()_+-={}|\[\]:"";'<>?,.\u0600-\u06FF ]{6,16}$"))
		{
			isPasswordOk = true;
			GameObject go = GetDataBind("panel_judge2").gameObject;
			go.SetActive(true);
			go.transform.FindChild("wrong").gameObject.SetActive(false);
			go.transform.FindChild("right").gameObject.SetActive(true);
		}
		else
		{
			isPasswordOk = false;
			GameObject go = GetDataBind("panel_judge2").gameObject;
			go.SetActive(true);
			go.transform.FindChild("wrong").gameObject.SetActive(true);
			go.transform.FindChild("right").gameObject.SetActive(false);
		}

		//确认密码与新填写密码不同时,右侧框显示红色
		if (passwordAgain != password)
		{
			// A password change re-checks the confirmation as well: with both at "abc123", typing
			// "4" into the password makes them differ and marks the confirmation wrong.
			isPasswordAgainOk = false;
			GameObject go = GetDataBind("panel_judge3").gameObject;
			go.SetActive(true);
			go.transform.FindChild("wrong").gameObject.SetActive(true);
			go.transform.FindChild("right").gameObject.SetActive(false);
		}
		else
		{
			isPasswordAgainOk = true;
			GameObject go = GetDataBind("panel_judge3").gameObject;
			go.SetActive(true);
			go.transform.FindChild("wrong").gameObject.SetActive(false);
			go.transform.FindChild("right").gameObject.SetActive(true);
		}
		SetButton();
	}

	void InputAccount(string str)
	{
		account = str;
		if (System.Text.RegularExpressions.Regex.IsMatch(account, @"^[0-9a-zA-Z\u0600-\u06FF@ ]{6,16}$"))
		{

			isAccountOk = true;
			GameObject go = GetDataBind("panel_judge1").gameObject;
			go.SetActive(true);
			go.transform.FindChild("wrong").gameObject.SetActive(false);
			go.transform.FindChild("right").gameObject.SetActive(true);
		}
		else {
			isAccountOk = false;
			GameObject go = GetDataBind("panel_judge1").gameObject;
			go.SetActive(true);
			go.transform.FindChild("wrong").gameObject.SetActive(true);
			go.transform.FindChild("right").gameObject.SetActive(false);
		}
		SetButton();
	}

	void InputPasswordAgain(string str)
	{
		passwordAgain = str;
		// This is plain string equality with the current password, so an empty confirmation
		// matches only an empty password, which cannot pass the length check.
		if (passwordAgain != password)
		{
			isPasswordAgainOk = false;
			GameObject go = GetDataBind("panel_judge3").gameObject;
			go.SetActive(true);
			go.transform.FindChild("wrong").gameObject.SetActive(true);
			go.transform.FindChild("right").gameObject.SetActive(false);
		}
		else
		{
			isPasswordAgainOk = true;
			GameObject go = GetDataBind("panel_judge3").gameObject;
			go.SetActive(true);
			go.transform.FindChild("wrong").gameObject.SetActive(false);
			go.transform.FindChild("right").gameObject.SetActive(true);

		}
		SetButton();
	}

	//确认注册
	public void EnsureReg()
	{
		// The conditions are checked again here instead of trusting the button state, so a call
		// with invalid input returns without sending.
		if(passwordAgain != password || !isPasswordOk || !isAccountOk) return;
		// Posts uname and password to the URL configured under userServerLogin; the delegate runs
		// when the response arrives.
		LTHttp.SendPostRequest(ANetConfig.GetStrValue("userServerLogin",""),
		                      delegate (WWW www) {
			SimpleMyJson.JsonNodeObject root = SimpleMyJson.Parse(www.text) as SimpleMyJson.JsonNodeObject;
									     	if (www.error == null) {
									     		string status = root["status"].AsString();
									     		// Any status other than "1" is a failure; while the
									     		// general tips dialog is still open, a further
									     		// failure shows nothing new.
									     		if (status != "1") {
									     			if (!AUIManager.openedDialogs.ContainsKey("default/Game/Prefabs/UIView/generalTips")) {
									     				switch (status) {
									     					// Status -3 gets the localised account-exists text;
									     					// any other failing status shows the server's msg
									     					// field unchanged.
									     					case "-3"://-3    账户已经存在
									     						AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
									     						ViewGeneralTipsLogic.Instance.textContent.text = ZaldeVexTools.GetStringContentFormat("Account_already_exist");
									     						break;
									     					default:
									     						AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
									     						ViewGeneralTipsLogic.Instance.textContent.text = root["msg"].AsString();
									     						break;
									     				}
									     			}
									     		}
									     		else {
									     			// On success the register dialog closes, the
									     			// returned uname and password go into
									     			// ViewLoginLogic's static fields and, if a login
									     			// view exists, into its inputs; then the game starts
									     			// and the spinner is hidden.
									     			AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
									     			ViewGeneralTipsLogic.Instance.textContent.text = ZaldeVexTools.GetStringContentFormat("regist") + ZaldeVexTools.GetStringContentFormat("success");
									     			AUIManager.CloseDialog("registered_view");
									     			ViewLoginLogic.accountText = root["content"].asDict()["uname"].AsString();	
									     			ViewLoginLogic.passwordText = root["content"].asDict()["password"].AsString();
									     			if (ViewLoginLogic.instance != null) {
									     				ViewLoginLogic.instance.account.text = ViewLoginLogic.accountText;
									     				ViewLoginLogic.instance.password.text = ViewLoginLogic.passwordText;
									     			}
									     			LoginManager.StartGame();
									     			FacebookHelper.Instance.LogAppEvent("fb_mobile_complete_registration");
									     			AUIManager.SetDialogActive("SpinnerSun",false);
									     		}

									     	}
									     	else {
									     		// A transport error is only logged, and the user
									     		// sees no tip.
									     		ADebug.Log("request accounts.example failed");
									     	}
									     },
		                         new Dictionary<string, object> { { "uname", account }, { "password", password } });//2015/10/27 接口修改，添加password参数
	}

}
