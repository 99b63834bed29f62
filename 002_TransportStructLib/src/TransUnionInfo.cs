/*
 * Holds one union's full state, but only part of it crosses the stream. The wire carries scalar
 * header fields, then mainCityID, then three counted lists: members, recommended unions and battle
 * entries. The other collections, such as applyInfoList, scienceList, rankNameDic or
 * unionLandList, are neither written nor read here and keep whatever values they already hold.
 * DeSerialize reads in exactly the order Serialize writes and hands each list element to its own
 * type's DeSerialize. GetUnionLeader searches memberList, so it only finds a leader once that list
 * has been filled.
 */
using System.Collections.Generic;
namespace TransportStructLib
{
    public class TransUnionInfo
    {
		public long unionId;
        public string unionName;
        public string shortName;
        public int position;
        public int target = 0;
        public string language;
        public string flagIcon;
        public string notice;
        public string innerNotice;
        public int level = -1;
        public long donation = 0;
        public long fight = 0;
        public int maxSize = 0;
        public string recruitCondition;
        public int recruitLimitLevel = 0;
        public int recruitLimitFight = 0;

        public int NPCCityLevel = 0;
        public int UnionWarehouseLevel = 0;
        public TransUnionGiftSet unionGiftSet = new TransUnionGiftSet();
        public string mainCityID;
        public List<KeyValuePair<string, int>> occupiedCitys = new List<KeyValuePair<string, int>>();
        public List<TransUnionMemberInfo> memberList = new List<TransUnionMemberInfo>();
        public List<TransUnionApplyInfo> applyInfoList = new List<TransUnionApplyInfo>();
        public List<TransUnionHelperInfo> helperInfoList = new List<TransUnionHelperInfo>();
        public List<TransUnionHelperInfo> myselfHelperList = new List<TransUnionHelperInfo>();
        public List<TransUnionGoodsInfo> gotGoodsList = new List<TransUnionGoodsInfo>();
        public List<TransUnionScienceInfo> scienceList = new List<TransUnionScienceInfo>();
        public Dictionary<string, List<int>> scienceDonationDict = new Dictionary<string, List<int>>();
        public Dictionary<int, string> rankNameDic = new Dictionary<int, string>();
		public List<TransUnionRecord> unionBuyRecordList = new List<TransUnionRecord>();
		public List<TransUnionRecord> memberBuyRecordList = new List<TransUnionRecord>();
		public List<TransUnionMemberInfo> donationDayRankList = new List<TransUnionMemberInfo>();
		public List<TransUnionMemberInfo> donationWeekRankList = new List<TransUnionMemberInfo>();
		public List<TransUnionMemberInfo> donationHistoryRankList = new List<TransUnionMemberInfo>();
		public List<TransUnionLandInfo> unionLandList = new List<TransUnionLandInfo>();
		public List<TransUnionBriefInfo> recommendUnionList = new List<TransUnionBriefInfo>();
		public List<TransUnionBattleInfo> battleInfoList = new List<TransUnionBattleInfo>();
        public void Serialize(NetLibrary.src.ProtocolStream writer)
        {
            // Adding a wire field means inserting the write here and the matching read in
            // DeSerialize at the same position; a mismatch misaligns everything after it.
            writer.WriteInt64(unionId);
            writer.WriteString16(unionName);
            writer.WriteString16(shortName);
            writer.WriteInt32(position);
            writer.WriteInt32(target);
            writer.WriteString16(language);
            writer.WriteString16(flagIcon);
            writer.WriteString16(notice);
            writer.WriteString16(innerNotice);
            writer.WriteInt32(level);
            writer.WriteInt64(donation);
            writer.WriteInt64(fight);
            writer.WriteInt32(maxSize);
            writer.WriteString16(recruitCondition);
            writer.WriteInt32(recruitLimitLevel);
            writer.WriteInt32(recruitLimitFight);
            writer.WriteInt32(NPCCityLevel);
            writer.WriteInt32(UnionWarehouseLevel);
            writer.WriteString16(mainCityID);
            // Each member record carries its own nested timer, permission list and gift block, so
            // this count must equal the number of member records that follow.
            writer.WriteInt32(memberList.Count);
			for (int i = 0; i < memberList.Count;i++ )
            {
                memberList[i].Serialize(writer);
            }
            writer.WriteInt32(recommendUnionList.Count);
			for (int i = 0; i < recommendUnionList.Count; i++)
			{
				recommendUnionList[i].Serialize(writer);
			}
			writer.WriteInt32(battleInfoList.Count);
			for (int i = 0; i < battleInfoList.Count; i++)
			{
				battleInfoList[i].Serialize(writer);
			}
        }
        public void DeSerialize(NetLibrary.src.ProtocolStream reader)
        {
            unionId = reader.ReadInt64();
            unionName = reader.ReadString16();
            shortName = reader.ReadString16();
            position = reader.ReadInt32();
            target = reader.ReadInt32();
            language = reader.ReadString16();
            flagIcon = reader.ReadString16();
            notice = reader.ReadString16();
            innerNotice = reader.ReadString16();
            level = reader.ReadInt32();
            donation = reader.ReadInt64();
            fight = reader.ReadInt64();
            maxSize = reader.ReadInt32();
            recruitCondition = reader.ReadString16();
            recruitLimitLevel = reader.ReadInt32();
            recruitLimitFight = reader.ReadInt32();
            NPCCityLevel = reader.ReadInt32();
            UnionWarehouseLevel = reader.ReadInt32();
            mainCityID = reader.ReadString16();
            // Each list is replaced with a new instance rather than cleared. Any outside reference
            // to the previous list keeps the old contents, while this object gets only what the
            // stream holds.
            memberList = new List<TransUnionMemberInfo>();
            // count is reused for all three lists, each read right before its elements. For
            // example, 2 members, 0 recommended unions and 1 battle entry read Int32 2, two member
            // records, Int32 0, Int32 1, then one battle record.
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++) {
                TransUnionMemberInfo unionMemberInfo = new TransUnionMemberInfo();
                unionMemberInfo.DeSerialize(reader);
                memberList.Add(unionMemberInfo);
            }
            recommendUnionList = new List<TransUnionBriefInfo>();
            count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				TransUnionBriefInfo unionBriefInfo = new TransUnionBriefInfo();
				unionBriefInfo.DeSerialize(reader);
				recommendUnionList.Add(unionBriefInfo);
			}
			battleInfoList = new List<TransUnionBattleInfo>();
			count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				TransUnionBattleInfo transUnionBattleInfo = new TransUnionBattleInfo();
				transUnionBattleInfo.DeSerialize(reader);
				battleInfoList.Add(transUnionBattleInfo);
			}
        }

        /// <summary>
        /// Linear scan for the first member whose rank is 1. It returns null when memberList is
        /// empty or no member has that rank, and if several members have rank 1, the earliest in
        /// list order wins.
        /// </summary>
        public TransUnionMemberInfo GetUnionLeader()
        {
            foreach (TransUnionMemberInfo info in memberList)
            {
                if (1 == info.rank)//盟主
                {
                    return info;
                }
            }
            return null;
        }
    }
}
