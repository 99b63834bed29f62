/*
 * Holds one city building as decoded by ReadFromNet. Each read replaces the timer array and the
 * component dictionary. Components are built by name through CreateComponent, and each one reads
 * its own fields from the same stream. For a "deal" entry the payload is read and thrown away.
 * queueIndex finds the building in its city's build queues through ANetModulesDataAtlas.cityDic.
 * normalRemainSeconds uses the first LEVEL or CREATE timer and prefers that timer's live GameTimer
 * when one is attached.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// One building of the player's city as the server sends it (the fields of TransportStructLib.TransBuildingInfo),
/// with the transform of its object on the city map once it is built there (buildTR).
/// </summary>
public class BuildingInfo
{
    public int cityId;
    public long dataBaseId;
    public long uniqueId;
    public string buildingID;
    public int level;
    public string slotId;
    public int serverState;
    /// <summary>
    /// This starts as an empty array, so timersSize and normalRemainSeconds work before any read.
    /// </summary>
    public BuildingTimer[] TimerArray = new BuildingTimer[0];
    public Dictionary<string, IBuildingComponent> componentDic = new Dictionary<string, IBuildingComponent>();
    public Transform buildTR;

    public int timersSize
    {
        get { return TimerArray.Length; }
    }

    /// <summary>
    /// 服务器上的建筑状态（serverState 的值）
    /// </summary>
    public enum ServerState
    {
        Building = 1,
    }

    /// <summary>
    /// 建筑的数据库 id（同 dataBaseId）
    /// </summary>
    public long id
    {
        get { return dataBaseId; }
    }

    /// <summary>
    /// 这座建筑在本城建造队列（CityInfo.buildQueueList）中的序号，不在队列中为 -1
    /// </summary>
    public int queueIndex
    {
        get
        {
            CityInfo cityInfo;
            // If cityId is not in cityDic, the loop is skipped and the result is -1.
            if (ANetModulesDataAtlas.cityDic.TryGetValue(cityId, out cityInfo))
            {
                // The result is the position in buildQueueList: if the second queue holds this
                // dataBaseId, the result is 1.
                for (int i = 0; i < cityInfo.buildQueueList.Count; i++)
                {
                    if (cityInfo.buildQueueList[i].buildingDataBaseID == dataBaseId)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// 建造/升级倒计时（LEVEL 或 CREATE）还剩的秒数，没有在计时为 0
    /// </summary>
    public int normalRemainSeconds
    {
        get
        {
            for (int i = 0; i < TimerArray.Length; i++)
            {
                BuildingTimer timer = TimerArray[i];
                // Only the first matching timer counts; later LEVEL or CREATE timers are ignored.
                if (timer.type == "LEVEL" || timer.type == "CREATE")
                {
                    // A running GameTimer takes priority over recomputing from the stored fields.
                    if (timer.linkTimer != null)
                    {
                        return (int)timer.linkTimer.leftSeconds;
                    }
                    // Example: with start 1000, last 300 and serverSecond 1200, the result is 100.
                    // With serverSecond 1400 it is clamped to 0.
                    return (int)System.Math.Max(0, timer.start + timer.last - GlobalVariable.serverSecond);
                }
            }
            return 0;
        }
    }

    public void ReadFromNet(NetStream reader)
    {
        cityId = reader.ReadInt32();
        dataBaseId = reader.ReadInt64();
        uniqueId = reader.ReadInt64();
        buildingID = reader.ReadString16();
        // Level and serverState each take a single byte on the wire.
        level = reader.ReadByte();
        slotId = reader.ReadString16();
        serverState = reader.ReadByte();
        int count = reader.ReadInt32();
        // A new array is made on each read, so timers from the previous message are dropped.
        TimerArray = new BuildingTimer[count];
        for (int i = 0; i < count; i++)
        {
            TimerArray[i] = new BuildingTimer();
            TimerArray[i].ReadFromNet(reader);
        }
        // The dictionary is cleared so components missing from this message do not linger. Add
        // throws if one message repeats a component name.
        componentDic.Clear();
        count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            string name = reader.ReadString16();
            IBuildingComponent component = CreateComponent(name);
            if (component != null)
            {
                component.ReadFromNet(reader);
                componentDic.Add(name, component);
            }
            else if (name == "deal")
            {
                // The trade component (reset cost and time): no client code reads it.
                reader.ReadInt32();
                reader.ReadInt64();
            }
        }
    }

    /// <summary>
    /// Maps a component name to a new empty instance. Names without a client class return null.
    /// </summary>
    static IBuildingComponent CreateComponent(string name)
    {
        switch (name)
        {
            case "armytrain":
                return new ArmyTrain();
            case "production":
                return new Production();
            case "research":
                return new Research();
            case "defense":
                return new Defense();
            case "cure":
                return new Cure();
            case "gem":
                return new Gem();
            case "forging":
                return new Forging();
            case "wall":
                return new Wall();
            case "electrical":
                return new Electrical();
        }
        return null;
    }
}
