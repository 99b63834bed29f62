/*
 * Reads a union resource field's network state: base building data, an output value sent as a
 * string, and a counted list of resource collections. GetCollectCount sums each collection's
 * amount for the troop in troopList whose dataBaseId matches the collection's troopId. That sum
 * uses the building level, a rate chosen from dataKey, and delta. Collections with no matching
 * troop add nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;

public class WorldUnionResourceField : WorldUnionBaseBuilding
{
    public float outPut = 0;
    public int delta;

    public List<ResourceCollection> resCollectionList = new List<ResourceCollection>();
    public override void ReadFromNet(NetStream reader)
    {
        base.ReadFromNet(reader);
        // Parsed with the invariant culture, so a value like 12.5 reads the same whatever the
        // device locale; a malformed string throws FormatException.
        outPut = float.Parse(reader.ReadString16(), System.Globalization.CultureInfo.InvariantCulture);

        // Cleared before reading so a repeated read replaces the list; a zero count leaves it
        // empty.
        resCollectionList.Clear();
        int raiseCellLength = reader.ReadInt32();
        for (int i = 0; i < raiseCellLength; i++)
        {
            ResourceCollection c = new ResourceCollection();
            c.ReadFromNet(reader);
            resCollectionList.Add(c);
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

    public int GetOutPut()
    {
        // Truncates toward zero: 12.9 gives 12.
        return (int)outPut;
    }

    public int GetCollectionRate()
    {
        // superfood and supermetal give 1, superoil gives 4, and any other key gives 16.
        if (dataKey == "superfood" || dataKey == "supermetal")
        {
            return 1;
        } else if (dataKey == "superoil")
        {
            return 4;
        }
        return 16;
    }
    public float GetCollectCount()
    {
        float allCount = 0;
        for (int i = 0; i < resCollectionList.Count; i++)
        {
            WorldTroop worldTroop = null;
            // Linear search in which the first troop with a matching dataBaseId wins.
            for (int j = 0; j < troopList.Count; j++)
            {
                if (troopList[j].dataBaseId == resCollectionList[i].troopId)
                {
                    worldTroop = troopList[j];
                    break;
                }
            }
            if (worldTroop != null)
            {
                allCount += resCollectionList[i].GetCollectCount(level, GetCollectionRate(), delta, worldTroop);
            }
        }
        return allCount;
    }
}
