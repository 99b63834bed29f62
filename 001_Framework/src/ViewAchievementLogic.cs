/*
 * Drives the achievement dialog and its exchanges with the game server. ViewAchievementCellMapper
 * binds the widgets of one achievement row, and ViewAchievementLogic fills the achievement and
 * badge lists. Both server exchanges run in the same order: a Send method writes the message id
 * and its arguments, a CODE handler stores the one-byte result in a static field, and a DOEVENT
 * handler acts on that stored byte only when it is 0. The static instance lets those static
 * handlers reach the open view. achievementPrePositionY carries the list's scroll offset across a
 * refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework;

/// <summary>
/// One row of the achievement list. Fields marked UIBind are bound by name, while the five star
/// toggles have no attribute and are placed by key in BindOnAwake.
/// </summary>
public class ViewAchievementCellMapper : ListViewCell
{
    override protected bool IsBindOnAwake { get { return true; } }
    override protected bool IsBindOverrited { get { return false; } }
    [UIBind("achievementIcon")]
    public MyImage icon;
    [UIBind("btn_receive")]
    public UnityEngine.UI.Button receiveBtn;
    public UnityEngine.UI.Toggle[] starArray;
    [UIBind("achieve_name")]
    public UnityEngine.UI.Text achieve_name;
    [UIBind("progressBar_achieve")]
    public UnityEngine.UI.Slider progressBar;
    [UIBind("num_progressBar_achieve")]
    public UnityEngine.UI.Text progressNum;
    [UIBind("num_reward")]
    public UnityEngine.UI.Text reward;
    [UIBind("text_achieve_info")]
    public UnityEngine.UI.Text info;
    [UIBind("panel_button")]
    public GameObject panelBtn;
    [UIBind("panel_text")]
    public GameObject panelText;
    [UIBind("panel_slider")]
    public GameObject panelSlider;
    [UIBind("panel_prize")]
    public GameObject panelPrize;

    public System.Action clickCell;



    public override void Awake()
    {
        // Created before base.Awake so the five slots exist when binding fills them; a slot stays
        // null if its image_starN key never arrives.
        starArray = new UnityEngine.UI.Toggle[5];

        base.Awake();
    }

    public override void BindOnAwake(DataBind dataBind)
    {
        // Maps image_star1 through image_star5 onto indices 0 through 4 in order; any other key is
        // ignored here.
        switch (dataBind.key)
        {
            case "image_star1":
                starArray[0] = dataBind.GetComponent<UnityEngine.UI.Toggle>();
                break;
            case "image_star2":
                starArray[1] = dataBind.GetComponent<UnityEngine.UI.Toggle>();
                break;
            case "image_star3":
                starArray[2] = dataBind.GetComponent<UnityEngine.UI.Toggle>();
                break;
            case "image_star4":
                starArray[3] = dataBind.GetComponent<UnityEngine.UI.Toggle>();
                break;
            case "image_star5":
                starArray[4] = dataBind.GetComponent<UnityEngine.UI.Toggle>();
                break;
            default:
                break;
        }
    }
}


public class ViewAchievementLogic : UIViewDataBind
{
    /// <summary>
    /// Set on start and spawn, and cleared on despawn; the static handlers and the badge coroutine
    /// read it to reach the open view.
    /// </summary>
    public static ViewAchievementLogic instance;
    /// <summary>
    /// Saved vertical offset of the achievement list; 100000f means no offset is saved, and
    /// StartBegin resets it to that value.
    /// </summary>
    public static float achievementPrePositionY;

    // honorWallInfo
    private static byte honorWallInfoResult = 0;

    //[honor]
    private static string honorID;
    /// <summary>
    /// honorID and honorIndex are stored when the reward request is sent, so the reward response
    /// can tell which reward was claimed.
    /// </summary>
    private static int honorIndex;
    private static byte getHonorRewardResult = 0;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "achieve_list":
                {
                    ListView achieve_list = dataBind.GetComponentInChildren<ListView>();

                    // Any existing adapter is destroyed and a fresh one attached, so each bind
                    // builds the list from a new adapter.
                    ViewAchievementCellAdapter adp = achieve_list.gameObject.GetComponent<ViewAchievementCellAdapter>();
                    if (adp != null)
                    {
                        Destroy(adp);
                    }
                    achieve_list.Adapter = achieve_list.gameObject.AddComponent<ViewAchievementCellAdapter>();

                    // Restores an offset saved before a refresh; on a fresh open the sentinel is
                    // set, so the list keeps its default position.
                    if (ViewAchievementLogic.achievementPrePositionY != 100000f)
                    {
                        Vector3 temp = achieve_list.Adapter.transform.localPosition;
                        achieve_list.Adapter.transform.localPosition = new Vector3(temp.x, ViewAchievementLogic.achievementPrePositionY, temp.z);
                    }

                }
                break;

            case "badge_list":
                {
                    // Checks once per frame until the shop toggle is on, so the badge list is only
                    // built once that tab is shown; the loop also ends if instance has been
                    // cleared.
                    while (ViewAchievementLogic.instance != null
                        && !
                        (this.GetDataBind("btn_shop").GetComponent<UnityEngine.UI.Toggle>().isOn))
                    {
                        yield return 0f;
                    }

                    // may be achievement dialog is closed 
                    if (! (AUIManager.IsDialogOpen("achievement_view")))
                    {
                        yield break;
                    }

                    ListView badge_list = dataBind.GetComponentInChildren<ListView>();

                    ViewAchievementBadgeCellAdapter adp = badge_list.gameObject.GetComponent<ViewAchievementBadgeCellAdapter>();
                    if (adp != null)
                    {
                        Destroy(adp);
                    }
                    badge_list.Adapter = badge_list.gameObject.AddComponent<ViewAchievementBadgeCellAdapter>();

                }
                break;

            default:
                break;
        }
    }

    public override void StartBegin()
    {
        instance = this;
        achievementPrePositionY = 100000f;
    }


    //honorWallInfo

    public static void SendHonorWallMessage()
    {
        // Sends only the message id; the second callback just logs after the send.
        Framework.ANetManager.SocketGameSend(
        (writer) =>
        {
            (writer as Framework.HighPerformanceNetStream).WriteInt32((int)MsgType.REQ_WORLDMSG_HONORWALLINFO);
        }
        ,
        () => {
            Framework.ADebug.Log("Honor Wall Message has been send");
        });
    }

    [Framework.Net((int)ProtocolType.WORLD, ProtocolType.CODE, (int)MsgType.REQ_WORLDMSG_HONORWALLINFO)]
    public static void HonorWallInfoHandler(Framework.NetStream reader)
    {
        Framework.ADebug.Log("[HonorWall Info responsed]");
        honorWallInfoResult = (reader as Framework.HighPerformanceNetStream).ReadByte();
    }

    [Framework.Net((int)ProtocolType.WORLD, ProtocolType.DOEVENT, (int)MsgType.REQ_WORLDMSG_HONORWALLINFO)]
    public static void HonorWallInfoHandlerDoEvent()
    {
        // Only result 0 opens the dialog; any other value does nothing.
        switch (honorWallInfoResult)
        {
            case 0:
                {
                    int focusIndex = 0;
                    List<HonorInnerInfo> innerHonorProcessList = new List<HonorInnerInfo>();

                    // Pairs each progress entry in the user data with its Honorwall record by key,
                    // then orders the pairs by rank, lowest first.
                    foreach (var pair in ANetModulesDataAtlas.userInfo.honorProcessDic)
                    {
                        Honorwall honorInfo = ADataAtlasManager.GetDataWithTypeById<Honorwall>(pair.Key);
                        innerHonorProcessList.Add(new HonorInnerInfo(pair.Value, honorInfo));
                    }

                    innerHonorProcessList.Sort((a, b) =>
                    {
                        return a.fixedInfo.rank - b.fixedInfo.rank;
                    });

                    // Finds the first row with completed but unclaimed steps. For example, if rows
                    // 0 and 1 are fully claimed and row 2 has completeIndex 3 and receivedIndex 1,
                    // focusIndex becomes 2; if no row qualifies, it stays 0.
                    for (int i = 0; i < innerHonorProcessList.Count; i++)
                    {
                        if (innerHonorProcessList[i].netInfo.receivedIndex < innerHonorProcessList[i].netInfo.completeIndex)
                        {
                            focusIndex = i;
                            break;
                        }
                    }

                    View achievementView = ADataAtlasManager.GetDataWithTypeById<View>("achievement_view");
                    Dialog achievementDialog = (Dialog)AUIManager.OpenDialog(achievementView.path + achievementView.uID);
                    achievementDialog.SetDialogState("default");

                    ListView achieve_list = achievementDialog.GetComponentInChildren<ListView>();

                    // The list is scrolled only for a positive index, so a first-row or no-match
                    // result leaves it where it opens.
                    if (focusIndex < ANetModulesDataAtlas.userInfo.honorProcessDic.Count && focusIndex > 0)
                        achieve_list.GotoIndex(focusIndex);
                }
                break;
        }
    }

    //[honor]

    public static void SendGetHonorRewardMessage(string honorID, int honorIndex)
    {
        // Writes the message id, the honor id and the index; the completion callback then keeps
        // honorID and honorIndex for the reward response.
        Framework.ANetManager.SocketGameSend((writer) =>
        {
            (writer as Framework.HighPerformanceNetStream).WriteInt32((int)MsgType.REQ_WORLDMSG_GETHONORREWARD);
            (writer as Framework.HighPerformanceNetStream).WriteString16(honorID);
            (writer as Framework.HighPerformanceNetStream).WriteInt32(honorIndex);

        },
        () =>
        {
            ViewAchievementLogic.honorID = honorID;
            ViewAchievementLogic.honorIndex = honorIndex;

            Framework.ADebug.Log("Get Honor Reward Message has been send");
        });
    }

    //[honor]
    [Framework.Net((int)ProtocolType.WORLD, ProtocolType.CODE, (int)MsgType.REQ_WORLDMSG_GETHONORREWARD)]
    public static void GetHonorRewardHandler(Framework.NetStream reader)
    {
        Framework.ADebug.Log("[Get Honor Reward responsed]");
        getHonorRewardResult = (reader as Framework.HighPerformanceNetStream).ReadByte();
    }

    [Framework.Net((int)ProtocolType.WORLD, ProtocolType.DOEVENT, (int)MsgType.REQ_WORLDMSG_GETHONORREWARD)]
    public static void GetHonorRewardHandlerDoEvent()
    {
        switch (getHonorRewardResult)
        {
            case 0:
                {
                    // Saves the list's current vertical offset before RefreshDataBind rebuilds the
                    // adapter, so the achieve_list bind puts the list back where the player was.
                    ViewAchievementCellAdapter adp = ViewAchievementLogic.instance.GetDataBind("achieve_list").GetComponentInChildren<ViewAchievementCellAdapter>();
                    achievementPrePositionY = adp.transform.localPosition.y;

                    ViewAchievementLogic.instance.RefreshDataBind();

                    List<Iconlist> iconList = new List<Iconlist>();
                    List<int> numList = new List<int>();

                    Honorwall honorInfo = ADataAtlasManager.GetDataWithTypeById<Honorwall>(honorID);
                    // honorIndex is one-based, so index 1 reads rewardNum[0]. Splitting star_1:10
                    // on the colon gives resource key star_1 and amount 10.
                    string rewardString = honorInfo.rewardNum[honorIndex - 1];        //    star_1:10
                    string[] tempStr = rewardString.Split(':');
                    string reward_resKey = tempStr[0];
                    string reward_value = tempStr[1];

                    // A zero amount adds nothing, and ShowRewardList still runs with empty lists.
                    // Otherwise the resource key leads to its Resourcestype record, whose iconId
                    // picks the icon shown.
                    if (reward_value != "0")
                    {
                        iconList.Add(ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Resourcestype>(reward_resKey).iconId));
                        numList.Add(int.Parse(reward_value));
                    }

                    AUIManager.ShowRewardList(iconList, numList);

                    // success
                }
                break;
        }
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }


    public override void OnDeSpawn()
    {

        base.OnDeSpawn();

        // Cleared after base.OnDeSpawn; OnSpawn sets it again when the view is reused.
        instance = null;
    }

}
