/*
 * Requests a leaderboard from the server and opens the ranking view once it arrives.
 * SendRankGetMessage sends message 59 with the rank id and an entry count, 100 by default. The
 * first handler stores the result byte. On success it parses the body into rankInfo when
 * currentRank has type 1, or into unionRankInfo when it has type 2. The second handler then opens
 * the rankList dialog, closing it first if it is already open.
 */
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using DG.Tweening;

public class ViewHeroInfoRanwLogic : UIViewDataBind
{
    public static Rankinglist currentRank;
    public static Rank rankInfo = new Rank();
    public static UnionRank unionRankInfo = new UnionRank();
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "alliance_list":
            case "hero_list":
            case "gold_num":
                break;
        }
        yield break;
    }

    public override void StartBegin()
    {
        base.StartBegin();
    }
    #region net
    public static void SendRankGetMessage(int rankId, int num = 100)
    {
        ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(59);
            writer.WriteInt32(rankId);
            writer.WriteInt32(num);
        },
        () =>
        {
            ADebug.Log("RankGet message has been send");
        });
    }
    static int rankGetResult;

    /// <summary>
    /// 排行榜的回复：Byte 结果（0 成功），成功时为当前排行榜（currentRank）的内容：个人榜 Rank，联盟榜 UnionRank
    /// </summary>
    [Net(0, 0, 59)]
    public static void RankGetMessageHandler(NetStream reader)
    {
        int result = reader.ReadByte();
        rankGetResult = result;
        // With currentRank null or of another type, the body is left unread and the previous data
        // stays in place.
        if (result == 0 && currentRank != null)
        {
            if (currentRank.type == 1)
            {
                rankInfo = new Rank();
                rankInfo.ReadFromNet(reader);
            }
            else if (currentRank.type == 2)
            {
                unionRankInfo = new UnionRank();
                unionRankInfo.ReadFromNet(reader);
            }
        }
    }

    /// <summary>
    /// 排行榜到达：打开排行榜界面（View 行 rankList）
    /// </summary>
    [Net(0, 1, 59)]
    public static void RankGetMessageDoEvent(NetStream reader)
    {
        if (rankGetResult != 0)
        {
            return;
        }
        // Closing an open instance first means the dialog is opened afresh rather than left as it
        // was.
        View view = ADataAtlasManager.GetDataWithTypeById<View>("rankList");
        if (AUIManager.IsDialogOpen(view.viewName))
        {
            AUIManager.CloseDialog(view.viewName);
        }
        AUIManager.OpenDialog(view.path + view.uID);
    }
    #endregion
    public override void StartEnd()
    {
        base.StartEnd();
    }
}
