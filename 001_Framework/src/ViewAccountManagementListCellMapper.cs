/*
 * Drives one row of the account list. Bind is keyed by each DataBind's key: it caches the row's
 * panels, texts and head image, and it wires the row's two buttons. FillData then uses those
 * cached references to show either a create-new-role row (for null info) or a role's name, server,
 * fight value and head icon. FillData stores the role in currentRole, which the role-switch button
 * reads when clicked. So Bind must run before FillData, and the button acts on the role most
 * recently filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewAccountManagementListCellMapper : ListViewCell
{
	public GameObject panelCreateNew;
	public GameObject panelRoleInfo;
	public MyImage playerIcon;
	public GameObject panelCurrent;
	public GameObject panelOther;
	public UnityEngine.UI.Text fightInfo;
	public UnityEngine.UI.Text serverInfo;
	public UnityEngine.UI.Text playerName;

	public AcconutInfo currentRole;
	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "btn_createNewRoles":
			{
				UnityEngine.UI.Button button = dataBind.gameObject.GetComponent<UnityEngine.UI.Button> ();
				// Listeners are removed before adding, so rebinding a reused cell does not stack
				// duplicate click handlers.
				button.onClick.RemoveAllListeners ();
				button.onClick.AddListener (() => {
					AUIManager.OpenDialog ("default/Game/Prefabs/UIView/accountManaSerListView", null);
				});
			}
			break;
		case "btn_toggle_roles":
			{
				UnityEngine.UI.Button button = dataBind.gameObject.GetComponent<UnityEngine.UI.Button> ();
				button.onClick.RemoveAllListeners ();
				button.onClick.AddListener (() => {
					// On confirm, a server-change request is queued for currentRole's shortID and
					// serverId. When it completes, the role's account and password are saved to
					// the login fields and PlayerPrefs if both are non-empty, and the game then
					// returns to login.
					ViewAccountTipstoggleRoleslogic.OpenDialog(()=>{
						//点击确定操作
						System.Action<WebHttp> onChangeComplete = (WebHttp param) => {
							if(currentRole.account != string.Empty && currentRole.password != string.Empty) {
								ViewLoginLogic.accountText = currentRole.account;
								ViewLoginLogic.passwordText = currentRole.password;
								PlayerPrefs.SetString("name", ViewLoginLogic.accountText);
								PlayerPrefs.SetString("password", ViewLoginLogic.passwordText);
							} 
							//现有的做法会导致productKey持久化过的对应的服务器是之前的数据,同步下数据之后,本地checkKey就会挂掉
							ViewSoldierProductItemsAdapter.ClearProductPlayerPrefs();
							Global.instance.GoBackLogin ();
						};
						WebHttp web = WebHttp.Create (ViewAccountManagementLogic.ChangeServerId(currentRole.shortID,currentRole.serverId)).SetCompleteCallback (onChangeComplete).SetUseAsync (true);
						WebHttpManager.Instance.AddRequest(web, WebHttpManager.QueryOrder.DONE);
					},()=>{
					},currentRole);
				});
			}
			break;
		case "info_fight_name":
			fightInfo = dataBind.GetComponent<Text> ();
			break;
		case "info_player_name":
			playerName = dataBind.GetComponent<Text> ();
			break;
		case "info_server_name":
			serverInfo = dataBind.GetComponent<Text> ();
			break;
		case "Panel_createNewRoles":
			panelCreateNew = dataBind.gameObject;
			break;
		case "Panel_current":
			panelCurrent = dataBind.gameObject;
			break;
		case "Panel_other":
			panelOther = dataBind.gameObject;
			break;
		case "Panel_roleinfo":
			panelRoleInfo = dataBind.gameObject;
			break;
		case "player_head":
			playerIcon = dataBind.GetComponent<MyImage>();
			break;
		default:
			break;
		}
		yield break;
	}

	public void FillData(AcconutInfo info)
	{
		currentRole = info;
		// Null marks the create-new slot that the adapter places at index 0.
		if (info == null) {
			//创建新角理
			panelCreateNew.SetActive(true);
			panelRoleInfo.SetActive(false);
		} else {
			panelCreateNew.SetActive(false);
			panelRoleInfo.SetActive(true);
			// A role whose uid equals the logged-in user's joyId gets the current-role panel; any
			// other role gets the other panel.
			if(info.uid == ANetModulesDataAtlas.userInfo.joyId){
				panelCurrent.SetActive(true);
				panelOther.SetActive(false);
			}else{
				panelCurrent.SetActive(false);
				panelOther.SetActive(true);
			}
			playerName.text = info.playerName;
			serverInfo.text = info.serverName.ToString();
			fightInfo.text = info.fightInfo.ToString();
			ZaldeVexTools.GetHeadIcon(playerIcon, info.icon, 0, "");
		}
	}
}
