/*
 * Runs the change-head dialog: it works out and publishes the price of a change, sends the chosen
 * head id and applies the server's answer. Bind for "prize_num" takes the cost from the user's
 * items or from the shop price and stores it in AUILogic.cost, and the change button's click sets
 * that value again. The reply is handled in two steps. The common handler reads the result into
 * the static ChangeResult and updates the user's icon, and the event handler reads that same field
 * to refresh open user views and close the dialog.
 */
#region

using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class ViewChangeHeadLogic : UIViewDataBind {
    public static ViewChangeHeadLogic instance;
    /// <summary>
    /// Written by the common reply handler and read by the event handler; 0 means the change
    /// succeeded.
    /// </summary>
    private static int ChangeResult;
    /// <summary>
    /// Starts at 100; the change button sets it to 1 when the user holds the modify_heroImage item.
    /// </summary>
    private int cost = 100;
    public override void BindModule(DataBind dataBind, Button button) {
        switch (dataBind.key) {
            case "btn_ChangingImage":
                button.onClick.AddListener(() => {
                    GameItem gameItem;
                    if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId("modify_heroImage",
                        out gameItem)) {
                        cost = 1;
                    }

                    AUILogic.cost=cost;
                });
                break;
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind) {
        switch (dataBind.key) {
            case "prize_num":
                // Runs only when CommonDev.gameSetting is true; otherwise the price text is left
                // as it is.
                if (CommonDev.gameSetting)
                {
                    GameItem gameItem;
                    if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId("modify_userImage",
                        out gameItem)) {
                        cost = 1;
                        GetDataBind("prize_icon_card").gameObject.SetActive(true);
                        GetDataBind("prize_icon_gold").gameObject.SetActive(false);
                    }
                    else {
                        // The Item's goldPrice is used as a Shop id, and that shop entry's
                        // normalPrice becomes the cost.
                        cost =
                            ADataAtlasManager
                                .GetDataWithTypeById<Shop>(
                                    ADataAtlasManager.GetDataWithTypeById<Item>(
                                        "modify_userImage").goldPrice).normalPrice;
                    }
                AUILogic.cost=cost;
                    var text = dataBind.GetComponent<Text> ();
                text.text = cost.ToString ();
                // With a cost of 100 and money of 50, the text is tinted (167, 67, 67) and its
                // Shadow component is destroyed.
                if (ANetModulesDataAtlas.userInfo.money < cost) {
                    text.color = new Color (167 / 255f, 67 / 255f, 67 / 255f);
                    Object.Destroy (text.GetComponent<Shadow> ());
                }
                }

                break;
        }

        yield break;
    }

    public override void StartBegin() {
        instance = this;
    }

    /// <summary>
    /// Sends the type value, then the selected head id as a decimal string.
    /// </summary>
    public static void SendChangeHeadMessage(int type = 0) {
        ANetManager.SocketGameSend(delegate(NetStream writer) {
            writer.WriteInt32((int) NetMessageGame.NET_IAMGE_CHANGE);
            writer.WriteInt32(type);
            writer.WriteString16(ViewChangeHeadListAdapter.selectIconId.ToString());
        }, () => { ADebug.Log("IconChange message has been send"); });
    }

    [NetAttribute((sbyte) NetNodeType.Game, (int) NetPeerGame.PEER_COMMON, (int) NetMessageGame.NET_IAMGE_CHANGE)]
    public static void RecieveChangeHeadMessage(NetStream reader) {
        ADebug.Log("[ChangeHead responsed]");
        // Only a result of 0 updates the stored head: iconType is reset to 0 and iconId takes the
        // adapter's current pick.
        ChangeResult = reader.ReadByte();
        if (ChangeResult == 0) {
            ANetModulesDataAtlas.userInfo.iconType = 0;
            ANetModulesDataAtlas.userInfo.iconId = ViewChangeHeadListAdapter.selectIconId;
        }
    }

    [NetAttribute((sbyte) NetNodeType.Game, (int) NetPeerGame.PEER_EVENT, (int) NetMessageGame.NET_IAMGE_CHANGE)]
    public static void RecieveChangeHeadEvent() {
        // Refreshes only the user views that are currently open, then closes the dialog.
        if (ChangeResult == 0) {
            if (ViewUserInfoLogic.instance != null) {
                ViewUserInfoLogic.instance.RefreshDataBind("heroPic");
            }

            if (ViewInvitationUserInfoLogic.Instance != null) {
                ViewInvitationUserInfoLogic.Instance.RefreshDataBind("heroHead");
            }

            AUIManager.CloseDialog("heroInfo_changeHeadView");
        }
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
