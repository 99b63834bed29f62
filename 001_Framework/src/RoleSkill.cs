/*
 * One role skill read from the stream; any state other than normal carries a timer.
 */
using Framework;

public class RoleSkill
{
	public string skillID;

	public int skillLevel;

	public int skillType;

	public SkillState skillState;

	public BuildingTimer timer = new BuildingTimer();

	public virtual void ReadFromNet(NetStream reader)
	{
		this.skillID = reader.ReadString16();
		this.skillLevel = (int)reader.ReadInt32();
		this.skillType = (int)reader.ReadByte();
		this.skillState = (SkillState)reader.ReadByte();
		// The timer is tagged with the skill id and registered with TimerManager. For a normal
		// skill no timer data is read and timer is left unchanged.
		if (this.skillState != SkillState.normal)
		{
			this.timer.ReadFromNet(reader);
			this.timer.type = this.skillID;
			TimerManager.SetNoBuildingTimer(this.timer, "");
		}
	}
}
