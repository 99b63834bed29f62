/*
 * Moves a cure component's state and army ids over a ProtocolStream as a one-byte state, an Int32
 * count, then that many ids, and reads them back in the same order.
 */
using System.Collections.Generic;
using NetLibrary;
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransCure : TransIBuildingComponent 
    {
        public int state;

        public override string GetName()
        {
            return "cure";
        }
        public override void DeSerialize(ProtocolStream reader)
        {
            state = reader.ReadByte();
            // Cleared first so that reading into a reused object replaces the ids instead of
            // appending to them.
            armyIds.Clear();
            int num = reader.ReadInt32();
            for (int i = 0; i < num; i++)
            {
                string id = reader.ReadString16();
                armyIds.Add(id);
            }

        }
        public override void Serialize(ProtocolStream writer)
        {
            // Only the low eight bits survive the cast, so a state of 256 is written as 0.
            writer.WriteByte((byte)state);
            writer.WriteInt32(armyIds.Count);
            for (int i = 0; i < armyIds.Count; i++)
            {
                writer.WriteString16(armyIds[i]);
            }
        }
        public List<string> armyIds = new List<string>();
    }
}
