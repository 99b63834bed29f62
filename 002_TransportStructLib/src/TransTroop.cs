/*
 * Holds one troop entry. On the wire, position comes before row and col, unlike the field order,
 * and both methods keep that sequence.
 */
using NetLibrary;
using NetLibrary.src;
using TransportStructLib;

namespace TransportStructLib
{
    public class TransTroop {
        public string armyFixedId;
        public long count;
        public int row;
        public int col;
        public string position;
        public void DeSerialize(ProtocolStream reader)
        {
            armyFixedId = reader.ReadString16();
            // count is read as an Int64, so it must be written with WriteInt64 to keep the later
            // fields aligned.
            count = reader.ReadInt64();
            position = reader.ReadString16();
            row = reader.ReadInt32();
            col = reader.ReadInt32();
        }
        public void Serialize(ProtocolStream writer)
        {
            writer.WriteString16(armyFixedId);
            writer.WriteInt64(count);
            writer.WriteString16(position);
            writer.WriteInt32(row);
            writer.WriteInt32(col);
        }
    }
}
