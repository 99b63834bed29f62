/*
 * Reads one member gift entry in fixed stream order: a ReadString16 ID, a state byte, then an
 * Int32 count followed by that many ReadString16 IDs.
 */
using Framework;
using System.Collections.Generic;

public class MemberGotGift
{
    #region instance property

    public string giftId;                      //礼物ID

    public byte giftState;                     //礼物状态

    public List<string> giftList = new List<string>();

    #endregion

    #region instance method

    public void ReadFromNet(NetStream reader)
    {
        this.giftId = reader.ReadString16();
        this.giftState = reader.ReadByte();

        // Cleared before refilling, so reading into the same object again replaces the list rather
        // than appending to it.
        this.giftList.Clear();

        int giftNum = reader.ReadInt32();

        for (int i = 0; i < giftNum; i++)
        {
            string giftId = reader.ReadString16();
            this.giftList.Add(giftId);
        }
    }

    #endregion
}
