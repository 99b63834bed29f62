/*
 * Reads the push of the user's tiles into WorldTroop, but only while the world map logic exists;
 * otherwise the payload is left unread. The handler with role 1 for the same id then rebuilds the
 * HUD's outgoing troop list if it is shown.
 */
using Framework;

/// <summary>
/// 10250 跟我有关的地块（我的资源田、我的部队驻留的地块及其上的部队）：刷新我驻留在地块上的部队与HUD的外出部队列表
/// </summary>
class WorldTroopProto
{
    [Net(1, 0, 10250)]
    public static void ReceiveMyTiles(NetStream reader)
    {
        if (AWorldMapLogic.instance != null)
        {
            WorldTroop.ReadMyInfluencedTiles(reader);
        }
    }

    [Net(1, 1, 10250)]
    public static void ReceiveMyTiles_Event(NetStream reader)
    {
        // Runs even when the read was skipped, rebuilding the list from whatever WorldTroop holds.
        if (ViewHUDExpeditionTroopsAdapter.instance != null && ViewHUDExpeditionTroopsAdapter.instance.listview != null)
        {
            ViewHUDExpeditionTroopsAdapter.instance.Initialize();
            ViewHUDExpeditionTroopsAdapter.instance.listview.RefreshData(null);
        }
    }
}
