/*
 * Holds one purifier's state as read from the network. ReadFromNet refills the two string lists in
 * place, so references to them stay valid across updates. Fields are read in a fixed order (state
 * byte, gemID, maxcount, the two count-prefixed lists, then accCost), and that order must match
 * the server's layout.
 */
using System.Collections.Generic;
using Framework;

/// <summary>
/// The ore purifier ("gem"): the gems in production and the finished ones.
/// </summary>
public class Gem : IBuildingComponent
{
    public string gemID;
    public int maxcount;
    public List<string> productingList = new List<string>();
    public List<string> productedList = new List<string>();
    public int accCost;

    public int productingCount
    {
        get { return productingList.Count; }
    }

    public override void ReadFromNet(NetStream reader)
    {
        state = reader.ReadByte();
        gemID = reader.ReadString16();
        maxcount = reader.ReadInt32();
        productingList.Clear();
        // This local shadows the productingCount property: it is the count sent on the wire, while
        // the property counts the list.
        int productingCount = reader.ReadInt32();
        for (int i = 0; i < productingCount; i++)
        {
            productingList.Add(reader.ReadString16());
        }
        productedList.Clear();
        int productedCount = reader.ReadInt32();
        for (int i = 0; i < productedCount; i++)
        {
            productedList.Add(reader.ReadString16());
        }
        accCost = reader.ReadInt32();
    }
}
