/*
 * Handles the network traffic for soldier cards and troops, and sends the troop requests.
 * Receivers tagged with NetAttribute and sharing the same last number come in pairs: the one with
 * second argument 0 parses the payload into ANetModulesDataAtlas or ArmyTroopManager, and the one
 * with 1 only raises an ANotifications callback. Outgoing requests write an Int32 operation code
 * (246 for slot equipping, 247 for conscription) and then a sub-operation byte. Matching receivers
 * read a reply under the same code.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using System;

public class ArmyTroopProto
{
    // The player's soldier cards (all at login, then the changed ones): Int32 count, then each as Cards.ReadFromNet reads it.
    [NetAttribute((byte)1, (byte)0, 10114)]
    public static void ReceiveMoudle_Armys(NetStream reader)
    {
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            Cards card = new Cards();
            card.ReadFromNet(reader);
            // Cards are keyed by cardId, so a card already stored under that id is replaced rather
            // than added again.
            ANetModulesDataAtlas.userArmys[card.cardId] = card;
            // Raised once per card with its troop and slot, so that only cells showing that exact
            // troop slot refresh.
            EventDispatcher.TriggerEvent("ArmyDataChanged", (int)card.troopId, (int)card.troopSlotId);
        }
    }

    [NetAttribute((byte)1, (byte)1, 10114)]
    public static void ReceiveMoudle_ArmysEvent(NetStream reader)
    {
        ANotifications.OnChangeArmyReceived();
    }

    [NetAttribute((byte)1, (byte)0, 10115)]
    public static void ReceiveMoudle_AllTroop(NetStream reader)
    {
        Singleton<ArmyTroopManager>.Instance.ReadFromNet(reader);
    }

    [NetAttribute((byte)1, (byte)1, 10115)]
    public static void ReceiveMoudle_AllTroopEvent(NetStream reader)
    {
        ANotifications.OnChangeTroopReceived();
    }

    [NetAttribute((byte)1, (byte)0, 10116)]
    public static void ReceiveMoudle_OneTroop(NetStream reader)
    {
        TroopGroup troopGroup = new TroopGroup();
        troopGroup.ReadFromNet(reader);
        // Replaces the whole stored group for that TroopId, so no slot data of the previous group
        // survives.
        Singleton<ArmyTroopManager>.Instance.ArmyTroopDict[troopGroup.TroopId] = troopGroup;
        EventDispatcher.TriggerEvent("ArmyGroupChanged", (int)troopGroup.TroopId);
    }

    [NetAttribute((byte)1, (byte)1, 10116)]
    public static void ReceiveMoudle_OneTroopEvent(NetStream reader)
    {
        ANotifications.OnChangeTroopReceived();
    }

    public static void EquipOnSoliderToTroop(string armyId, int troopId, int slotId)
    {
        // Sub-operation 0 puts a soldier into a slot. troopId and slotId are cast to one byte
        // each, so values above 255 wrap: 300 is sent as 44.
        ANetManager.SocketGameSend(delegate(NetStream writer)
        {
            ((HighPerformanceNetStream)writer).WriteInt32(246);
            ((HighPerformanceNetStream)writer).WriteByte((byte)0);
            ((HighPerformanceNetStream)writer).WriteString16(armyId);
            ((HighPerformanceNetStream)writer).WriteByte((byte)troopId);
            ((HighPerformanceNetStream)writer).WriteByte((byte)slotId);
        });
    }

    public static void EquipOffSoliderFromTroop(string armyId)
    {
        // Sub-operation 1 on the same code 246 removes the soldier; only its id follows.
        ANetManager.SocketGameSend(delegate(NetStream writer)
        {
            ((HighPerformanceNetStream)writer).WriteInt32(246);
            ((HighPerformanceNetStream)writer).WriteByte((byte)1);
            ((HighPerformanceNetStream)writer).WriteString16(armyId);
        });
    }

    [NetAttribute((byte)0, (byte)0, 246)]
    public static void ReceiveInstruction_TropOperation(NetStream reader)
    {
        // Only the first reply byte is read, and no branch acts on it.
        byte num = ((HighPerformanceNetStream)reader).ReadByte();

        if (0 == num){}
    }

    public static void SendConscriptionRequest(byte operationId,Dictionary<string, int> countDict)
    {
        // The caller chooses the sub-operation byte. Code 2 on this operation is written by
        // SendConscriptionCancelRequest. The payload is the pair count followed by each id and
        // amount, so an empty dictionary sends a count of 0 and nothing else.
        ANetManager.SocketGameSend(delegate(NetStream writer)
        {
            ((HighPerformanceNetStream)writer).WriteInt32(247);
            ((HighPerformanceNetStream)writer).WriteByte(operationId);
            ((HighPerformanceNetStream)writer).WriteInt32(countDict.Count);
            ;
            foreach (KeyValuePair<string, int> temp in countDict)
            {
                ((HighPerformanceNetStream)writer).WriteString16(temp.Key);
                ((HighPerformanceNetStream)writer).WriteInt32(temp.Value);
            }
        });
    }

    public static void SendConscriptionCancelRequest(string armyId)
    {
        ANetManager.SocketGameSend(delegate(NetStream writer)
        {
            ((HighPerformanceNetStream)writer).WriteInt32(247);
            ((HighPerformanceNetStream)writer).WriteByte((byte)2);
            ((HighPerformanceNetStream)writer).WriteString16(armyId);
        });
    }

    [NetAttribute((byte)0, (byte)0, 247)]
    public static void ReceiveInstruction_TroopConscription(NetStream reader)
    {
        byte result = ((HighPerformanceNetStream)reader).ReadByte();

        // A non-zero first byte ends handling before the second byte is read, and no tip is shown.
        if (0 != result) return;
        // Second byte 0 shows the normal conscription tip and 1 the fast one; any other value
        // shows nothing.
        switch (((HighPerformanceNetStream)reader).ReadByte())
        {
            case 0:
                RedAlertTools.ShowGeneralTips("conscription_success");
                break;
            case 1:
                RedAlertTools.ShowGeneralTips("fast_conscription_success");
                break;
        }
    }
}
