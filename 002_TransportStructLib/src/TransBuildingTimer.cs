/*
 * A countdown timer sent as a type string and three longs. Whether it has finished is derived on
 * reading rather than transmitted.
 */
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransBuildingTimer
    {
        public bool isEnd=false;
        public string type;
        public long start;
        public long last;
        public long now;
        public void DeSerialize(ProtocolStream reader)
        {
            this.type = reader.ReadString16();
            this.start = reader.ReadInt64();
            this.last = reader.ReadInt64();
            this.now = reader.ReadInt64();
            // With start 1000 and last 500 the end is 1500, so now 1500 sets isEnd true and now
            // 1499 leaves it false. Serialize does not write isEnd.
            this.isEnd = (this.now >= this.start + this.last);
        }

        public void Serialize(ProtocolStream writer)
        {
            writer.WriteString16(this.type);
            writer.WriteInt64(this.start);
            writer.WriteInt64(this.last);
            writer.WriteInt64(this.now);
        }
    }
}
