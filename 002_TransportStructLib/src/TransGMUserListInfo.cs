/*
 * Moves a list of per-user records across the protocol stream. TransGMUserListInfo writes an Int32
 * count and then each TransGMUserInfo in list order. Reading clears the list and rebuilds it from
 * that count. Each TransGMUserInfo writes its nineteen fields in one positional order with no
 * tags, so its Serialize and DeSerialize must always change together.
 */
using System.Collections.Generic;
namespace TransportStructLib
{
	public class TransGMUserListInfo
	{
		public List<TransGMUserInfo> gmUserInfos = new List<TransGMUserInfo>();

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			// The count goes first so the reader knows how many records follow; an empty list
			// writes only Int32 0.
			writer.WriteInt32(gmUserInfos.Count);
			for (int i = 0; i < gmUserInfos.Count; i++)
			{
				gmUserInfos[i].Serialize(writer);
			}
		}

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			// Clearing first means a reused instance ends up holding exactly the records in the
			// stream, and a count of zero leaves it empty.
			gmUserInfos.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				TransGMUserInfo gmUserInfo = new TransGMUserInfo();
				gmUserInfo.DeSerialize(reader);
				gmUserInfos.Add(gmUserInfo);
			}
		}
	}

	public class TransGMUserInfo
	{
		public long uid;
		public bool online = false;
		public int lastPayTime = 0;
		public long total = 0;
		public long gold;
		public long bigEndTime;
		public long smallEndTime;
		public int lastLoginTime = 0;
		public int lastChatTime = 0;
		public long total24 = 0;
		public int loginTime = 0;
		public int chatCount = 0;
		public int collect = 0;
		public int monst = 0;
		public int occCount = 0;
		public int donate = 0;
		public int mass = 0;
		public int attack = 0;
		public int attacked = 0;

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			// Bool, Int32 and Int64 values interleave here, so each field's Write call must match
			// the Read call at the same position in DeSerialize.
			writer.WriteInt64(uid);
			writer.WriteBool(online);
			writer.WriteInt32(lastPayTime);
			writer.WriteInt64(total);
			writer.WriteInt64(gold);
			writer.WriteInt64(bigEndTime);
			writer.WriteInt64(smallEndTime);
			writer.WriteInt32(lastLoginTime);
			writer.WriteInt32(lastChatTime);
			writer.WriteInt64(total24);
			writer.WriteInt32(loginTime);
			writer.WriteInt32(chatCount);
			writer.WriteInt32(collect);
			writer.WriteInt32(monst);
			writer.WriteInt32(occCount);
			writer.WriteInt32(donate);
			writer.WriteInt32(mass);
			writer.WriteInt32(attack);
			writer.WriteInt32(attacked);
		}

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			uid = reader.ReadInt64();
			online = reader.ReadBool();
			lastPayTime = reader.ReadInt32();
			total = reader.ReadInt64();
			gold = reader.ReadInt64();
			bigEndTime = reader.ReadInt64();
			smallEndTime = reader.ReadInt64();
			lastLoginTime = reader.ReadInt32();
			lastChatTime = reader.ReadInt32();
			total24 = reader.ReadInt64();
			loginTime = reader.ReadInt32();
			chatCount = reader.ReadInt32();
			collect = reader.ReadInt32();
			monst = reader.ReadInt32();
			occCount = reader.ReadInt32();
			donate = reader.ReadInt32();
			mass = reader.ReadInt32();
			attack = reader.ReadInt32();
			attacked = reader.ReadInt32();
		}

		public override string ToString()
		{
			// Short label of uid and total joined by a colon; for example, uid 42 and total 300
			// give "42:300".
			return uid + ":" + total;
		}
	}
}
