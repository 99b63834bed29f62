/*
 * An army entry with an id, count and state plus an embedded timer, whose fields are written and
 * read right after the state byte.
 */
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransRoleArmy
    {
        public string ID;
        public int count;
        public TransArmyState state;
        /// <summary>
        /// Created up front so DeSerialize can fill it in place, at which point the timer derives
        /// its own isEnd.
        /// </summary>
        public TransBuildingTimer timer = new TransBuildingTimer();
        public void DeSerialize(ProtocolStream reader)
        {
            this.ID = reader.ReadString16();
            this.count = reader.ReadInt32();
            this.state = (TransArmyState)reader.ReadByte();
            this.timer.DeSerialize(reader);
        }

        public void Serialize(ProtocolStream writer)
        {
            writer.WriteString16(this.ID);
            writer.WriteInt32(this.count);
            writer.WriteByte((byte)this.state);
            this.timer.Serialize(writer);
        }
    }
}
