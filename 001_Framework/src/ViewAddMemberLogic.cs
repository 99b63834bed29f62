/*
 * Drives the dialog for adding players to a chat group. Init resets the two static id lists, seeds
 * tempGroupMembersId with the current group's member ids or, outside a group, with the player's
 * own id, and refreshes the confirm button. StartEnd picks the first tab from whether the player
 * is in an alliance, and SendSearchMessage sends the typed search text to the server. Init and
 * SendSearchMessage go through the static instance, so StartBegin or OnSpawn must have run and
 * OnDeSpawn must not have followed.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine.UI;

public class ViewAddMemberLogic : UIViewDataBind
{
    public static ViewAddMemberLogic instance;
    //放置或从另外GroupMembersId添加的联盟成员
    public static List<long> tempGroupMembersId = new List<long>();
    //新选中且不在GroupMembersId的成员
    public static List<long> NewGroupMembersId = new List<long>();

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        yield break;
    }

    public override void StartBegin()
    {
        instance = this;
    }

    public void refreshTitle()
    {
    }

    /// <summary>
    /// Reads NewGroupMembersId at call time; the confirm button stays grey and disabled while that
    /// list is empty.
    /// </summary>
    public void SetAddButton()
    {
        DataBind btn_ok = GetDataBind("btn_ok");
        if (NewGroupMembersId.Count > 0)
        {
            btn_ok.MyImage.SetGray(false);
            btn_ok.GetComponent<Button>().enabled = true;
        }
        else
        {
            btn_ok.MyImage.SetGray(true);
            btn_ok.GetComponent<Button>().enabled = false;
        }
    }


    public override void StartEnd()
    {
        Framework.Dialog dialog = this.gameObject.GetComponent<Dialog>();

        // Players in an alliance start on the alliance tab, others on the search tab; the toggles
        // are set once the dialog has opened.
        if (ANetModulesDataAtlas.userInfo.unionId != 0)
        {
            dialog.AddOpened(delegate (Framework.Dialog d)
            {
                GetDataBind("toggle_search").GetComponent<Toggle>().isOn = false;
                GetDataBind("toggle_alliance").GetComponent<Toggle>().isOn = true;
            });
        }
        else
        {
            dialog.AddOpened(delegate (Framework.Dialog d)
            {
                GetDataBind("toggle_alliance").GetComponent<Toggle>().isOn = false;
                GetDataBind("toggle_search").GetComponent<Toggle>().isOn = true;
            });
        }
        refreshTitle();
        Init();
    }

    public void Start()
    {
        // Hides rename for groups of two members or fewer; the check is skipped outside a group,
        // when currentGroupId is 0.
        if (AChatManager.currentGroupId != 0 && AChatManager.chatGroup.groupsInfo[AChatManager.currentGroupId].groupMembers.Count <= 2)
        {
            GetDataBind("btn_rename").gameObject.SetActive(false);
        }
    }

    public static void Init()
    {
        // Both lists are static, so clearing them here drops picks from an earlier opening.
        tempGroupMembersId.Clear();
        NewGroupMembersId.Clear();
        if (AChatManager.currentGroupId != 0)
        {
            // Member ids are the keys of the group's member dictionary.
            foreach (var item in AChatManager.chatGroup.groupsInfo[AChatManager.currentGroupId].groupMembers)
            {
                tempGroupMembersId.Add(item.Key);
            }
        }
        else//联盟聊天中无tempGroupMembersId 手动更改
        {
            tempGroupMembersId.Add(ANetModulesDataAtlas.userInfo.joyId);
        }
        instance.SetAddButton();
    }

    public static void SendSearchMessage()
    {
        // 发送协议请求
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            // Writes the integer 54 followed by the search field's text; the second callback only
            // logs.
            writer.WriteInt32(54);
            writer.WriteString16(instance.GetDataBind("search_input").GetComponent<InputField>().text);
        }, () =>
        {
            ADebug.Log("SendSearchMessage has been send");
        });
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Init and SendSearchMessage need instance set again by StartBegin or OnSpawn before they
        // can run.
        instance = null;
    }
}
