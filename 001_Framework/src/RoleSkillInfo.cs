/*
 * Keeps skill points per SkillType and role skills by skill id.
 */
using Framework;
using System.Collections.Generic;

public class RoleSkillInfo
{
	public Dictionary<SkillType, int> skillPointDic = new Dictionary<SkillType, int>();

	public Dictionary<string, RoleSkill> roleSkillDic = new Dictionary<string, RoleSkill>();

	/// <summary>
	/// Reads one type-and-points pair per call. Add throws if that type is already present, so
	/// Clear must run before a full re-read.
	/// </summary>
	public virtual void ReadSkillPointFromNet(NetStream reader)
	{
		this.skillPointDic.Add((SkillType)reader.ReadByte(), (int)reader.ReadInt32());
	}

	public void Clear()
	{
		this.skillPointDic.Clear();
		this.roleSkillDic.Clear();
	}

	public bool TryGetRoleSkillWithSkillID(string skillID, out RoleSkill roleSkill)
	{
		return this.roleSkillDic.TryGetValue(skillID, out roleSkill);
	}
}
