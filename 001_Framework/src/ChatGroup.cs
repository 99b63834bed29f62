/*
 * Parses chat group records from a NetStream. GroupInfo.ReadFormNet reads the group id, name and
 * creator, then a counted list of members, each parsed by GroupMember.ReadFormNet, then the
 * creation time. ChatGroup keeps parsed groups keyed by group id. Fields carry no tags, so they
 * must be read in exactly the order shown or every later value is misread.
 */
using System;
using System.Collections.Generic;
using Framework;

public class ChatGroup
{
    public Dictionary<Int64,GroupInfo> groupsInfo = new Dictionary<Int64,GroupInfo>();

    public class GroupInfo
    {
        public Int64 groupId;
        public string groupName;
        public Int64 creatorId;
        public Int64 creatTime;
        public int UnreadNum = 0;
        public void ReadFormNet(NetStream reader)
        {
            groupId = reader.ReadInt64();
            groupName = reader.ReadString16();
            creatorId = reader.ReadInt64();
            Int32 groupMembersCount = reader.ReadInt32();
            // Clearing first lets one GroupInfo be refilled from a fresh packet without keeping
            // members from the previous read.
            groupMembers.Clear();

            for(Int32 i = 0; i < groupMembersCount; ++i)
            {
                GroupMember grouMember = new GroupMember();
                grouMember.ReadFormNet(reader);
                // Dictionary.Add throws on a repeated memberId, so a packet that lists the same
                // member twice stops the read partway through.
                groupMembers.Add(grouMember.memberId,grouMember);

                // With exactly two members, the group name becomes the name of whichever member is
                // not the local user; e.g. members 7 and 9 with local joyId 7 give member 9's
                // name.
                if(groupMembersCount == 2 && grouMember.memberId != ANetModulesDataAtlas.userInfo.joyId)
                {
                    groupName = grouMember.memberName;
                }
            }

            creatTime = reader.ReadInt64();
        }

        public Dictionary<Int64, GroupMember> groupMembers = new Dictionary<Int64, GroupMember>();
        public string draft = "";//未发送草稿
    }

    public class GroupMember
    {
        public Int64 memberId;
        public Int64 unionId;
        public string unionName;
        public byte vipLv;
        public byte vipState;
        public string memberName;
        public byte iconId;
        public byte iconType;
        public string iconName;
        public void ReadFormNet(NetStream reader)
        {
            memberId = reader.ReadInt64();
            unionId = reader.ReadInt64();
            unionName = reader.ReadString16();
            vipLv = reader.ReadByte();
            vipState = reader.ReadByte();
            memberName = reader.ReadString16();
            iconId = reader.ReadByte();
            iconType = reader.ReadByte();
            iconName = reader.ReadString16();
        }
    }
}
