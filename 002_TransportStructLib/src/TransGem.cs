/*
 * Transfers a gem component as a one-byte state, the gem id, an Int32 maxcount, two
 * length-prefixed id lists, and a final Int32 accCost. DeSerialize mirrors Serialize field for
 * field. The first list holds ids still in production and the second holds ids already produced.
 * Each list is cleared before it is refilled, so reading into a reused object replaces its
 * contents rather than appending.
 */
using System.Collections.Generic;
using NetLibrary;
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransGem : TransIBuildingComponent
    {
        public int state;
        public string gemID;
        public int maxcount;
        public List<string> productingList = new List<string>();
        public List<string> productedList = new List<string>();
        public int accCost;
        public override string GetName()
        {
            return "gem";
        }
        public override void DeSerialize(ProtocolStream reader)
        {
            state = reader.ReadByte();
            gemID = reader.ReadString16();
            maxcount = reader.ReadInt32();
            // The producing ids come before the produced ids, so both methods must keep these two
            // blocks in the same sequence.
            productingList.Clear();
            int productingCount = reader.ReadInt32();
            for (int i = 0; i < productingCount; i++)
            {
                string guid = reader.ReadString16();
                productingList.Add(guid);
            }
            productedList.Clear();
            int productedCount = reader.ReadInt32();
            for (int i = 0; i < productedCount; i++)
            {
                string guid = reader.ReadString16();
                productedList.Add(guid);
            }
            // accCost comes after the second list, so where it sits depends on both counts read
            // above.
            accCost = reader.ReadInt32();
        }
        public override void Serialize(ProtocolStream writer)
        {
            writer.WriteByte((byte)state);
            writer.WriteString16(gemID);
            writer.WriteInt32(maxcount);
            writer.WriteInt32(productingList.Count);
            for (int i = 0; i < productingList.Count; i++)
            {
                writer.WriteString16(productingList[i]);
            }
            writer.WriteInt32(productedList.Count);
            for (int i = 0; i < productedList.Count; i++)
            {
                writer.WriteString16(productedList[i]);
            }
            writer.WriteInt32(accCost);
        }

    }
}
