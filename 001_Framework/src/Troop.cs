/*
 * One troop entry: army id, count and grid position, convertible to an ExpeditionSoldier.
 */
using System;
using Framework;

public class Troop
{
	public string armyFixedId;

	public long count;

	public int row;

	public int col;

	public string position;

	public virtual void ReadFromNet(NetStream reader)
	{
		this.armyFixedId = reader.ReadString16();
		this.count = reader.ReadInt64();
		this.position = reader.ReadString16();
		// "3,4" gives row 3 and column 4. A string without exactly two parts leaves row and col
		// unchanged, and a non-numeric part makes int.Parse throw.
		string[] array = this.position.Split(",".ToCharArray());
		if (array.Length == 2)
		{
			this.row = (int)int.Parse(array[0]);
			this.col = (int)int.Parse(array[1]);
		}
	}

	/// <summary>
	/// The count is cast from long to int.
	/// </summary>
	public ExpeditionSoldier ToExpeditionSoldier()
	{
		return new ExpeditionSoldier
		{
			soldierFixedId = this.armyFixedId,
			soldierCount = (int)this.count,
			soldierRow = this.row,
			soldierCol = this.col
		};
	}
}
