/*
 * Describes a union building: five strings, integer sizes and levels, a type and a state enum each
 * sent as Int32, and a nested timer. Serialize and DeSerialize walk the same order, with position
 * placed after the five strings rather than where it is declared.
 */
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransUnionBuilding
    {
        public string id;
        public string fixedID;
        public string name;
        public string icon;
        public string contructionPrefab;
        public int maxLevel;
        public int level;
        public int rangeX;
        public int rangeY;
        public int costScores;
        public int constructionSize;
        public TransUBuildingType buildType;
        public TransUBuildingState buildState;
        public TransBuildingTimer timer = new TransBuildingTimer();

        /// <summary>
        /// Stays -1 until it is set or read from the stream.
        /// </summary>
        public int position = -1;

        public void Serialize(ProtocolStream writer)
        {
            writer.WriteString16(this.id);
            writer.WriteString16(this.fixedID);
            writer.WriteString16(this.name);
            writer.WriteString16(this.icon);
            writer.WriteString16(this.contructionPrefab);
            writer.WriteInt32(this.position);
            writer.WriteInt32(this.maxLevel);
            writer.WriteInt32(this.level);
            writer.WriteInt32(this.rangeX);
            writer.WriteInt32(this.rangeY);
            writer.WriteInt32(this.costScores);
            writer.WriteInt32(this.constructionSize);
            // Enums are written as Int32 rather than a byte, so their full numeric value is kept.
            writer.WriteInt32((int)this.buildType);
            writer.WriteInt32((int)this.buildState);
            // A null timer is replaced with a new one so that a timer body is always present for
            // DeSerialize to read.
            if (this.timer == null)
            {
                this.timer = new TransBuildingTimer();
            }
            this.timer.Serialize(writer);
        }

        public void DeSerialize(ProtocolStream reader)
        {
            this.id = reader.ReadString16();
            this.fixedID = reader.ReadString16();
            this.name = reader.ReadString16();
            this.icon = reader.ReadString16();
            this.contructionPrefab = reader.ReadString16();
            this.position = reader.ReadInt32();
            this.maxLevel = reader.ReadInt32();
            this.level = reader.ReadInt32();
            this.rangeX = reader.ReadInt32();
            this.rangeY = reader.ReadInt32();
            this.costScores = reader.ReadInt32();
            this.constructionSize = reader.ReadInt32();
            this.buildType = (TransUBuildingType)reader.ReadInt32();
            this.buildState = (TransUBuildingState)reader.ReadInt32();
            // Fills the existing timer, which the field initializer creates, and this also
            // recomputes its isEnd.
            this.timer.DeSerialize(reader);
        }

        /// <summary>
        /// Members are numbered from 0, Lock = 0 through Using = 9, and that number is what the
        /// Int32 on the wire carries.
        /// </summary>
        public enum TransUBuildingState
        {
            Lock,
            Saving,
            Resfresh,
            Gathering,
            Defense,
            LevelUp,
            Construction,
            DisCard,
            CanBuild,
            Using
        }

        /// <summary>
        /// Numbering starts at 6, so SuperMine is 7, DefenseBuilding 8 and SpecialBuilding 9, and a
        /// wire value of 6 reads back as Depot.
        /// </summary>
        public enum TransUBuildingType
        {
            Depot = 6,
            SuperMine,
            DefenseBuilding,
            SpecialBuilding
        }
    }
}
