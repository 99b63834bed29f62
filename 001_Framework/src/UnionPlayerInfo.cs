/*
 * Parses a player's profile, union membership, equipment, combat stats, details and medals from a
 * NetStream in one fixed field order. Each list is cleared before it is refilled, so one instance
 * can be read again. A leading byte of 1 stops parsing before any field is touched, which leaves
 * the previous values in place.
 */
using Framework;
using System.Collections.Generic;

public class UnionPlayerInfo
{
    #region instance property

    public string playerName;

    public byte playerIconType;

    public string playerIconName;

    public byte playerIconID;

    public byte playerLevel;

    public long playerExperience;

    public string unionName;

    public long unionID;

    public string unionRank;

    public int playerFight;       

    public int playerKillCount;

    public string playerCompleteRate;

    public int playerMedalCount;
    
    public string flag;

    public List<string> equipIDList = new List<string>();

    public List<Detail> Details = new List<Detail>();

    public List<string> medalList = new List<string>();

    #endregion

    #region instance method

    public void ReadFromNet(NetStream reader)
    {
        byte haveData = reader.ReadByte();

        // A value of 1 ends the read for this record; any other value continues with the fields
        // below.
        if (haveData == 1)
        {
            return;
        }

        playerName = reader.ReadString16();
        playerIconType = reader.ReadByte();

        // Icon type 0 sends a numeric icon ID, and any other type sends an icon name. Only one of
        // the two fields is updated on each read, and the other keeps its earlier value.
        if (playerIconType == 0)
        {
            playerIconID = reader.ReadByte();
        }
        else
        {
            playerIconName = reader.ReadString16();
        }

        playerLevel = reader.ReadByte();
        playerExperience = reader.ReadInt64();

        unionID = reader.ReadInt64();
        unionName = reader.ReadString16();
        unionRank = reader.ReadString16();

        // The count is read before the list is cleared; the order matters only for the stream
        // position.
        int equipIDCount = reader.ReadInt32();
        equipIDList.Clear();
        for (int i = 0; i < equipIDCount; i++)
        {
            string equipID = reader.ReadString16();
            equipIDList.Add(equipID);
        }

        playerFight = reader.ReadInt32();

        playerKillCount = reader.ReadInt32();

        playerCompleteRate = reader.ReadString16();

        playerMedalCount = reader.ReadInt32();

        int detailCount = reader.ReadInt32();
        Details.Clear();
        for (int i = 0; i < detailCount; i++)
        {
            Detail detail = new Detail();
            // Each Detail reads its own fields from the shared reader, so the medal count below is
            // read only after every detail has been consumed.
            detail.ReadFormNet(reader);
            Details.Add(detail);
        }

        medalList.Clear();
        int medalCount = reader.ReadInt32();
        for (int i = 0; i < medalCount; i++)
        {
            string medalID = reader.ReadString16();
            medalList.Add(medalID);
        }
        
        flag = reader.ReadString16();
    }

    #endregion
}
