/*
 * Handles reply 227 in two passes. The first pass stores the decoded TileDetailInfo, or null when
 * the leading error byte is nonzero. The second pass runs the world map's pending
 * OnGetTileDetailInfoDone only when a detail was stored.
 */
using Framework;

/// <summary>
/// 世界地图请求的回包：227 地块详情（请求见 AWorldMapLogic.GetTileDetailInfo），收到后执行请求时给的回调（如打开地块的操作界面）
/// </summary>
class TileDetailProto
{
    /// <summary>
    /// 227：错误码，TileDetailInfo
    /// </summary>
    [Net(0, 0, 227)]
    public static void ReceiveTileDetailInfo(NetStream reader)
    {
        if (reader.ReadByte() != 0)
        {
            ANetModulesDataAtlas.currentTileDetailInfo = null;
            return;
        }
        TileDetailInfo info = new TileDetailInfo();
        info.ReadFromNet(reader);
        ANetModulesDataAtlas.currentTileDetailInfo = info;
    }

    [Net(0, 1, 227)]
    public static void ReceiveTileDetailInfo_Event(NetStream reader)
    {
        AWorldMapLogic logic = AWorldMapLogic.instance;
        if (ANetModulesDataAtlas.currentTileDetailInfo == null || logic == null || logic.OnGetTileDetailInfoDone == null)
        {
            return;
        }
        // The callback is cleared before it runs, so it fires once and any new callback it sets is
        // kept.
        System.Action done = logic.OnGetTileDetailInfoDone;
        logic.OnGetTileDetailInfoDone = null;
        done();
    }
}
