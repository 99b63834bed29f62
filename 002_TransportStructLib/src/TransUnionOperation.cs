/*
 * A single union operation message: an opcode plus every parameter any operation might need.
 * Serialize always writes all fields in one fixed order whatever the opcode, and DeSerialize reads
 * them back the same way. Fields an operation does not use still travel, carrying their current or
 * default values.
 */
using System;
using System.Collections.Generic;
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransUnionOperation
    {
        public Byte opcode;

        public int recommendCount;  //推荐盟数目

        public string searchUnionName;	//搜索盟名称

        public long unionID;            //盟友ID

        public int rank;                //rank

        public long joyID;              //操作玩家ID

        public Byte unionNameType;     //盟名操作类型

        public string newUnionName;

        public bool isOpen;

        public int minLevel;

        public int minFight;

        public string flagName;

        public string searchUserName;

        public int cityID;

        public long dataBaseID;

        public string scienceID;       // 科技提升

        /// <summary>
        /// Sent as a count followed by int key and string value pairs, and replaced by a new
        /// dictionary on every DeSerialize.
        /// </summary>
        public Dictionary<int, string> rankDic = new Dictionary<int, string>();

        public int doantionID;			// 捐献ID

        public string itemID;			//捐献物品ID

        public int itemCount;			// 捐献数量

        public int acceptOrRefuse;      //接受 1  拒绝 0

        public int unionTarget;	//盟言操作类别

        public long searchUnionID;

        public TransUnionOperation() { }
        /// <summary>
        /// Sets only the opcode; every other field keeps its default, and rankDic starts empty.
        /// </summary>
        public TransUnionOperation(Byte operationCode)
        {
            opcode = operationCode;

        }

        public void Serialize(ProtocolStream writer)
        {
            // This order is the wire contract, so adding a field means adding it at the same point
            // in DeSerialize.
            writer.WriteByte(opcode);
            writer.WriteInt32(recommendCount);
            writer.WriteString16(searchUnionName);
            writer.WriteInt64(unionID);
            writer.WriteInt32(rank);
            writer.WriteInt64(joyID);

            writer.WriteByte(unionNameType);
            writer.WriteString16(newUnionName);
            writer.WriteBool(isOpen);
            writer.WriteInt32(minLevel);
            writer.WriteInt32(minFight);
            writer.WriteString16(flagName);

            writer.WriteString16(searchUserName);

            writer.WriteInt32(this.cityID);
            writer.WriteInt64(this.dataBaseID);

            writer.WriteString16(this.scienceID);

            writer.WriteInt32(doantionID);

            writer.WriteString16(itemID);
            writer.WriteInt32(itemCount);

            writer.WriteInt32(rankDic.Count);
            // Inside this loop rank is the local key, not the rank field written earlier. Each key
            // is written before the value looked up for it.
            foreach (int rank in rankDic.Keys)
            {
                writer.WriteInt32(rank);
                writer.WriteString16(rankDic[rank]);
            }

            writer.WriteInt32(acceptOrRefuse);
            writer.WriteInt32(unionTarget);
            writer.WriteInt64(searchUnionID);
        }

        public void DeSerialize(ProtocolStream reader)
        {
            opcode = reader.ReadByte();
            recommendCount = reader.ReadInt32();
            searchUnionName = reader.ReadString16(); ;
            unionID = reader.ReadInt64();
            rank = reader.ReadInt32();
            joyID = reader.ReadInt64();

            unionNameType = reader.ReadByte();
            newUnionName = reader.ReadString16();
            isOpen = reader.ReadBool();
            minLevel = reader.ReadInt32();
            minFight = reader.ReadInt32();
            flagName = reader.ReadString16();

            searchUserName = reader.ReadString16();
            cityID = reader.ReadInt32();
            dataBaseID = reader.ReadInt64();

            scienceID = reader.ReadString16();

            doantionID = reader.ReadInt32();

            itemID = reader.ReadString16();
            itemCount = reader.ReadInt32();

            // A fresh dictionary replaces the old one instead of clearing it, so any reference
            // held elsewhere to the previous dictionary keeps its old entries.
            this.rankDic = new Dictionary<int, string>();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // C# evaluates arguments left to right, so the key is read before the value,
                // matching the key-then-value write. A repeated key makes Add throw.
                rankDic.Add(reader.ReadInt32(), reader.ReadString16());
            }


            // These three fields follow the rank pairs and close the message.
            acceptOrRefuse = reader.ReadInt32();
            unionTarget = reader.ReadInt32();
            searchUnionID = reader.ReadInt64();
        }


    }
}
