/*
 * Decodes one union member: identity, contribution and donation tallies, an optional donation
 * cooldown, official title, rank, icon, gift info and online state. The permission list is rebuilt
 * from the member table row for the rank, and HasAuthority checks that same row again on demand.
 * Only the local user's donation cooldown is registered with GameTimerManager.
 */
using System.Collections.Generic;
using Framework;

public class UnionMemberInfo
{
    public long joyId;
    public long unionId;
    public string name;
    public int level;
    public long score;
    public long scienceDonationDaily;  //每日科技捐献
    public long scienceDonationWeekly; //每周科技捐献
    public long scienceDonationRecord; //历史科技捐献
    public int donationState;
    public BuildingTimer donationTimer = null;
    public long scoreDaily; //每日联盟个人贡献
    public long scoreWeekly; //每周联盟个人贡献
    public long scoreRecord; //历史联盟个人贡献
    public string officialName;
    public int rank;
    public int coords;
    public int fight;
    public int sortIndex;
    public byte iconType;
    public byte iconID;
    public string iconName;
    public bool isOnline = false;
    public long lastExitTime;
    public List<string> permissionList = new List<string>();
    public MemberGift memberGift = new MemberGift();

    /// <summary>
    /// 从网络流中读取
    /// </summary>
    /// <param name="reader"></param>
    public void ReadFromNet(NetStream reader)
    {
        joyId = reader.ReadInt64();
        unionId = reader.ReadInt64();
        name = reader.ReadString16();
        level = reader.ReadInt32();
        score = reader.ReadInt64();
        scoreDaily = reader.ReadInt64();
        scoreWeekly = reader.ReadInt64();
        scoreRecord = reader.ReadInt64();
        scienceDonationDaily = reader.ReadInt64();
        scienceDonationWeekly = reader.ReadInt64();
        scienceDonationRecord = reader.ReadInt64();
        donationState = reader.ReadInt32();
        int hasCD = reader.ReadInt32();
        // Any cooldown flag other than 1 sets donationTimer to null, so callers must check it for
        // null.
        if (hasCD == 1)
        {
            donationTimer = new BuildingTimer();
            donationTimer.ReadFromNet(reader);
            if (joyId == ANetModulesDataAtlas.userInfo.joyId)
            {
                GameTimerManager.Add(joyId.ToString(), donationTimer, GameTimerType.UnionDonationCD, null);
            }
        }
        else
        {
            donationTimer = null;
        }
        officialName = reader.ReadString16();
        // The title uses the same "flag|text" form as the rank titles. Flag "0" means a
        // string-table key, and the raw key is used when no row exists; other flags show the text
        // directly.
        string[] des = officialName.Split(new char[]{'|'});
        if (des.Length > 0)
        {
            if (des[0] == "0")
            {
                Stringcontent data = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(des[1]);
                if (data != null)
                {
                    officialName = data.content;
                }
                else
                {
                    officialName = des[1];
                }
            }
            else
            {
                officialName = des[1];
            }
        }
        rank = reader.ReadInt32();
        coords = reader.ReadInt32();
        fight = reader.ReadInt32();
        permissionList.Clear();
        // The permission lookup uses the rank just read, so it must come after the rank field. The
        // list is cleared first so rereads do not accumulate entries.
        Alliancemembers alliancemember = ADataAtlasManager.GetDataWithTypeById<Alliancemembers>(rank.ToString());
        for (int i = 0; i < alliancemember.jurisdiction.Count; i++)
        {
            permissionList.Add(alliancemember.jurisdiction[i]);
        }
        iconType = reader.ReadByte();
        // Icon type 0 fills iconID from one byte and leaves iconName untouched; other types fill
        // iconName instead.
        if (iconType == 0)//Lua
        {
            iconID = reader.ReadByte();
        }
        else//UGUI
        {
            iconName = reader.ReadString16();
        }

        //获取成员的礼包信息
        this.memberGift.ReadFromNet(reader);

        isOnline = (reader.ReadByte() == 1);
        lastExitTime = reader.ReadInt64();
    }

    public bool HasAuthority(string authorityID)
    {
        Alliancemembers alliancemember = ADataAtlasManager.GetDataWithTypeById<Alliancemembers>(rank.ToString());
        // Returns false when the rank has no table row or when the row's permissions lack the
        // given id.
        if (alliancemember == null || alliancemember.jurisdiction.Contains(authorityID) == false)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
