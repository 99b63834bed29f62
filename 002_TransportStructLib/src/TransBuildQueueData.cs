/*
 * One entry of a city's build queue: a timer type string, three longs named start, last and now,
 * and the building's database id, written and read in the same field order.
 */
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransBuildQueueData
    {
        public string timerType;
        public long start;
        public long last;
        public long now;
        public long buildingDataBaseID;
        /// <summary>
        /// TransCityInfo.DeSerialize reads these five fields inline in this same order, so a change
        /// here must be matched there.
        /// </summary>
        public void DeSerialize(ProtocolStream reader)
        {
            this.timerType = reader.ReadString16();
            this.start = reader.ReadInt64();
            this.last = reader.ReadInt64();
            this.now = reader.ReadInt64();
            this.buildingDataBaseID = reader.ReadInt64();
        }

        public void Serialize(ProtocolStream writer)
        {
            writer.WriteString16(this.timerType);
            writer.WriteInt64(this.start);
            writer.WriteInt64(this.last);
            writer.WriteInt64(this.now);
            writer.WriteInt64(this.buildingDataBaseID);
        }
    }
}
