/*
 * Reads one army's unlock entry: its army id and an Int32 level.
 */
using Framework;

public class InnerSoldierUnlockInfo
{
	public string armyID;

	public int level;

	public virtual void ReadFromNet(NetStream reader)
	{
		this.armyID = reader.ReadString16();
		this.level = (int)reader.ReadInt32();
	}
}
