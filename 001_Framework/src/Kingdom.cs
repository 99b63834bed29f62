/*
 * Sends kingdom queries and applies the server's reply to the shared ViewKingdomLogic.kingdom
 * object, not to any Kingdom instance. Request writes the query. The received handler reads the
 * header and then, by an operation byte, replaces, appends to or removes from the officials and
 * slaves lists, placing each member by its state byte. The argument-less handler then raises
 * ANotifications.OnKingdomInfoReceived, and the KingdomUtility extensions search and edit these
 * member lists.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

public class Kingdom {
    public long databaseID;
    public string name;
    public string fixedNPCCityID;
    public List<KingdomMember> officials = new List<KingdomMember>();
    public List<KingdomMember> slaves = new List<KingdomMember>();

    /// <summary>
    /// After the message ID, the fields go in this order: union ID, operation byte, joy ID, fixed
    /// ID. The completion callback is empty, so results arrive only through the handlers below.
    /// </summary>
    static public void Request(long unionID, byte operationType = 0, long joyID = 0, string fixedID = "") {
        ANetManager.SocketGameSend(
            (writer) => {
                writer.WriteInt32((int)MessageID.ReadKingdomInfo);
                writer.WriteInt64(unionID);
                writer.WriteByte(operationType);
                writer.WriteInt64(joyID);
                writer.WriteString16(fixedID);
            },
            () => { }
        );
    }

    static System.Action responsed;
    [Net(MessageID.None, SubscriptionEvent.OnReceived, (int)MessageID.ReadKingdomInfo)]
    static public void Respond(NetStream reader) {
        byte result = reader.ReadByte();

        // A non-zero result byte ends the read before any field is touched, so the kingdom already
        // shown stays as it was.
        if (result != 0) {
            return;
        }

        ViewKingdomLogic.kingdom.databaseID = reader.ReadInt64();
        ViewKingdomLogic.kingdom.name = reader.ReadString16();
        ViewKingdomLogic.kingdom.fixedNPCCityID = reader.ReadString16();
        byte operation = reader.ReadByte();
        int count = reader.ReadInt32();

        // Operation 0 rebuilds both lists from scratch, 1 appends and 2 removes matching players;
        // any other value reads the count but no members. Members with state 0 are officials, and
        // every other state is a slave.
        if (operation == 0) {
            ViewKingdomLogic.kingdom.officials.Clear();
            ViewKingdomLogic.kingdom.slaves.Clear();
            for (int i = 0; i < count; ++i) {
                KingdomMember kn = new KingdomMember();
                kn.ReadFromNet(reader);
                if (kn.state == 0) {
                    ViewKingdomLogic.kingdom.officials.Add(kn);
                }
                else {
                    ViewKingdomLogic.kingdom.slaves.Add(kn);
                }
            }
        }
        else if (operation == 1) {
            for (int i = 0; i < count; ++i) {
                KingdomMember kn = new KingdomMember();
                kn.ReadFromNet(reader);
                if (kn.state == 0) {
                    ViewKingdomLogic.kingdom.officials.Add(kn);
                }
                else {
                    ViewKingdomLogic.kingdom.slaves.Add(kn);
                }
            }
        }
        else if (operation == 2) {
            // Removal reads full member records but matches only on playerID, and it searches only
            // the list chosen by the record's state. For example, a record with playerID 42 and
            // state 1 removes the first slave with ID 42 and leaves the officials untouched.
            for (int i = 0; i < count; ++i) {
                KingdomMember kn = new KingdomMember();
                kn.ReadFromNet(reader);
                if (kn.state == 0) {
                    ViewKingdomLogic.kingdom.officials.RemoveByJoyID(kn);
                }
                else {
                    ViewKingdomLogic.kingdom.slaves.RemoveByJoyID(kn);
                }
            }
        }
    }

    [Net(MessageID.None, SubscriptionEvent.OnResponsed, (int)MessageID.ReadKingdomInfo)]
    static public void Respond() {
        ANotifications.OnKingdomInfoReceived();
    }
}

public class KingdomMember {
    public byte state;
    public bool isKing = false;
    public string fixedID;
    public long playerID;
    public string playerName;
    public byte iconType;
    public string iconID;

    public void ReadFromNet(NetStream reader) {
        playerID = reader.ReadInt64();
        playerName = reader.ReadString16();
        iconType = reader.ReadByte();
        iconID = reader.ReadString16();
        state = reader.ReadByte();
        // Only a byte of exactly 1 marks the king; every other value reads as false.
        isKing = reader.ReadByte() == 1;
        fixedID = reader.ReadString16();
    }
}

public static class KingdomUtility {
    /// <summary>
    /// Scans linearly by playerID, removes only the first match and returns whether one was found.
    /// </summary>
    public static bool RemoveByJoyID(this List<KingdomMember> kingdomMembers, KingdomMember candidate) {
        for (int i = 0; i < kingdomMembers.Count; i++) {
            var kingdomMember = kingdomMembers[i];
            if (kingdomMember.playerID == candidate.playerID) {
                kingdomMembers.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches fixedID by ordinal string equality; index is -1 and the result is false when no
    /// member matches.
    /// </summary>
    public static bool GetKingdomMemberByPost(this List<KingdomMember> kingdomMembers, string post, out int index) {
        for (int i = 0; i < kingdomMembers.Count; i++) {
            KingdomMember member = kingdomMembers[i];
            if (member.fixedID == post) {
                index = i;
                return true;
            }
        }
        index = -1;
        return false;
    }

    /// <summary>
    /// Reports the first member with isKing set, or -1 when there is none.
    /// </summary>
    public static void GetKingdomKing(this List<KingdomMember> kingdomMembers, out int index) {
        index = -1;
        for (int i = 0; i < kingdomMembers.Count; i++) {
            KingdomMember member = kingdomMembers[i];
            if (member.isKing) {
                index = i;
                return;
            }
        }
        return;
    }
}
