/*
 * Reads one soldier tree's state: the tree id, remaining points, points per branch, and army
 * unlock entries keyed by army id.
 */
using Framework;
using System.Collections.Generic;

public class SoldierUnlockInfo
{
	public int treeID;

	public int leftPoints;

	public Dictionary<int, int> branchPointMapper = new Dictionary<int, int>();

	public Dictionary<string, InnerSoldierUnlockInfo> armyUnlockMapper = new Dictionary<string, InnerSoldierUnlockInfo>();

	/// <summary>
	/// Both maps use Add, so a repeated key throws, and reading again into an object that already
	/// holds entries fails on any key it already has.
	/// </summary>
	public virtual void ReadFromNet(NetStream reader)
	{
		this.treeID = (int)reader.ReadInt32();
		this.leftPoints = (int)reader.ReadInt32();
		int branchCount = (int)reader.ReadInt32();
		for (int i = 0; i < branchCount; i++)
		{
			// Arguments are evaluated left to right, so the first Int32 is the branch key and the
			// second is its points.
			this.branchPointMapper.Add((int)reader.ReadInt32(), (int)reader.ReadInt32());
		}
		int armyCount = (int)reader.ReadInt32();
		for (int i = 0; i < armyCount; i++)
		{
			InnerSoldierUnlockInfo innerSoldierUnlockInfo = new InnerSoldierUnlockInfo();
			innerSoldierUnlockInfo.ReadFromNet(reader);
			this.armyUnlockMapper.Add(innerSoldierUnlockInfo.armyID, innerSoldierUnlockInfo);
		}
	}
}
