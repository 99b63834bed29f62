/*
 * Decodes one city from a NetStream in a fixed order. Each collection is cleared and refilled, so
 * each read fully replaces the previous state. Between the power fields and the queue counts, the
 * stream is handed to the shared ANetModulesDataAtlas.electricSysInfo, which each city read
 * overwrites. Buildings are decoded through BuildingInfo.ReadFromNet. Troops are decoded through
 * RoleArmy and keyed first by army id, then by ZaldeVexConst.ArmyState. currentBuildQueueCount and
 * GetCityCenter only query the decoded data.
 */
using System.Collections.Generic;
using Framework;

/// <summary>
/// One city of the player as the server sends it (the fields of TransportStructLib.TransCityInfo):
/// power (with the power use of its buildings, ANetModulesDataAtlas.electricSysInfo), queues, resources, buildings and troops.
/// </summary>
public class CityInfo
{
    public int ID;
    public long UID;
    public int position;
    public int allPower;
    // The power in use (the free power is allPower - freePower).
    public int freePower;
    public int maxBuildQueueCount;
    public int maxResearchQueueCount;
    public long foodConsuming;
    public int maxMarchCount;
    public int fireState;
    /// <summary>
    /// The length is fixed at 5. ReadFromNet reads exactly this many Int32 values, so the length
    /// must match what the server writes.
    /// </summary>
    public int[] maxTrainingCount = new int[5];
    public Dictionary<string, long> resouceDic = new Dictionary<string, long>();
    public List<BuildQueueData> buildQueueList = new List<BuildQueueData>();
    public List<BuildQueueData> researchQueueList = new List<BuildQueueData>();
    public List<string> unlockBaselandList = new List<string>();
    public Dictionary<long, BuildingInfo> buildingDataDic = new Dictionary<long, BuildingInfo>();
    public Dictionary<string, Dictionary<ZaldeVexConst.ArmyState, RoleArmy>> roloArmyDic = new Dictionary<string, Dictionary<ZaldeVexConst.ArmyState, RoleArmy>>();

    /// <summary>
    /// The number of build queues working on a building.
    /// </summary>
    public int currentBuildQueueCount
    {
        // Queues whose buildingDataBaseID is 0 are idle: ids {12, 0, 7} give 2.
        get
        {
            int count = 0;
            foreach (BuildQueueData queue in buildQueueList)
            {
                if (queue.buildingDataBaseID != 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public BuildingInfo GetCityCenter()
    {
        // Returns the first building whose config id is CityCenter in dictionary order, or null if
        // there is none.
        foreach (BuildingInfo info in buildingDataDic.Values)
        {
            if (info.buildingID == "CityCenter")
            {
                return info;
            }
        }
        return null;
    }

    public void ReadFromNet(NetStream reader)
    {
        ID = reader.ReadInt32();
        UID = reader.ReadInt64();
        position = reader.ReadInt32();
        allPower = reader.ReadInt32();
        freePower = reader.ReadInt32();
        // This call must stay at this point in the read. The electric system data lies between
        // freePower and the queue counts, and moving or dropping it would misalign every later
        // field.
        ANetModulesDataAtlas.electricSysInfo.ReadFromNet(reader);
        maxBuildQueueCount = reader.ReadInt32();
        maxResearchQueueCount = reader.ReadInt32();
        foodConsuming = reader.ReadInt64();
        maxMarchCount = reader.ReadInt32();
        fireState = reader.ReadByte();
        for (int i = 0; i < maxTrainingCount.Length; i++)
        {
            maxTrainingCount[i] = reader.ReadInt32();
        }
        resouceDic.Clear();
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            string key = reader.ReadString16();
            // The indexer is used, so a repeated resource key keeps its last value instead of
            // throwing.
            resouceDic[key] = reader.ReadInt64();
        }
        buildQueueList.Clear();
        count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            BuildQueueData queue = new BuildQueueData();
            queue.ReadFromNet(reader);
            buildQueueList.Add(queue);
        }
        researchQueueList.Clear();
        count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            BuildQueueData queue = new BuildQueueData();
            queue.ReadFromNet(reader);
            researchQueueList.Add(queue);
        }
        unlockBaselandList.Clear();
        count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            unlockBaselandList.Add(reader.ReadString16());
        }
        buildingDataDic.Clear();
        count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            // The key is read separately from the building and is not checked against
            // info.dataBaseId.
            long key = reader.ReadInt64();
            BuildingInfo info = new BuildingInfo();
            info.ReadFromNet(reader);
            buildingDataDic[key] = info;
        }
        roloArmyDic.Clear();
        count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            string key = reader.ReadString16();
            Dictionary<ZaldeVexConst.ArmyState, RoleArmy> armies = new Dictionary<ZaldeVexConst.ArmyState, RoleArmy>();
            int subCount = reader.ReadInt32();
            for (int j = 0; j < subCount; j++)
            {
                // The state is a byte cast to the enum. If one army id repeats a state, the last
                // entry wins.
                ZaldeVexConst.ArmyState state = (ZaldeVexConst.ArmyState)reader.ReadByte();
                RoleArmy army = new RoleArmy();
                army.ReadFromNet(reader);
                armies[state] = army;
            }
            roloArmyDic[key] = armies;
        }
    }
}
