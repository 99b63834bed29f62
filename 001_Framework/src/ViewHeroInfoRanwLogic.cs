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
    [Net(0, 0, 59)]
    public static void RankGetMessageHandler(NetStream reader)
    {
        int result = reader.ReadByte();
    }
    #endregion
    public override void StartEnd()
    {
        base.StartEnd();
    }
}
