/*
 * Holds a summary of one union as read from a network stream, plus a blank placeholder.
 * ReadFromNet reads fields in a fixed order from NetStream, maps the language name to a nickname
 * when it parses as a SystemLanguage, and pulls numeric limits out of the recruit text. It then
 * reads the applicant ids and calls UpdateDatay, which sets isApply by comparing them with the
 * current user's joyId.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System;
using Framework;
using System.Collections.Generic;

public class UnionBriefInfo
{
    public long unionId;
    public int  unionPosition;
    public string name;
    public string shortName;
    public string language;         //联盟语言
    public string commadName;		//名份
	public byte iconType;       //旗帜图片类型
    public byte iconId;         //旗帜图片索引
    public string iconName;     //旗帜名称资源
    public string icon;			//图标资源url	
    public int  size;			//成员数
    public int  maxSize;		//联盟成员上限
    public long attack;			//联盟战力
    public int  level;
    public bool isApply;
    public string recruitCondition;     //招募条件
    public int recruitLimitLevel;       //招募等级限制
    public int recruitLimitFight;       //招募战力限制
    public string unionNotice;          //联盟公告   

    public List<long> applyUserIDList = new List<long>();

    /// <summary>
    /// Reads must stay in the stream's order, since each read shifts every later field.
    /// applyUserIDList is appended to, not cleared, so a second call on one instance accumulates
    /// ids.
    /// </summary>
    public void ReadFromNet(NetStream reader)
    {
        unionId = reader.ReadInt64();
        unionPosition = reader.ReadInt32();
        name = reader.ReadString16();
        shortName = reader.ReadString16();
        language = reader.ReadString16();
        // If the text is not a SystemLanguage name, Enum.Parse throws and language keeps the raw
        // string.
        try
        {
            language = ALocalizeManager.GetLanguageNick((SystemLanguage)System.Enum.Parse(typeof(SystemLanguage), language));;
        }
        catch
        {

        }
        unionNotice = reader.ReadString16();

		commadName = reader.ReadString16();
		iconType = reader.ReadByte();
		iconId = reader.ReadByte();
		iconName = reader.ReadString16();
	    icon = reader.ReadString16();
        recruitCondition = reader.ReadString16();

        // The text must hold at least three digit runs; only the second and third are used, so
        // "a5b20c3000" gives level 20 and fight 3000.
        if(recruitCondition != string.Empty)
        {
            MatchCollection matched = Regex.Matches(recruitCondition, "[0-9]+");
            recruitLimitLevel = int.Parse(matched[1].Value);
            recruitLimitFight = int.Parse(matched[2].Value);
        }        

        size = reader.ReadInt32();
        maxSize = reader.ReadInt32();
        attack = reader.ReadInt64();
        level = reader.ReadInt32();
        // A count prefix precedes that many 64-bit ids; zero or a negative count reads none.
        int applyUserIDCount = reader.ReadInt32(); 
        for (int i = 0; i < applyUserIDCount; ++i)
        {
            long joyid = reader.ReadInt64();
            applyUserIDList.Add(joyid);
        }
        
        UpdateDatay();
    }

    /// <summary>
    /// isApply ends false for an empty list or when no entry matches the current user.
    /// </summary>
    protected void UpdateDatay()
    {                
        isApply = false;
        for (int i = 0; i < applyUserIDList.Count; ++i)
        {
            long joyid = applyUserIDList[i];
            if (joyid == ANetModulesDataAtlas.userInfo.joyId)
            {
                isApply = true;
                break;
            }
        }
    }
    /// <summary>
    /// Unlisted fields keep their defaults; the applicant list holds a single 0 entry.
    /// </summary>
    public static UnionBriefInfo CreateDummy()
    {
        UnionBriefInfo kUnion = new UnionBriefInfo();
        kUnion.applyUserIDList = new List<long>() { 0 };
        kUnion.attack = 0;
        kUnion.commadName = string.Empty;
        kUnion.icon = "allianceFlag_red";
        kUnion.isApply = false;
        kUnion.language = string.Empty;
        kUnion.level = 0;
        kUnion.maxSize = 0;
        kUnion.name = string.Empty;
        kUnion.recruitCondition = string.Empty;
        kUnion.recruitLimitFight = 0;
        kUnion.recruitLimitLevel = 0;
        kUnion.shortName = string.Empty;
        kUnion.size = 0;
        kUnion.unionId = 0;
        kUnion.unionNotice = string.Empty;
        return kUnion;
    }

}
