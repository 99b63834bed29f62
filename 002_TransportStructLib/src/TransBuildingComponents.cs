/*
 * Concrete building components, each giving a fixed name from GetName and a pair of methods that
 * write and read its fields in one matching order. TransBuildingInfo reads a name from the stream,
 * creates the matching class here and calls its DeSerialize. The name, the tag checked there and
 * the field order must therefore stay in step.
 */
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransArmyTrain : TransIBuildingComponent
    {
        public int state;
        public string armyID;
        public int trainCount;
        /// <summary>
        /// Matches the tag TransBuildingInfo compares against when it decides to build this
        /// component.
        /// </summary>
        public override string GetName()
        {
            return "armytrain";
        }
        public override void DeSerialize(ProtocolStream reader)
        {
            // state travels as a single byte, so only 0 to 255 survive a round trip, and the cast
            // back to int never yields a negative number.
            this.state = (int)(reader.ReadByte());
            this.armyID = reader.ReadString16();
            this.trainCount = reader.ReadInt32();
        }

        public override void Serialize(ProtocolStream writer)
        {
            writer.WriteByte((byte)this.state);
            writer.WriteString16(this.armyID);
            writer.WriteInt32(this.trainCount);
        }
    }

    public class TransProduction : TransIBuildingComponent
    {
        public int state;
        public long resOutput;
        public long capacity;
        public bool isSpeedUp;
        public override string GetName()
        {
            return "production";
        }
        /// <summary>
        /// Field order is state byte, resOutput, capacity, isSpeedUp, and Serialize writes the same
        /// sequence.
        /// </summary>
        public override void DeSerialize(ProtocolStream reader)
        {
            this.state = (int)(reader.ReadByte());
            this.resOutput = reader.ReadInt64();
            this.capacity = reader.ReadInt64();
            this.isSpeedUp = reader.ReadBool();
        }

        public override void Serialize(ProtocolStream writer)
        {
            writer.WriteByte((byte)this.state);
            writer.WriteInt64(this.resOutput);
            writer.WriteInt64(this.capacity);
            writer.WriteBool(this.isSpeedUp);
        }
    }

    /// <summary>
    /// 发电所
    /// </summary>
    public class TransElectrical : TransIBuildingComponent
    {
        public int state;
        public long resOutput;
        public long capacity;
        public bool isSpeedUp;
        public byte escalator;	//发电机总数
        public override string GetName()
        {
            return "electrical";
        }
        public override void DeSerialize(ProtocolStream reader)
        {
            // Unlike the components that carry state as a byte, this one reads state as an Int32
            // and appends escalator as a byte after isSpeedUp.
            this.state = reader.ReadInt32();
            this.resOutput = reader.ReadInt64();
            this.capacity = reader.ReadInt64();
            this.isSpeedUp = reader.ReadBool();
            this.escalator = reader.ReadByte();
        }

        public override void Serialize(ProtocolStream writer)
        {
            // Writes state as an Int32 to mirror the read; switching only one side to a byte would
            // shift every later field.
            writer.WriteInt32(this.state);
            writer.WriteInt64(this.resOutput);
            writer.WriteInt64(this.capacity);
            writer.WriteBool(this.isSpeedUp);
            writer.WriteByte(this.escalator);
        }
    }

    public class TransDeal : TransIBuildingComponent
    {
        public int resetCDCost;
        public long resetCDTime;
        public override string GetName()
        {
            return "deal";
        }
        /// <summary>
        /// Has no state field; the body is just resetCDCost followed by resetCDTime.
        /// </summary>
        public override void DeSerialize(ProtocolStream reader)
        {
            this.resetCDCost = reader.ReadInt32();
            this.resetCDTime = reader.ReadInt64();
        }

        public override void Serialize(ProtocolStream writer)
        {
            writer.WriteInt32(this.resetCDCost);
            writer.WriteInt64(this.resetCDTime);
        }
    }

    public class TransResearch : TransIBuildingComponent
    {
        public int state;
        public string techID;
        public override string GetName()
        {
            return "research";
        }
        public override void DeSerialize(ProtocolStream reader)
        {
            this.state = (int)(reader.ReadByte());
            // techID follows the state byte; this body has no count or timing fields of its own.
            this.techID = reader.ReadString16();
        }

        public override void Serialize(ProtocolStream writer)
        {
            writer.WriteByte((byte)this.state);
            writer.WriteString16(this.techID);
        }
    }

    public class TransDefense : TransIBuildingComponent
    {
        public int state;
        public int value;
        public int totalValue;
        public override string GetName()
        {
            return "defense";
        }
        public override void DeSerialize(ProtocolStream reader)
        {
            // The state byte is followed by value and then totalValue, both as Int32.
            this.state = (int)(reader.ReadByte());
            this.value = reader.ReadInt32();
            this.totalValue = reader.ReadInt32();
        }

        public override void Serialize(ProtocolStream writer)
        {
            writer.WriteByte((byte)this.state);
            writer.WriteInt32(this.value);
            writer.WriteInt32(this.totalValue);
        }
    }
    public class TransWall : TransIBuildingComponent
    {
        public int state;
        public int value;
        public int totalValue;
        public override string GetName()
        {
            return "wall";
        }
        /// <summary>
        /// Same layout as TransDefense (state byte, value, totalValue), so only the tag written
        /// before the body tells the two apart on the wire.
        /// </summary>
        public override void DeSerialize(ProtocolStream reader)
        {
            this.state = (int)(reader.ReadByte());
            this.value = reader.ReadInt32();
            this.totalValue = reader.ReadInt32();
        }
        public override void Serialize(ProtocolStream writer)
        {
            writer.WriteByte((byte)this.state);
            writer.WriteInt32(this.value);
            writer.WriteInt32(this.totalValue);
        }
    }
}
