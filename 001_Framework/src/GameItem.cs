/*
 * One inventory entry: a database id, an item id, a count and a type, plus an equip state and buff
 * and material lists.
 */
using System.Collections.Generic;
using Framework;

public class GameItem
{
	public bool isNewAdd = false;

	public long databaseId;

	public string id;

	public long count;

	public ZaldeVexConst.ItemType itemType;

	public ZaldeVexConst.EquipState equipState;

	public List<EquipmentBuff> currentBuffList = new List<EquipmentBuff>();

	public List<EquipmentBuff> nextBuffList = new List<EquipmentBuff>();

	public List<string> upgradeMaterialList = new List<string>();

	public GameItem()
	{
	}

	public GameItem(long databaseId, string id, long count, ZaldeVexConst.ItemType itemType)
	{
		this.databaseId = databaseId;
		this.id = id;
		this.count = count;
		this.itemType = itemType;
	}

	/// <summary>
	/// Reads only the four core fields; equip state, buff lists, materials and isNewAdd keep their
	/// values.
	/// </summary>
	public virtual void ReadFromNet(NetStream reader)
	{
		this.databaseId = reader.ReadInt64();
		this.id = reader.ReadString16();
		this.count = reader.ReadInt64();
		this.itemType = (ZaldeVexConst.ItemType)reader.ReadByte();
	}

	/// <summary>
	/// Copies the four core fields and equipState. The copy gets fresh empty lists and isNewAdd
	/// false, so it shares no list with the source.
	/// </summary>
	public GameItem Copy()
	{
		return new GameItem(this.databaseId, this.id, this.count, this.itemType)
		{
			equipState = this.equipState
		};
	}
}
