/*
 * Carries stamina figures in a fixed order: three Int32 values, the isCanBuy byte, then the Int64
 * staminaResumeSpeed. DeSerialize reads exactly what Serialize writes.
 */
using NetLibrary.src;
using NetLibrary;
namespace TransportStructLib
{
    public class TransStamina 
    {
        public int currentStamina;
        public int bugTimes;
        public int maxTimes;
        public byte isCanBuy;
        public long staminaResumeSpeed;

        public void DeSerialize(ProtocolStream reader)
        {
            currentStamina = reader.ReadInt32();
            bugTimes = reader.ReadInt32();
            maxTimes = reader.ReadInt32();
            // isCanBuy stays a raw byte rather than a bool, so any value from 0 to 255 passes
            // through unchanged.
            isCanBuy = reader.ReadByte();
            staminaResumeSpeed = reader.ReadInt64();
        }
        public void Serialize(ProtocolStream writer)
        {
            writer.WriteInt32(currentStamina);
            writer.WriteInt32(bugTimes);
            writer.WriteInt32(maxTimes);
            writer.WriteByte(isCanBuy);
            writer.WriteInt64(staminaResumeSpeed);
        }
    }
}
