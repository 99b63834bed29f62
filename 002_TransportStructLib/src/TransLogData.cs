/*
 * A tag and message pair sent with the 32 string methods instead of the 16 ones the other records
 * use, so both sides must use the same variant.
 */
using NetLibrary.src;

namespace TransportStructLib
{
    public class TransLogData
    {
        public string tag;

        public string message;

        public void Serialize(ProtocolStream writer)
        {
            writer.WriteString32(tag);
            writer.WriteString32(message);
        }

        public void DeSerialize(ProtocolStream reader)
        {
            this.tag = reader.ReadString32();
            this.message = reader.ReadString32();
        }
    }
}
