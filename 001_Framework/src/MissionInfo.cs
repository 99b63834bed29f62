/*
 * One task entry, read in wire order: String16 id, Int32 child branch, Int32 schedule and a byte
 * award state.
 */
using Framework;

public class MissionInfo
{
	public string missonId;

	public int childBranchId;

	public int schedule;

	public int awardState;

	public virtual void ReadFromNet(NetStream reader)
	{
		this.missonId = reader.ReadString16();
		this.childBranchId = (int)reader.ReadInt32();
		this.schedule = (int)reader.ReadInt32();
		this.awardState = reader.ReadByte();
	}
}
