/*
 * Validates a proposed chat group name and shows the server's verdict on the rename panel. Text
 * that passes the local check (IsOnlyMadeOfNEA, length 4 to 12) is handed to
 * AChatManager.TestChatGroupChangeName. Anything else at once shows the wrong mark, red info text
 * and a grey rename button. Reply 56 is read by GroupRenameHandler into the static renameResult
 * and type. GroupRenameHandlerEvent then updates the panel through the static instance, which
 * OnSpawn and StartBegin set and OnDeSpawn clears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewGroupRenameLogic : UIViewDataBind
{
    public static ViewGroupRenameLogic instance;
    GameObject ok, wrong;
    public static string rename = "";
    public static bool isOk = false;
    static int renameResult;
    static int type; //0:的修改联盟名，1代表消耗修改道具修改联盟名
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "name_input":
                InputField nameInput = dataBind.GetComponent<InputField>();
                nameInput.onEndEdit.AddListener(delegate (string str)
                {
                    rename = str;
                    if (str.IsOnlyMadeOfNEA() && str.GetStringLength() >= 4 && str.GetStringLength() <= 12)
                    {
                        AChatManager.TestChatGroupChangeName(AChatManager.currentGroupId);
                    }
                    else
                    {
                        isOk = false;
                        ok.SetActive(false);
                        GetDataBind("rename_info").GetComponent<Text>().color = Color.red;
                        wrong.SetActive(true);
                        GetDataBind("btn_rename").GetComponent<Button>().MakeButtonGrey();
                    }
                });
                break;
            default:
                break;
        }
        yield break;
    }

    public override void StartBegin()
    {
        instance = this;
        // The ok and wrong marks are cached from the right and wrong children of panel_judge; both
        // start hidden, and the button stays grey until a name is accepted.
        Transform transform = GetDataBind("panel_judge").transform;
        ok = transform.Find("right").gameObject;
        wrong = transform.Find("wrong").gameObject;
        GetDataBind("btn_rename").GetComponent<Button>().MakeButtonGrey();
        ok.SetActive(false);
        wrong.SetActive(false);
    }

    #region net
    [Net(0, 0, 56)]
    public static void GroupRenameHandler(NetStream reader)
    {
        // On success the reply carries a 32-bit type, on failure only a byte, so the read width
        // depends on the result.
        renameResult = reader.ReadByte();
        if (renameResult == 0)
        {
            type = reader.ReadInt32();
        }
        else
        {
            type = reader.ReadByte();
        }
    }
    [Net(0, 1, 56)]
    public static void GroupRenameHandlerEvent()
    {
        if (renameResult == 0)
        {
            // Success with type 1 closes the rename and add-member dialogs and refreshes the chat
            // title; any other success type only marks the name valid and enables the button.
            if (type == 1)
            {
                AUIManager.CloseDialog("chat_groupRenameView");
                AUIManager.CloseDialog("chat_AddMemberView");
                ViewChatLogic.instance.RefreshTitle();
            }
            else
            {
                isOk = true;
                instance.ok.SetActive(true);
                instance.wrong.SetActive(false);
                instance.GetDataBind("rename_info").GetComponent<Text>().color = Color.green;
                instance.GetDataBind("btn_rename").GetComponent<Button>().MakeButtonNormal();
            }
        }
        else
        {
            // Failures are shown only for type 0; a failure with any other type leaves the panel
            // untouched.
            if (type == 0)
            {
                isOk = false;
                instance.ok.SetActive(false);
                instance.wrong.SetActive(true);
                instance.GetDataBind("rename_info").GetComponent<Text>().color = Color.red;
                instance.GetDataBind("btn_rename").GetComponent<Button>().MakeButtonGrey();
            }
        }
    }
    #endregion
    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
