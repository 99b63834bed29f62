/*
 * Carries the full state of one main city: scalar counters, a fixed array of five training limits,
 * resources, build and research queues, unlocked land ids, buildings keyed by id, and armies
 * grouped by a string key and then by army state. DeSerialize and Serialize walk these in one
 * fixed order, with each collection prefixed by its count. Both lock the instance, as does
 * GetBuildingWithId, so these three methods never run at once on the same object.
 */
using System;
using NetLibrary.src;
using System.Collections.Generic;

namespace TransportStructLib
{
    public class TransCityInfo
    {
        /// <summary>
        /// Neither Serialize nor DeSerialize reads or writes updateType, so it stays local to each
        /// side.
        /// </summary>
        public enum UpdateType
        {
            All,
            Build,
            Resource,
            Army,
        }

        // 人力
        public int[] maxTrainingCount = new int[5];

        public UpdateType updateType;

        /// <summary>
        /// 主城id
        /// </summary>
        public int ID;

        /// <summary>
        /// 主城数据库UID
        /// </summary>
        public long UID;

        /// <summary>
        /// 所处位置
        /// </summary>
        public int position;

        /// <summary>
        /// 总动力
        /// </summary>
        public int allPower;

        /// <summary>
        /// 已使用动力
        /// </summary>
        public int usedPower;

        /// <summary>
        /// 最大建造队列数
        /// </summary>
        public int maxBuildQueueCount;

        /// <summary>
        /// 最大研究队列数
        /// </summary>
        public int maxResearchQueueCount;

        /// <summary>
        /// 粮食消耗
        /// </summary>
        public long foodConsuming;

        /// <summary>
        /// 最大出征数
        /// </summary>
        public int maxMarchCount;

        /// <summary>
        /// 主城着火状态. 
        /// </summary>
        public int fireState;

        /// <summary>
        /// 永久资源与加成
        /// </summary>
        public Dictionary<string, long> resouceDic = new Dictionary<string, long>();

        public List<TransBuildQueueData> buildQueueList = new List<TransBuildQueueData>();

        public List<TransResearchQueue> researchQueueList = new List<TransResearchQueue>();

        public List<string> unlockBaselandList = new List<string>();

        /// <summary>
        /// Keyed by a long read before each building's body; that key is separate from the
        /// building's own dataBaseId field, and nothing here makes the two equal.
        /// </summary>
        public Dictionary<long, TransBuildingInfo> buildingDataDic = new Dictionary<long, TransBuildingInfo>();

        /// <summary>
        /// The outer key is a string, and the inner dictionary maps each TransArmyState to one
        /// TransRoleArmy, so a group holds at most one army per state.
        /// </summary>
        public Dictionary<string, Dictionary<TransArmyState, TransRoleArmy>> roloArmyDic = new Dictionary<string, Dictionary<TransArmyState, TransRoleArmy>>();

        public void DeSerialize(ProtocolStream reader)
        {
            // Because the same lock guards Serialize and GetBuildingWithId, those calls wait
            // during a read instead of seeing half-filled collections.
            lock (this)
            {
                this.ID = reader.ReadInt32();
                this.UID = reader.ReadInt64();
                this.position = reader.ReadInt32();
                this.allPower = reader.ReadInt32();
                this.usedPower = reader.ReadInt32();
                this.maxBuildQueueCount = reader.ReadInt32();
                this.maxResearchQueueCount = reader.ReadInt32();
                this.foodConsuming = reader.ReadInt64();
                this.maxMarchCount = reader.ReadInt32();
                this.fireState = reader.ReadByte();

                int count, i;

                // Reads exactly five Int32 values with no count prefix, because the array length
                // is fixed at 5; both sides must agree on that length.
                for (i = 0; i < maxTrainingCount.Length; i++)
                {
                    maxTrainingCount[i] = reader.ReadInt32();
                }
                this.resouceDic.Clear();
                count = reader.ReadInt32();
                for (i = 0; i < count; i++)
                {
                    string key = reader.ReadString16();
                    // The key is read before its value. A repeated key in one message makes
                    // Dictionary.Add throw, which ends the read at that point.
                    this.resouceDic.Add(key, reader.ReadInt64());
                }

                // Each collection is cleared before its count is read, so a repeated DeSerialize
                // replaces the previous contents.
                this.buildQueueList.Clear();
                count = reader.ReadInt32();
                for (i = 0; i < count; i++)
                {
                    // Reads the same five fields in the same order as
                    // TransBuildQueueData.DeSerialize, but inline, while Serialize calls the class
                    // method, so the two must stay identical.
                    TransBuildQueueData data = new TransBuildQueueData();
                    data.timerType = reader.ReadString16();
                    data.start = reader.ReadInt64();
                    data.last = reader.ReadInt64();
                    data.now = reader.ReadInt64();
                    data.buildingDataBaseID = reader.ReadInt64();
                    this.buildQueueList.Add(data);
                }

                this.researchQueueList.Clear();
                count = reader.ReadInt32();
                for (i = 0; i < count; i++)
                {
                    // An inline copy of TransResearchQueue.DeSerialize's field order, with the
                    // final long stored in building.
                    TransResearchQueue data = new TransResearchQueue();
                    data.timerType = reader.ReadString16();
                    data.start = reader.ReadInt64();
                    data.last = reader.ReadInt64();
                    data.now = reader.ReadInt64();
                    data.building = reader.ReadInt64();
                    this.researchQueueList.Add(data);
                }

                this.unlockBaselandList.Clear();
                count = reader.ReadInt32();
                for (i = 0; i < count; i++)
                {
                    this.unlockBaselandList.Add(reader.ReadString16());
                }

                this.buildingDataDic.Clear();
                count = reader.ReadInt32();
                for (i = 0; i < count; i++)
                {
                    // The map key comes first, then the full TransBuildingInfo body with its own
                    // timers and components.
                    long key = reader.ReadInt64();
                    TransBuildingInfo info = new TransBuildingInfo();
                    info.DeSerialize(reader);
                    buildingDataDic.Add(key, info);
                }

                this.roloArmyDic.Clear();
                count = reader.ReadInt32();
                for (i = 0; i < count; i++)
                {
                    string key = reader.ReadString16();
                    // Each outer entry carries its own count, so groups may hold different numbers
                    // of armies, including none.
                    Dictionary<TransArmyState, TransRoleArmy> subDic = new Dictionary<TransArmyState, TransRoleArmy>();
                    int subCount = reader.ReadInt32();
                    for (int j = 0; j < subCount; j++)
                    {
                        // The state key is one byte cast to TransArmyState, read before the army
                        // body, which itself also contains a state byte.
                        TransArmyState subKey = (TransArmyState)(reader.ReadByte());
                        TransRoleArmy roleArmy = new TransRoleArmy();
                        roleArmy.DeSerialize(reader);
                        subDic.Add(subKey, roleArmy);
                    }
                    roloArmyDic.Add(key, subDic);
                }
            }
        }

        /// <summary>
        /// Writes the sequence DeSerialize reads. Dictionary enumeration decides the order of keyed
        /// entries, and the reader does not depend on it because it rebuilds each dictionary by
        /// key.
        /// </summary>
        public void Serialize(ProtocolStream writer)
        {
            lock (this)
            {
                writer.WriteInt32(ID);
                writer.WriteInt64(UID);
                writer.WriteInt32(position);
                writer.WriteInt32(allPower);
                writer.WriteInt32(usedPower);
                writer.WriteInt32(maxBuildQueueCount);
                writer.WriteInt32(maxResearchQueueCount);
                writer.WriteInt64(foodConsuming);
                writer.WriteInt32(maxMarchCount);
                // Narrowed to a byte to match the single byte DeSerialize reads.
                writer.WriteByte((byte)fireState);

                int i;
                for (i = 0; i < maxTrainingCount.Length; i++)
                {
                    writer.WriteInt32(maxTrainingCount[i]);
                }
                writer.WriteInt32(resouceDic.Count);
                foreach (var item in resouceDic)
                {
                    string key = item.Key;
                    long val = item.Value;
                    writer.WriteString16(key);
                    writer.WriteInt64(val);
                }

                writer.WriteInt32(buildQueueList.Count);
                for (i = 0; i < buildQueueList.Count; i++)
                {
                    TransBuildQueueData data = buildQueueList[i];
                    data.Serialize(writer);
                }

                writer.WriteInt32(researchQueueList.Count);
                for (i = 0; i < researchQueueList.Count; i++)
                {
                    TransResearchQueue data = researchQueueList[i];
                    data.Serialize(writer);
                }

                writer.WriteInt32(unlockBaselandList.Count);
                for (i = 0; i < unlockBaselandList.Count; i++)
                {
                    string b = unlockBaselandList[i];
                    writer.WriteString16(b);
                }

                writer.WriteInt32(buildingDataDic.Count);
                foreach (var item in buildingDataDic)
                {
                    long key = item.Key;
                    TransBuildingInfo info = item.Value;
                    writer.WriteInt64(key);
                    info.Serialize(writer);
                }

                writer.WriteInt32(roloArmyDic.Count);
                foreach (var item in roloArmyDic)
                {
                    string key = item.Key;
                    Dictionary<TransArmyState, TransRoleArmy> value = item.Value;
                    writer.WriteString16(key);
                    // The inner count is written before the inner entries, mirroring the nested
                    // loop in DeSerialize.
                    writer.WriteInt32(value.Count);
                    foreach (var item2 in value)
                    {
                        TransArmyState key2 = item2.Key;
                        TransRoleArmy value2 = item2.Value;
                        writer.WriteByte((byte)key2);
                        value2.Serialize(writer);
                    }
                }
            }
        }

        /// <summary>
        /// Searches linearly by the building's buildingID string, not by the dictionary key. With
        /// several matching buildings it returns whichever the enumeration meets first, and it
        /// returns null when none match.
        /// </summary>
        public TransBuildingInfo GetBuildingWithId(string buildId)
        {
            lock (this)
            {
                foreach (var item in buildingDataDic)
                {
                    if (item.Value.buildingID == buildId)
                    {
                        return item.Value;
                    }
                }
                return null;
            }
        }
    }
}
