/*
 * Reads a charge target and count as strings, then an Int32 length followed by that many
 * ShopExtraInnerInfo entries, each read from the same stream.
 */
using Framework;
using System.Collections.Generic;

public class ShopExtraInfo
{
    public string chargeTarget;
    public string chargeCount;

    public List<ShopExtraInnerInfo> shopExtraInnerInfos = new List<ShopExtraInnerInfo>();

    public  virtual void ReadFromNet(NetStream reader)
    {
        chargeTarget = ((HighPerformanceNetStream)reader).ReadString16();
        chargeCount = ((HighPerformanceNetStream)reader).ReadString16();

        int shopLen = ((HighPerformanceNetStream)reader).ReadInt32();
        // Because the list is cleared first, a repeated call replaces the entries instead of
        // appending to them.
        shopExtraInnerInfos.Clear();
        for (int i = 0; i < shopLen; i++)
        {
            ShopExtraInnerInfo info = new ShopExtraInnerInfo();
            info.ReadFromNet(reader);
            shopExtraInnerInfos.Add(info);
        }
    }
}


public class ShopExtraInnerInfo
{
    public string target;
    public string reward;
    public int state;

    public virtual void ReadFromNet(NetStream reader)
    {
        // The reward is read before the target, the reverse of the field order, so this sequence
        // must match the stream layout.
        reward = ((HighPerformanceNetStream)reader).ReadString16();
        target = ((HighPerformanceNetStream)reader).ReadString16();
        state = ((HighPerformanceNetStream)reader).ReadInt32();
    }


}
