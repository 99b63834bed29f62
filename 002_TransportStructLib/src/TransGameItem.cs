/*
 * Defines game item, equipment buff and honor progress records, each with paired methods that
 * write and read their fields in one fixed order. An item's type travels as one byte cast to
 * ItemType, and isNewAdd is a local flag that never enters the stream.
 */
using NetLibrary.src;
namespace TransportStructLib
{
    /// <summary>
    /// 游戏道具
    /// </summary>
    public class TransGameItem
    {
        /// <summary>
        /// 数据库ID
        /// </summary>
        public long databaseId;

        /// <summary>
        /// 道具ID
        /// </summary>
        public string id;

        /// <summary>
        /// 数量
        /// </summary>
        public long count;

        /// <summary>
        /// 道具类型
        /// </summary>
        public ItemType itemType;

        #region
        public enum EquipmentType
        {
            arm = 1,
            chest = 2,
            head = 3,
            gloves = 4,
            shoes = 5,
            leg = 6,
            jewel = 7,
            medal = 8,
            all = 9
        }

        public enum EquipState
        {
            Unequip = 0,
            Equiped = 1,
            Upgrading = 2
        }

        /// <summary>
        /// These explicit numbers are what the byte in DeSerialize maps to: a byte of 2 becomes
        /// material, and a byte matching no listed member still casts without error.
        /// </summary>
        public enum ItemType
        {
            props = 0,
            equipment = 1,
            material = 2
        }
        #endregion
        public void DeSerialize(ProtocolStream reader)
        {
            this.databaseId = reader.ReadInt64();
            this.id = reader.ReadString16();
            this.count = reader.ReadInt64();
            this.itemType = (ItemType)reader.ReadByte();
        }

        /// <summary>
        /// Field order databaseId, id, count, itemType must match DeSerialize.
        /// </summary>
        public void Serialize(ProtocolStream writer)
        {
            writer.WriteInt64(this.databaseId);
            writer.WriteString16(this.id);
            writer.WriteInt64(this.count);
            // Narrowed to one byte, and every listed ItemType value fits.
            writer.WriteByte((byte)this.itemType);
        }

        /// <summary>
        /// 新添加的道具
        /// </summary>
        public bool isNewAdd = false;
    }

    /// <summary>
    /// Pairs an id with an effect string, sent as two strings in that order.
    /// </summary>
    public class TransEquipmentBuff
    {
        public string id;
        public string effect;

        public void DeSerialize(ProtocolStream reader)
        {
            this.id = reader.ReadString16();
            this.effect = reader.ReadString16();
        }

        public void Serialize(ProtocolStream writer)
        {
            writer.WriteString16(this.id);
            writer.WriteString16(this.effect);
        }
    }

    public class TransHonorProcess
    {
        public string honorID; //荣誉项ID

        public int completeIndex;    //检查完的子项索引 1 为检查第1子对应的序号已完成

        public int receivedIndex;   //领取过的子项 1 为领取过1子项对应的的荣誉已领取

        public int currentProcess;   //检查的子项 1 为第1子项的检查进度

        /// <summary>
        /// The three counters follow the honor id as Int32 values, in the order complete, received,
        /// current.
        /// </summary>
        public void DeSerialize(ProtocolStream reader)
        {
            this.honorID = reader.ReadString16();
            this.completeIndex = reader.ReadInt32();
            this.receivedIndex = reader.ReadInt32();
            this.currentProcess = reader.ReadInt32();
        }

        public void Serialize(ProtocolStream writer)
        {
            writer.WriteString16(this.honorID);
            writer.WriteInt32(this.completeIndex);
            writer.WriteInt32(this.receivedIndex);
            writer.WriteInt32(this.currentProcess);
        }

    }
}
