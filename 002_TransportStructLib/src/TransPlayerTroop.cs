/*
 * Pairs a leader flag and a TransPlayerInfo with a list of TransTroop entries. They are read and
 * written as the flag, the player record, an Int32 count, then each troop in turn.
 */
using NetLibrary;
using NetLibrary.src;
using System.Collections.Generic;
using System;
namespace TransportStructLib
{
    public class TransPlayerTroop {

        public bool leader;
        public TransPlayerInfo playerInfo = new TransPlayerInfo();
        public List<TransTroop> troopList = new List<TransTroop>();

        public void DeSerialize(ProtocolStream reader)
        {
            leader = reader.ReadBool();
            playerInfo.DeSerialize(reader);
            troopList.Clear();
            int num = reader.ReadInt32();
            for (int i = 0; i < num; i++)
            {
                TransTroop troop = new TransTroop();
                troop.DeSerialize(reader);
                troopList.Add(troop);
            }
            // After reading, troops are ordered by row from highest to lowest, so rows 1, 3, 2
            // become 3, 2, 1. Serialize then writes this sorted order, not the order received.
            troopList.Sort(new Comparison<TransTroop>((TransTroop a, TransTroop b) => 
            {
                return b.row - a.row;
            }));
        }
        public void Serialize(ProtocolStream writer)
        {
            writer.WriteBool(leader);
            playerInfo.Serialize(writer);
            writer.WriteInt32(troopList.Count);
            for (int i = 0; i < troopList.Count; i++)
			{
                TransTroop troop = troopList[i];
                troop.Serialize(writer);
            }
        }
    }
}
