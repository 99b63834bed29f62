/*
 * Holds one union ranking page: the player's rank, a count, and union entries with names, icon,
 * leader name and a long value.
 */
using Framework;
using System.Collections.Generic;

public class UnionRank
{
	public class Member
	{
		public long uid;

		public string unionName;

		public string shortName;

		public string iconName;

		public string unionMasterName;

		public long value;
	}

	public List<Member> members = new List<Member>();

	public int myRank;

	public int sumNum;

	/// <summary>
	/// Appends to members without clearing it. An entry with uid 0 ends right after the uid and
	/// adds nothing, so members may be shorter than sumNum.
	/// </summary>
	public void ReadFromNet(NetStream reader)
	{
		this.myRank = (int)reader.ReadInt32();
		this.sumNum = (int)reader.ReadInt32();
		for (int i = 0; i < this.sumNum; i++)
		{
			UnionRank.Member member = new UnionRank.Member();
			member.uid = reader.ReadInt64();
			if (member.uid == 0L)
			{
				continue;
			}
			member.unionName = reader.ReadString16();
			member.shortName = reader.ReadString16();
			member.iconName = reader.ReadString16();
			member.unionMasterName = reader.ReadString16();
			member.value = reader.ReadInt64();
			this.members.Add(member);
		}
	}
}
