/*
 * Holds one ranking page: the player's own rank, a count and the member entries. Each entry starts
 * with a uid, and the union names follow only when haveUnion is 1.
 */
using Framework;
using System.Collections.Generic;

public class Rank
{
	public class Member
	{
		public long uid;

		public string name;

		public byte iconType;

		public byte iconId;

		public string iconName;

		public int haveUnion;

		public string unionName;

		public string unionShortName;

		public int value;
	}

	public List<Member> members = new List<Member>();

	public int myRank;

	public int sumNum;

	/// <summary>
	/// Reads sumNum entries and appends them to members, which is not cleared here. An entry whose
	/// uid is 0 stops reading right after the uid and adds no member, so members can be shorter
	/// than sumNum.
	/// </summary>
	public void ReadFromNet(NetStream reader)
	{
		this.myRank = (int)reader.ReadInt32();
		this.sumNum = (int)reader.ReadInt32();
		for (int i = 0; i < this.sumNum; i++)
		{
			Rank.Member member = new Rank.Member();
			member.uid = reader.ReadInt64();
			if (member.uid == 0L)
			{
				continue;
			}
			member.name = reader.ReadString16();
			member.iconType = reader.ReadByte();
			member.iconId = reader.ReadByte();
			member.iconName = reader.ReadString16();
			member.haveUnion = (int)reader.ReadInt32();
			if (member.haveUnion == 1)
			{
				member.unionName = reader.ReadString16();
				member.unionShortName = reader.ReadString16();
			}
			member.value = (int)reader.ReadInt32();
			this.members.Add(member);
		}
	}
}
