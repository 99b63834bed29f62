/*
 * Keeps a role's skills keyed by skill id and its skill points keyed by TransSkillType. Skills are
 * written without separate keys because each TransRoleSkill writes its id first, and that id
 * becomes the key again on reading.
 */
using System.Collections.Generic;
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransRoleSkillInfo
    {
        public Dictionary<string, TransRoleSkill> roleSkillDic = new Dictionary<string, TransRoleSkill>();
        public Dictionary<TransSkillType, int> skillPointDic = new Dictionary<TransSkillType, int>();

        public void DeSerialize(ProtocolStream reader)
        {
            int roleSkillCount = reader.ReadInt32();
            roleSkillDic.Clear();
            for (int i = 0; i < roleSkillCount; i++)
            {
                TransRoleSkill skill = new TransRoleSkill();
                skill.DeSerialize(reader);
                // Dictionary.Add throws if two skills share an id, so a stream with duplicate ids
                // fails here.
                roleSkillDic.Add(skill.skillID, skill);
            }

            int skillPointCount = reader.ReadInt32();
            skillPointDic.Clear();
            for(int i =0; i<skillPointCount; i++)
            {
                // Arguments are evaluated left to right, so the type byte is read before its Int32
                // point value, which matches the write order.
                skillPointDic.Add((TransSkillType)reader.ReadByte(), reader.ReadInt32());
            }
        }

        public void Serialize(ProtocolStream writer)
        {
            writer.WriteInt32(roleSkillDic.Count);
            foreach (KeyValuePair<string, TransRoleSkill> kvp in roleSkillDic)
            {
                kvp.Value.Serialize(writer);
            }

            writer.WriteInt32(skillPointDic.Count);
            foreach(KeyValuePair<TransSkillType, int> kvp in skillPointDic)
            {
                writer.WriteByte((byte)kvp.Key);
                writer.WriteInt32(kvp.Value);
            }
        }
    }
}
