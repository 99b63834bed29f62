/*
 * Describes one role skill and its optional timer. The timer block is on the wire only when the
 * skill state is not normal, and both methods test the same condition so that reads and writes
 * stay aligned.
 */
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransRoleSkill
    {
        public string skillID;
        public int skillLevel;
        public int skillType;
        public TransSkillState skillState;
        public TransBuildingTimer timer = new TransBuildingTimer();

        public void DeSerialize(ProtocolStream reader)
        {
            skillID = reader.ReadString16();
            skillLevel = reader.ReadInt32();
            skillType = reader.ReadByte();
            skillState = (TransSkillState)reader.ReadByte();

            if (!skillState.Equals(TransSkillState.normal))
            {
                timer.DeSerialize(reader);
                // Set after the timer is read, so the skill id becomes its type regardless of what
                // the timer's DeSerialize filled in.
                timer.type = skillID;
            }
        }

        public void Serialize(ProtocolStream writer)
        {
            writer.WriteString16(skillID);
            writer.WriteInt32(skillLevel);
            writer.WriteByte((byte)skillType);
            writer.WriteByte((byte)skillState);
            if (!skillState.Equals(TransSkillState.normal))
            {
                timer.Serialize(writer);
            }
        }
    }
}
