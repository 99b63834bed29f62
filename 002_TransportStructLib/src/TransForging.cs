/*
 * Sends a forging component's state and equipment id: the enum goes out as one byte, followed by
 * the id string, and DeSerialize reads them back in that order.
 */
using NetLibrary;
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransForging : TransIBuildingComponent
    {
        public enum ForginState 
        {
            free,             
            upgrading,         
            upgradeCompleted,   
            upgradeSuccess,    
            upgradeFailed      
        }
        public ForginState state;
        public string equipmentId;
        public override string GetName()
        {
            return "forging";
        }
        public override void DeSerialize(ProtocolStream reader)
        {
            // The cast accepts any byte, so values above 4 give a ForginState with no named
            // member.
            state = (ForginState)reader.ReadByte();
            equipmentId = reader.ReadString16();

        }
        public override void Serialize(ProtocolStream writer)
        {
            writer.WriteByte((byte)((int)state));
            writer.WriteString16(equipmentId);
        }
    }
}
