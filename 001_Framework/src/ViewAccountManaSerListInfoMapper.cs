/*
 * A cell in the server list that keeps its widgets and wires an "add" button. Bind runs once for
 * each tagged child and stores the matching component in a public field, so other code can fill
 * the cell. The btn_add button opens a confirmation dialog. On confirm it queues an asynchronous
 * change-server request built from the player's short ID and serverInstanceId, clears the product
 * prefs and returns to login. serverInfo and serverInstanceId are read when the button is clicked,
 * so they can be assigned after Bind.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Framework;
using LitJson;
using UnityEngine.UI;

public class ViewAccountManaSerListInfoMapper : ListViewCell
{
    public GameObject panelHave, panelAdd;
    public MyImage icon;
    public Text playername, serverName, serverName2, serverNum, serverNum2;
    public ServerListInfo serverInfo;
    public int serverInstanceId;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "btn_add":
                {
                    // The listener is a closure over this cell, so it uses whatever serverInfo and
                    // serverInstanceId hold at click time, not at bind time.
                    dataBind.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        ViewAccountTipsCNRolesLogic.OpenDialog(() =>
                        {
                            // The request is queued asynchronously and nothing waits for its
                            // reply, so the return to login below starts straight away.
                            Singleton<WebHttpManager>.Instance.AddRequest(WebHttp.Create(
                                ViewAccountManagementLogic.ChangeServerId(ANetModulesDataAtlas.userInfo.shortID, serverInstanceId)
                                ).SetUseAsync(true));
                            ViewSoldierProductItemsAdapter.ClearProductPlayerPrefs();
                            Global.instance.GoBackLogin();
                        }, () => { }, serverInfo);
                    });
                }
                break;
            case "Panel_add":
                panelAdd = dataBind.gameObject;
                break;
            case "Panel_have":
                panelHave = dataBind.gameObject;
                break;
            case "player_head":
                icon = dataBind.GetComponent<MyImage>();
                break;
            case "player_head2":
                break;
            case "player_name":
                playername = dataBind.GetComponent<Text>();
                break;
            case "server_number":
                serverNum = dataBind.GetComponent<Text>();
                break;
            case "server_number2":
                serverNum2 = dataBind.GetComponent<Text>();
                break;
            case "servername":
                serverName = dataBind.GetComponent<Text>();
                break;
            case "servername2":
                serverName2 = dataBind.GetComponent<Text>();
                break;
            default:
                break;
        }

        // Bind does nothing asynchronous and ends after its first step.
        yield break;
    }
}
