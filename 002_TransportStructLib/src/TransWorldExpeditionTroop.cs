/*
 * Describes an expedition group: a database id, the player troops taking part, flags and
 * positions, a speed, and a countdown timer, read and written in that order. While reading, the
 * entry flagged as leader is also stored in leader, which points to the same object held in the
 * list.
 */
using System.Collections.Generic;
using System.Globalization;
using NetLibrary;
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransWorldExpeditionTroop
    {
        public long troopDataBaseId;
        public List<TransPlayerTroop> playerTroopList = new List<TransPlayerTroop>();
        public TransBuildingTimer countdownInfo = new TransBuildingTimer();
        public bool isJiJie;
        public int startPosition;
        public int targetPosition;
        public float speed;
        public TransPlayerTroop leader; //反向取的组件

        public void DeSerialize(ProtocolStream reader)
        {
            troopDataBaseId = reader.ReadInt64();
            playerTroopList.Clear();
            int num = reader.ReadInt32();
            for (int i = 0; i < num; i++)
            {
                TransPlayerTroop info = new TransPlayerTroop();
                info.DeSerialize(reader);
                // If several entries are flagged, the last one wins. If none is flagged, leader
                // keeps whatever value it had before this read.
                if(info.leader)
                {
                    leader = info;
                }
                playerTroopList.Add(info);
            }
            isJiJie = reader.ReadBool();
            startPosition = reader.ReadInt32();
            targetPosition = reader.ReadInt32();
            // Speed travels as text and is parsed with the invariant culture, so a dot is the
            // decimal separator in any locale. Malformed text makes float.Parse throw.
            speed = float.Parse(reader.ReadString16(), CultureInfo.InvariantCulture);
            countdownInfo.DeSerialize(reader);
        }
        public void Serialize(ProtocolStream writer)
        {
            writer.WriteInt64(troopDataBaseId);
            writer.WriteInt32(playerTroopList.Count);
            for (int i = 0; i < playerTroopList.Count; i++)
            {
                TransPlayerTroop troop = playerTroopList[i];
                troop.Serialize(writer);
            }
            writer.WriteBool(isJiJie);
            writer.WriteInt32(startPosition);
            writer.WriteInt32(targetPosition);
            // The speed is formatted to two decimals, so 1.456 is sent as 1.46 and a round trip
            // loses precision.
            writer.WriteString16(speed.ToString("f2", CultureInfo.InvariantCulture));
            countdownInfo.Serialize(writer);
        }


        
    }
}
