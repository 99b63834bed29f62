/*
 * Reads a union building's extra network state: two optional timers, each preceded by an Int32
 * flag, then a counted list of string/Int32 entries. The read order must match the stream exactly,
 * since nothing in it is tagged. The building reports a 3x3 area, and its prefab path is the
 * building folder plus dataKey.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Framework;

public class WorldUnionNuclearSilo : WorldUnionBaseBuilding
{
    public BuildingTimer coolingTimer;
    public BuildingTimer launchTimer;
    public List<RaiseCell> raiseCells = new List<RaiseCell>();

    public override void ReadFromNet(NetStream reader)
    {
        base.ReadFromNet(reader);
        int typeCount = reader.ReadInt32();
        // Any flag value other than 1, such as 0 or 2, leaves the timer null and reads no timer
        // data.
        if (typeCount == 1)
        {
            coolingTimer = new BuildingTimer();
            coolingTimer.ReadFromNet(reader);
        }
        else
        {
            coolingTimer = null;
        }
        typeCount = reader.ReadInt32();
        if (typeCount == 1)
        {
            launchTimer = new BuildingTimer();
            launchTimer.ReadFromNet(reader);
        }
        else
        {
            launchTimer = null;
        }
        // Cleared first so a repeated read replaces the list rather than appending to it; a zero
        // count leaves it empty.
        raiseCells.Clear();
        int raiseCellLength = reader.ReadInt32();
        for (int i = 0; i < raiseCellLength; i++)
        {
            RaiseCell c = new RaiseCell();
            c.ReadFromNet(reader);
            raiseCells.Add(c);
        }

        ClassifyTroops();
    }

    public override Vector2 GetArea()
    {
        return Vector2.one * 3;
    }

    public override string GetPrefabPath()
    {
        return "default/Game/Prefabs/WorldMap/Building/" + dataKey;
    }
}

public class RaiseCell
{
    public string key;
    public int count;
    public void ReadFromNet(NetStream reader)
    {
        // Each entry is a string followed by an Int32, in that order.
        key = reader.ReadString16();
        count = reader.ReadInt32();
    }
}
