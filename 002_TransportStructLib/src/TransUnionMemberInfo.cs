/*
 * Defines TransUnionMemberInfo and the other record types that the union structures nest or list.
 * Every type writes its fields in a fixed positional order and reads them back in that same order,
 * and lists travel as an Int32 count followed by their elements. Nested records serialize inline:
 * a member holds a timer, a permission list and a TransMemberGift, which in turn holds
 * TransMemberGotGift entries. Every list reader in this file appends to the list it already holds
 * rather than clearing it first, so each instance is meant to be filled by one read.
 */
using System.Collections.Generic;
namespace TransportStructLib
{
	/// <summary>
	/// Wire layout: nine Int64 values, three strings, six Int32 values, two bytes, the donation
	/// timer, the counted permission strings and the gift block. DeSerialize mirrors that sequence
	/// exactly.
	/// </summary>
	public class TransUnionMemberInfo
	{
		public long joyId;
		public long unionId;
		public long score = 0;
		public long scienceDonationDaily = 0;
		public long scienceDonationWeekly = 0;
		public long scienceDonationRecord = 0;
		public long scoreDaily = 0;
		public long scoreWeekly = 0;
		public long scoreRecord = 0;
		public string name;
		public string officialName;
		public string iconName;
		public int level;
		public int donationState = 0;
		/// <summary>
		/// GetUnionLeader in TransUnionInfo returns the first member whose rank is 1.
		/// </summary>
		public int rank;
		public int coords;
		public int fight;
		public int sortIndex = 0;
		public byte iconType;//角色头像类型
		public byte iconID = 0;//角色头像序号
		public TransBuildingTimer donationTimer = new TransBuildingTimer();
		public List<string> permissionList = new List<string>();
		public TransMemberGift memberGift = new TransMemberGift();

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteInt64(joyId);
			writer.WriteInt64(unionId);
			writer.WriteInt64(score);
			writer.WriteInt64(scienceDonationDaily);
			writer.WriteInt64(scienceDonationWeekly);
			writer.WriteInt64(scienceDonationRecord);
			writer.WriteInt64(scoreDaily);
			writer.WriteInt64(scoreWeekly);
			writer.WriteInt64(scoreRecord);
			writer.WriteString16(name);
			writer.WriteString16(officialName);
			writer.WriteString16(iconName);
			writer.WriteInt32(level);
			writer.WriteInt32(donationState);
			writer.WriteInt32(rank);
			writer.WriteInt32(coords);
			writer.WriteInt32(fight);
			writer.WriteInt32(sortIndex);
			writer.WriteByte(iconType);
			writer.WriteByte(iconID);
			// Serialize swaps in a fresh timer when this one is null, but DeSerialize calls into
			// donationTimer directly, so it must be non-null before a read.
			if (donationTimer == null)
			{
				donationTimer = new TransBuildingTimer();
			}
			donationTimer.Serialize(writer);
			// Permission strings are counted and then written one by one; an empty list writes
			// just Int32 0.
			writer.WriteInt32(permissionList.Count);
			for (int i = 0; i < permissionList.Count; ++i)
			{
				writer.WriteString16(permissionList[i]);
			}
			// The gift block ends a member record, so any new member field must be added at the
			// same spot in both methods.
			memberGift.Serialize(writer);
		}

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			joyId = reader.ReadInt64();
			unionId = reader.ReadInt64();
			score = reader.ReadInt64();
			scienceDonationDaily = reader.ReadInt64();
			scienceDonationWeekly = reader.ReadInt64();
			scienceDonationRecord = reader.ReadInt64();
			scoreDaily = reader.ReadInt64();
			scoreWeekly = reader.ReadInt64();
			scoreRecord = reader.ReadInt64();
			name = reader.ReadString16();
			officialName = reader.ReadString16();
			iconName = reader.ReadString16();
			level = reader.ReadInt32();
			donationState = reader.ReadInt32();
			rank = reader.ReadInt32();
			coords = reader.ReadInt32();
			fight = reader.ReadInt32();
			sortIndex = reader.ReadInt32();
			iconType = reader.ReadByte();
			iconID = reader.ReadByte();
			donationTimer.DeSerialize(reader);
			// Entries are appended, so reading into an instance that already holds permissions
			// keeps the old ones ahead of the new ones.
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				permissionList.Add(reader.ReadString16());
			}
			memberGift.DeSerialize(reader);
		}
	}

	/// <summary>
	/// gotNum travels as its own value ahead of the gotGifts count and is not derived from
	/// gotGifts.Count here, so the two numbers can differ.
	/// </summary>
	public class TransMemberGift
	{
		public List<TransMemberGotGift> gotGifts = new List<TransMemberGotGift>();
		public int gotNum = 0;

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			// Read order is gotNum, then the list count, then the entries, matching Serialize.
			gotNum = reader.ReadInt32();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				TransMemberGotGift transMemberGotGift = new TransMemberGotGift();
				transMemberGotGift.DeSerialize(reader);
				gotGifts.Add(transMemberGotGift);
			}
		}

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteInt32(gotNum);
			writer.WriteInt32(gotGifts.Count);
			for (int i = 0; i < gotGifts.Count; ++i)
			{
				gotGifts[i].Serialize(writer);
			}
		}
	}

	/// <summary>
	/// A gift entry is an id string, a state byte and a counted list of strings.
	/// </summary>
	public class TransMemberGotGift
	{
		public string giftId;
		public byte giftState;
		public List<string> giftList = new List<string>();

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			giftId = reader.ReadString16();
			giftState = reader.ReadByte();
			// A count of zero reads no strings and leaves giftList as it was.
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				giftList.Add(reader.ReadString16());
			}
		}

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteString16(giftId);
			writer.WriteByte(giftState);
			writer.WriteInt32(giftList.Count);
			for (int i = 0; i < giftList.Count; ++i)
			{
				writer.WriteString16(giftList[i]);
			}
		}
	}

	/// <summary>
	/// Here iconType is an Int32 and iconId is a string, whereas TransUnionMemberInfo sends both
	/// icon fields as bytes. Each type's Read and Write widths must match its own layout.
	/// </summary>
	public class TransUnionApplyInfo
	{
		public long joyId;
		public string name;
		public int iconType;
		public string iconId;
		public int fight = 0;

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			joyId = reader.ReadInt64();
			name = reader.ReadString16();
			iconType = reader.ReadInt32();
			iconId = reader.ReadString16();
			fight = reader.ReadInt32();
		}

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteInt64(joyId);
			writer.WriteString16(name);
			writer.WriteInt32(iconType);
			writer.WriteString16(iconId);
			writer.WriteInt32(fight);
		}
	}

	/// <summary>
	/// helperSize is both a field and the list count on the wire. helperSizeTotal comes before it
	/// and helperMaxSize after the list, and both are independent values.
	/// </summary>
	public class TransUnionHelperInfo
	{
		public long id;
		public long joyId;
		public string name;
		public int iconType;
		public string iconId;
		public int city;
		public long buildingID;
		public long startTime;
		public string des;
		public List<string> helperUserList = new List<string>();
		public int helperSizeTotal = 0;
		public int helperSize = 0;
		public int helperMaxSize = 0;

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			id = reader.ReadInt64();
			joyId = reader.ReadInt64();
			name = reader.ReadString16();
			iconType = reader.ReadInt32();
			iconId = reader.ReadString16();
			city = reader.ReadInt32();
			buildingID = reader.ReadInt64();
			startTime = reader.ReadInt64();
			des = reader.ReadString16();
			helperSizeTotal = reader.ReadInt32();
			helperSize = reader.ReadInt32();
			// The loop runs helperSize times, so exactly that many ids are appended; a helperSize
			// of 0 reads none.
			for (int i = 0; i < helperSize; i++)
			{
				string userId = reader.ReadString16();
				helperUserList.Add(userId);
			}
			helperMaxSize = reader.ReadInt32();
		}

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteInt64(id);
			writer.WriteInt64(joyId);
			writer.WriteString16(name);
			writer.WriteInt32(iconType);
			writer.WriteString16(iconId);
			writer.WriteInt32(city);
			writer.WriteInt64(buildingID);
			writer.WriteInt64(startTime);
			writer.WriteString16(des);
			writer.WriteInt32(helperSizeTotal);
			writer.WriteInt32(helperSize);
			// The loop indexes helperUserList up to helperSize, so helperSize must not exceed
			// helperUserList.Count or the indexer throws ArgumentOutOfRangeException. List entries
			// past helperSize are not written; for example, helperSize 2 with three ids writes
			// only the first two.
			for (int i = 0; i < helperSize; i++)
			{
				writer.WriteString16(helperUserList[i]);
			}
			writer.WriteInt32(helperMaxSize);
		}
	}

	/// <summary>
	/// Layout is the id, a type byte, three strings and then four Int32 values, identical in both
	/// methods.
	/// </summary>
	public class TransUnionGoodsInfo
	{
		public string id;
		public byte type;
		public string name;
		public string icon;
		public string des;
		public int personPrice = 0;
		public int alliancePrice = 0;
		public int levelLimit;
		public int count;

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteString16(id);
			writer.WriteByte(type);
			writer.WriteString16(name);
			writer.WriteString16(icon);
			writer.WriteString16(des);
			writer.WriteInt32(personPrice);
			writer.WriteInt32(alliancePrice);
			writer.WriteInt32(levelLimit);
			writer.WriteInt32(count);
		}

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			id = reader.ReadString16();
			type = reader.ReadByte();
			name = reader.ReadString16();
			icon = reader.ReadString16();
			des = reader.ReadString16();
			personPrice = reader.ReadInt32();
			alliancePrice = reader.ReadInt32();
			levelLimit = reader.ReadInt32();
			count = reader.ReadInt32();
		}
	}

	/// <summary>
	/// des is declared but not on the wire. isLevelUp travels after nextLevelExp even though it is
	/// declared first, so the wire order follows the method bodies, not the field list.
	/// </summary>
	public class TransUnionScienceInfo
	{
        public bool isLevelUp = false;
		public string id;
		public string name;
		public string icon;
		public string des;
		public int level = 0;
		public int researchTime = 0;
		public long curExp = 0;
		public long nextLevelExp = 0;
		public int starCount = 0;
		/// <summary>
		/// Starts null, and both methods create it on first use, so the timer's bytes are always
		/// present on the wire.
		/// </summary>
		public TransBuildingTimer timer;

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			id = reader.ReadString16();
            name = reader.ReadString16();
            icon = reader.ReadString16();
            level = reader.ReadInt32();
            researchTime = reader.ReadInt32();
            curExp = reader.ReadInt64();
            nextLevelExp = reader.ReadInt64();
			isLevelUp = reader.ReadBool();
			starCount = reader.ReadInt32();
			// Created lazily so the first read has an object to fill; later reads reuse the same
			// timer.
			if (timer == null) {
				timer = new TransBuildingTimer();
			}
			timer.DeSerialize(reader);
		}

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteString16(id);
            writer.WriteString16(name);
            writer.WriteString16(icon);
            writer.WriteInt32(level);
            writer.WriteInt32(researchTime);
            writer.WriteInt64(curExp);
            writer.WriteInt64(nextLevelExp);
			writer.WriteBool(isLevelUp);
			writer.WriteInt32(starCount);
			if (timer == null) {
				timer = new TransBuildingTimer();
			}
			timer.Serialize(writer);
		}
	}

	public class TransUnionRecord
	{
		public enum TransRecordType{
			UNIONSHOP_SELF = 1, // 个人兑换
			UNIONSHOP_TEAM = 2, // 团队兑换
			// 联盟战报
			UNIONBATTLE_REPORT = 3,
			// 玩家出售
			UNION_PLAYER_SELL = 4,
			UNION_GENERAL_RECORD = 5 // 通用的联盟记录
		}
		public TransRecordType recordType;
		public byte color;//记录文字颜色
		public string stringcontentID;
		/// <summary>
		/// paramsList is a single string on the wire, not a counted list.
		/// </summary>
		public string paramsList;
		public long time;

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			// The Int32 is cast straight to the enum, so a value outside 1 to 5, including 0, is
			// kept as an unnamed TransRecordType rather than rejected.
			recordType = (TransRecordType)reader.ReadInt32();
			color = reader.ReadByte();
			stringcontentID = reader.ReadString16();
			paramsList = reader.ReadString16();
			time = reader.ReadInt64();
		}

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteInt32((int)recordType);
			writer.WriteByte(color);
			writer.WriteString16(stringcontentID);
			writer.WriteString16(paramsList);
			writer.WriteInt64(time);
		}
	}

	public class TransUnionLandInfo
	{
		public bool isMain = false;
		public int position;
		public string dataKey;
		public List<TransUnionBuilding> unionBuildList = new List<TransUnionBuilding>();

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
        {
            isMain = reader.ReadBool();
            position = reader.ReadInt32();
            dataKey = reader.ReadString16();
            // For example, a land with two buildings reads a bool, an Int32 and a string, then
            // Int32 2, then two building records, each consumed by TransUnionBuilding.DeSerialize.
            int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i) {
				TransUnionBuilding unionBuilding = new TransUnionBuilding();
				unionBuilding.DeSerialize(reader);
				unionBuildList.Add(unionBuilding);
			}
		}

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteBool(isMain);
			writer.WriteInt32(position);
            writer.WriteString16(dataKey);
			writer.WriteInt32(unionBuildList.Count);
			for (int i = 0; i < unionBuildList.Count; ++i)
			{
				unionBuildList[i].Serialize(writer);
			}
		}
	}

	/// <summary>
	/// Layout: two Int64 values, six Int32 values, eight strings, two icon bytes, the apply flag
	/// and a counted list of Int64 ids.
	/// </summary>
	public class TransUnionBriefInfo
	{
		public long unionId;
		public long attack = 0;
		public int unionPosition = 0;
		public int memberSize = 0;
		public int maxSize = 0;
		public int level;
		public int recruitLimitLevel = 0;
		public int recruitLimitFight = 0;
		public string name;
		public string shortName;
		public string language;
		public string iconName;
		public string commadName;
		public string icon;
		public string unionNotice;
		public string recruitCondition;
		public byte iconType = 0;
		public byte iconId = 0;
		public bool isApply = false;
		public List<long> applyUserIDList = new List<long>();

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			unionId = reader.ReadInt64();
			attack = reader.ReadInt64();
			unionPosition = reader.ReadInt32();
			memberSize = reader.ReadInt32();
			maxSize = reader.ReadInt32();
			level = reader.ReadInt32();
			recruitLimitLevel = reader.ReadInt32();
			recruitLimitFight = reader.ReadInt32();
			name = reader.ReadString16();
			shortName = reader.ReadString16();
			language = reader.ReadString16();
			iconName = reader.ReadString16();
			commadName = reader.ReadString16();
			icon = reader.ReadString16();
			unionNotice = reader.ReadString16();
			recruitCondition = reader.ReadString16();
			iconType = reader.ReadByte();
			iconId = reader.ReadByte();
			// isApply is sent as its own flag and is not computed from applyUserIDList here.
			isApply = reader.ReadBool();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				applyUserIDList.Add(reader.ReadInt64());
			}
		}

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteInt64(unionId);
			writer.WriteInt64(attack);
			writer.WriteInt32(unionPosition);
			writer.WriteInt32(memberSize);
			writer.WriteInt32(maxSize);
			writer.WriteInt32(level);
			writer.WriteInt32(recruitLimitLevel);
			writer.WriteInt32(recruitLimitFight);
			writer.WriteString16(name);
			writer.WriteString16(shortName);
			writer.WriteString16(language);
			writer.WriteString16(iconName);
			writer.WriteString16(commadName);
			writer.WriteString16(icon);
			writer.WriteString16(unionNotice);
			writer.WriteString16(recruitCondition);
			writer.WriteByte(iconType);
			writer.WriteByte(iconId);
			writer.WriteBool(isApply);
			writer.WriteInt32(applyUserIDList.Count);
			for (int i = 0; i < applyUserIDList.Count; ++i)
			{
				writer.WriteInt64(applyUserIDList[i]);
			}
		}
	}

	/// <summary>
	/// Wire order is type, state, maxArmyCount, the target member, the timer and then the counted
	/// attack list.
	/// </summary>
	public class TransUnionBattleInfo
	{
		public int type;
		public int state;
		public int maxArmyCount = 0;
		public TransUnionTargetMember targetMember = new TransUnionTargetMember();
		public TransBuildingTimer timer = new TransBuildingTimer();
		public List<TransArmyGridMember> attackList = new List<TransArmyGridMember>();

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			type = reader.ReadInt32();
			state = reader.ReadInt32();
			maxArmyCount = reader.ReadInt32();
			targetMember.DeSerialize(reader);
			// The timer comes from the field initializer and is read into directly; only Serialize
			// replaces a null timer.
			timer.DeSerialize(reader);
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				TransArmyGridMember transArmyGridMember = new TransArmyGridMember();
				transArmyGridMember.DeSerialize(reader);
				attackList.Add(transArmyGridMember);
			}
		}

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteInt32(type);
			writer.WriteInt32(state);
			writer.WriteInt32(maxArmyCount);
			targetMember.Serialize(writer);
			if (timer == null)
			{
				timer = new TransBuildingTimer();
			}
			timer.Serialize(writer);
			// An empty attackList still writes its Int32 0 count, so the reader knows no entries
			// follow.
			writer.WriteInt32(attackList.Count);
			for (int i = 0; i < attackList.Count; ++i)
			{
				attackList[i].Serialize(writer);
			}
		}
	}

	public class TransArmyGridMember
	{
		/// <summary>
		/// type is read and written before both troop records, and neither method branches on it,
		/// so each entry always carries a garrison troop and an expedition troop.
		/// </summary>
		public int type = 0;
		public TransWorldTroop garrisonInfo = new TransWorldTroop();
		public TransWorldExpeditionTroop epeditionQueueInfo = new TransWorldExpeditionTroop();

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			type = reader.ReadInt32();
			garrisonInfo.DeSerialize(reader);
			epeditionQueueInfo.DeSerialize(reader);
		}

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteInt32(type);
			garrisonInfo.Serialize(writer);
			epeditionQueueInfo.Serialize(writer);
		}
	}

	public class TransUnionTargetMember
	{
		public int type;
		public TransPlayerInfo playerInfo = new TransPlayerInfo();

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			type = reader.ReadInt32();
			// The player record follows immediately after type. Its length is whatever
			// TransPlayerInfo writes, so this layout depends on that type's format.
			playerInfo.DeSerialize(reader);
		}

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteInt32(type);
			playerInfo.Serialize(writer);
		}
	}
}
