/*
 * Holds the NPC cities sent in the map element message. The received handler clears the static
 * NPCCities list and refills it with count records, each read in ReadFromNet's field order, and
 * the matching OnResponsed handler does nothing.
 */
using UnityEngine;
using Framework;
using System.Collections.Generic;
public class NPCCity {

    static public List<NPCCity> NPCCities = new List<NPCCity>();
    public string fixedID;
    public int position;
    public byte state;
    public long unionID;

    public void ReadFromNet(NetStream reader) {
        fixedID = reader.ReadString16();
        position = reader.ReadInt32();
        state = reader.ReadByte();
        unionID = reader.ReadInt64();
    }

    [Net(MessageID.ChangeMapElement, SubscriptionEvent.OnReceived, (int)MapProtoFile.NPCCity)]
    static public void ReadNPCCities(NetStream reader) {
        // Each message replaces the whole list, so cities missing from it disappear.
        NPCCities.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; ++i) {
            NPCCity npcCity = new NPCCity();
            npcCity.ReadFromNet(reader);
            NPCCities.Add(npcCity);
        }
    }
    [Net(MessageID.ChangeMapElement, SubscriptionEvent.OnResponsed, (int)MapProtoFile.NPCCity)]
    static public void ReadNPCCities() {
    }
}
