/*
 * Deserializes a member's gift record: an Int32 stored in gotNum, then an Int32 count followed by
 * that many MemberGotGift entries, each parsing itself from the same reader.
 */
using Framework;
using System.Collections.Generic;

public class MemberGift
{
    #region instance property

    public List<MemberGotGift> gotGifts = new List<MemberGotGift>();

    public int gotNum;                                //获得数量，此数量和允许领取的礼物数量信息无关

    #endregion

    #region instance method

    public void ReadFromNet(NetStream reader)
    {
        this.gotNum = reader.ReadInt32();

        this.gotGifts.Clear();
        // Local count of entries to read; it shadows the gotNum field and is not stored.
        int gotNum = reader.ReadInt32();

        for (int i = 0; i < gotNum; i++)
        {
            MemberGotGift gotGift = new MemberGotGift();
            gotGift.ReadFromNet(reader);
            this.gotGifts.Add(gotGift);
        }
    }
    #endregion
}
