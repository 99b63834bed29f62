/*
 * Reads and writes a count-prefixed list of world troops.
 */
using System.Collections.Generic;
using NetLibrary.src;
using NetLibrary;
namespace TransportStructLib
{
    public class TransWorldTroopInfo 
    {
        public List<TransWorldTroop> worldTroopList = new List<TransWorldTroop>();

        public void DeSerialize(ProtocolStream reader)
        {
            // Clearing first makes each read replace the whole list.
            worldTroopList.Clear();
            int num = reader.ReadInt32();
            for (int i = 0; i < num; i++)
            {
                // Each entry is a fresh TransWorldTroop, so no state, such as an old
                // linkedExpeditionQueue, carries over from an earlier read.
                TransWorldTroop info = new TransWorldTroop();
                info.DeSerialize(reader);
                worldTroopList.Add(info);
            }
        }

        public void Serialize(ProtocolStream writer)
        {
            writer.WriteInt32(worldTroopList.Count);
            for (int i = 0; i < worldTroopList.Count; i++)
            {
                worldTroopList[i].Serialize(writer);
            }
        }
    }
}
