/*
 * Reads soldier skill tree unlock data, stored in ANetModulesDataAtlas.soldierUnlockInfoMapper by
 * tree id.
 */
using Framework;

/// <summary>
/// 士兵技能树的解锁数据（推送 10225：登录时，以及解锁 0x54、重置 0x55 回复之前）：Int32 数量，各树同 SoldierUnlockInfo.ReadFromNet
/// </summary>
public static class SoldierUnlockNet
{
    public const int SC_SOLDIER_UNLOCK = 10225;

    [Net(1, 0, SC_SOLDIER_UNLOCK)]
    public static void ReadSoldierUnlock(NetStream reader)
    {
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            SoldierUnlockInfo info = new SoldierUnlockInfo();
            info.ReadFromNet(reader);
            // Each tree replaces the entry with its treeID. Trees absent from the push keep their
            // earlier entries, because the map is not cleared.
            ANetModulesDataAtlas.soldierUnlockInfoMapper[info.treeID] = info;
        }
    }
}
