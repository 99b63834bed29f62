/*
 * Holds the user union's gift set and refreshes it from message 10076 in stream order: level, exp,
 * a count-prefixed list of Int64 role IDs, then a count-prefixed gift list. The handler that takes
 * a NetStream parses into UnionInfo.UserUnion.unionGiftSet, stores the returned flag in
 * UnionParams and registers each gift's timer with GameTimerManager. The parameterless handler
 * with the same message number then passes that stored flag to OnUnionGiftDataUpdate.
 */
using Framework;
using System.Collections.Generic;

public class UnionGiftSet
{
    #region instance property

    public List<UnionGift> gifts = new List<UnionGift>();
    
    public int level = 0; //联盟礼物集当前等级

    public int exp = 0;   //当前经验值

    public List<long> upgradeRewardRoles = new List<long>();

    #endregion

    #region instance method

    public int ReadFromNet(NetStream reader)
    {
        this.level = reader.ReadInt32();
        this.exp = reader.ReadInt32();

        this.upgradeRewardRoles.Clear();
        int roleCount = reader.ReadInt32();
        for (int i = 0; i < roleCount; i++)
        {
            this.upgradeRewardRoles.Add(reader.ReadInt64());
        }

        // flag is set to 1 here, so the gift list is read and 1 is returned to the caller.
        int flag = 1;

        if (flag == 1)
        {
            this.gifts.Clear();
            int giftCount = reader.ReadInt32();
            for (int i = 0; i < giftCount; i++)
            {
                UnionGift gift = new UnionGift();
                gift.ReadFromNet(reader);
                this.gifts.Add(gift);
            }
        }

        return flag;
    }

    #endregion

    #region net callback

    [Net(1, 0, 10076)]
    public static void UnionGiftUpdate(NetStream reader)
    {
        // The flag goes through a static field because the paired parameterless handler has no
        // reader and must read it from there.
        UnionParams.unionGiftUpdateFlag = UnionInfo.UserUnion.unionGiftSet.ReadFromNet(reader);

        if (UnionParams.unionGiftUpdateFlag == 1)
        {
            for (int i = 0; i < UnionInfo.UserUnion.unionGiftSet.gifts.Count; i++)
            {
                // Each timer is registered under its gift ID, so every gift in the newly read list
                // gets its own entry.
                GameTimerManager.Add(UnionInfo.UserUnion.unionGiftSet.gifts[i].id,
                    UnionInfo.UserUnion.unionGiftSet.gifts[i].timer, GameTimerType.UnionGiftTimer, null);
            }
        }
    }

    [Net(1, 1, 10076)]
    public static void UnionGiftUpdate()
    {
        if (UnionInfo.OnUnionGiftDataUpdate != null)
        {
            UnionInfo.OnUnionGiftDataUpdate(UnionParams.unionGiftUpdateFlag);
        }
    }

    #endregion
}
