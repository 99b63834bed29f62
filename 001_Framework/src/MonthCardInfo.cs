/*
 * Describes two month cards, big and small, each with a name, days, reward, gold, a can-receive
 * value and a description. ReadFromNet reads the big card's six fields, then the small card's six
 * in the same order.
 */
using Framework;

public class MonthCardInfo
{
	public string bigName;
	public int bigDays;
	public int bigReward;
	public int bigGold;
	public int bigCanReceive;
	public string bigDesc;
	public string smallName;
	public int smallDays;
	public int smallReward;
	public int smallGold;
	public int smallCanReceive;
	public string smallDesc;
	public virtual void ReadFromNet(NetStream reader)
	{
		this.bigName = reader.ReadString16();
		this.bigDays = (int)reader.ReadInt32();
		this.bigReward = (int)reader.ReadInt32();
		this.bigGold = (int)reader.ReadInt32();
		this.bigCanReceive = (int)reader.ReadInt32();
		this.bigDesc = reader.ReadString16();

		// The small card follows immediately with the same layout.
		this.smallName = reader.ReadString16();
		this.smallDays = (int)reader.ReadInt32();
		this.smallReward = (int)reader.ReadInt32();
		this.smallGold = (int)reader.ReadInt32();
		this.smallCanReceive = (int)reader.ReadInt32();
		this.smallDesc = reader.ReadString16();
	}
}
