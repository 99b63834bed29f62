/*
 * Moves VIP level, experience, state and a timer: two single bytes around an Int32, then the
 * timer's own fields.
 */
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransVipInfo 
    {
        public byte level;
        public int exp;
        public byte state;

        public TransBuildingTimer time = new TransBuildingTimer();

        public void DeSerialize(ProtocolStream reader)
        {
            level = reader.ReadByte();
            exp = reader.ReadInt32();
            state = reader.ReadByte();
            // Each read puts a new timer in the field, so code still holding the old time object
            // does not see the new values.
            TransBuildingTimer timer = new TransBuildingTimer();
            timer.DeSerialize(reader);
            time = timer;
        }
        public void Serialize(ProtocolStream writer)
        {
           writer.WriteByte(level);
           writer.WriteInt32(exp);
           writer.WriteByte(state);
           time.Serialize(writer);
        }
    }
}
