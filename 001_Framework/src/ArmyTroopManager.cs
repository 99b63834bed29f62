/*
 * Keeps the troop groups decoded from a NetStream, keyed by troop id, and answers lookups across
 * their slots. ArmyTroopManager.ReadFromNet reads a group count and then lets each TroopGroup read
 * its own header and exactly three slots from the same stream, so the calls must follow the wire
 * order. The other helpers search slots by army id and read a slot's army id. They also judge
 * fullness and capacity by looking each slotted army up in ANetModulesDataAtlas.userArmys.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class ArmyTroopManager : Singleton<ArmyTroopManager>
{
    public Dictionary<byte, TroopGroup> ArmyTroopDict = new Dictionary<byte, TroopGroup>();

    public void ReadFromNet(NetStream reader)
    {
        // The dictionary is replaced wholesale; a troop id repeated in the stream keeps the last
        // group read.
        ArmyTroopDict.Clear();
        int troopCount = reader.ReadInt32();

        for (int i = 0; i < troopCount; i++)
        {
            TroopGroup troop = new TroopGroup();
            troop.ReadFromNet(reader);
            ArmyTroopDict[troop.TroopId] = troop;
        }
    }

    /// <summary>
    /// Returns the first troop and slot holding armyId in dictionary enumeration order, or null
    /// when none does.
    /// </summary>
    public LTTuple<int, int> GetInTroopPosition(string armyId)
    {
        var dictTrop = ArmyTroopDict.GetEnumerator();
        while (dictTrop.MoveNext())
        {
           var dictslot = dictTrop.Current.Value.TroopSlotDict.GetEnumerator();
            while (dictslot.MoveNext())
            {
                if (dictslot.Current.Value.ArmyId == armyId)
                    return new LTTuple<int, int>(dictTrop.Current.Key, dictslot.Current.Key);
            }
        }
        return null;
    }

    public string GetArmyId(int troopId, int slotId)
    {
        // The byte cast wraps in an unchecked context, so troop id 257 looks up key 1.
        if (!ArmyTroopDict.ContainsKey((byte)troopId))
            return null;

        var slotDict = ArmyTroopDict[(byte)troopId].TroopSlotDict;
        if (!slotDict.ContainsKey(slotId))
            return null;
        return slotDict[slotId].ArmyId;
    }

    /// <summary>
    /// True when each slot holding an army has a count of at least limitCount; empty slots are
    /// skipped, so a troop without armies counts as full. E.g. counts 100/100 and 50/100 give
    /// false.
    /// </summary>
    public static bool TroopFull(TroopGroup troop)
    {
        var enumer = troop.TroopSlotDict.GetEnumerator();
        while (enumer.MoveNext())
        {
            TroopSlot slot = enumer.Current.Value;
            if (string.IsNullOrEmpty(slot.ArmyId)) continue;
            Cards userArmy = ANetModulesDataAtlas.userArmys[slot.ArmyId];
            if (userArmy.count < userArmy.limitCount)
            {
                return false;
            }
        }
        return true;
    }
}

public class TroopSlot
{
    public byte SlotId;
    /// <summary>
    /// Zero means locked, as ArmyTroopGroupCell reads it; any other value means unlocked.
    /// </summary>
    public byte IsUnLock;
    public string ArmyId;
}

public class TroopGroup
{
    public byte TroopId;
    public TroopState State;
    public int ArmyResCost;
    public int ArmyCount;
    public int ArmySpeed;
    public int ArmyDamage;
    /// <summary>
    /// Keyed by the SlotId read from the stream, not by the loop index.
    /// </summary>
    public Dictionary<int, TroopSlot> TroopSlotDict = new Dictionary<int, TroopSlot>();

    public void ReadFromNet(NetStream reader)
    {
        TroopId = reader.ReadByte();
        State = (TroopState) reader.ReadByte();
        ArmyResCost = reader.ReadInt32();
        ArmyCount = reader.ReadInt32();
        ArmySpeed = reader.ReadInt32();
        ArmyDamage = reader.ReadInt32();

        TroopSlotDict.Clear();
        // Each group carries exactly three slots; a repeated SlotId overwrites, leaving fewer
        // entries.
        for (int i = 0 ; i < 3 ; i++)
        {
            TroopSlot slot = new TroopSlot();
            slot.SlotId = reader.ReadByte();
            slot.IsUnLock = reader.ReadByte();
            slot.ArmyId = reader.ReadString16();
            TroopSlotDict[slot.SlotId] = slot;
        }
    }

    public string GetStateDesc()
    {
        string key = string.Empty;
        switch (State)
        {
            case TroopState.Free:
                key = "not_working";
                break;
            case TroopState.Marching:
                key = "Marching_time2";
                break;
            case TroopState.GoBack:
                key = "troops_back";
                break;
            case TroopState.Garrison:
                key = "troops_zhufang";
                break;
            case TroopState.Collect:
                key = "troops_collected2";
                break;
            case TroopState.Training:
                key = "troops_train";
                break;
            case TroopState.Conscripting:
                key = "text_Conscriptioning";
                break;
            case TroopState.Injured:
                key = "NewTeamcell_1_injured";
                break;
            case TroopState.InBattle:
                key = "troops_zhandouing";
                break;
            case TroopState.Fatigue:
                key = "NewTeamcell_1_fatigue";
                break;
        }
        return key.GetStringContentSafe();
    }

    public bool BusyInWorld()
    {
        // Marching, returning, garrisoned, collecting and training count as busy; the exchange
        // list disables those groups.
        return State == TroopState.Marching || State == TroopState.GoBack || State == TroopState.Garrison || State == TroopState.Collect || State == TroopState.Training;
    }

    /// <summary>
    /// Sums limitCount over slots holding an army, e.g. limits 100 and 200 with one empty slot give
    /// 300.
    /// </summary>
    public int TroopLimitCount()
    {
        int count = 0;

        var enumer = TroopSlotDict.GetEnumerator();
        while (enumer.MoveNext())
        {
            TroopSlot slot = enumer.Current.Value;
            if (string.IsNullOrEmpty(slot.ArmyId)) continue;
            Cards userArmy = ANetModulesDataAtlas.userArmys[slot.ArmyId];
            count += userArmy.limitCount;
        }
        return count;
    }
}
