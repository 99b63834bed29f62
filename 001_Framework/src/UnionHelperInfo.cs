/*
 * Decodes a union help request: who asked, for which city and building, its localized description,
 * and the members who have already helped.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
public class UnionHelperInfo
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
    public List<long> helperUserIDs = new List<long>();
    public int helperSize;
    public int helperMaxSize;

    public void ReadFromNet(NetStream reader)
    {
        id = reader.ReadInt64();
        joyId = reader.ReadInt64();
        name = reader.ReadString16();
        iconType = reader.ReadByte();
        if (iconType == 0)//Lua
        {
            iconId = reader.ReadByte().ToString();
        }
        else//UGUI
        {
            iconId = reader.ReadString16();
        }
        city = reader.ReadInt32();
        buildingID = reader.ReadInt64();
        startTime = reader.ReadInt64();
        string ss = reader.ReadString16();
        int paramCount = reader.ReadInt32();
        // Description parameters arrive as strings. For three known description keys, one
        // parameter that is itself a string key is localized before formatting, for example
        // parameter 1 of a level-up request.
        object[] param = new object[paramCount];
        for (int i = 0; i < paramCount; i++)
        {
            param[i] = reader.ReadString16();
        }
        // 为了兼容中文的处理方式
        if (ss == "des_assistance_type_create")
        {
            param[0] = RedAlertTools.GetStringContentSafe(param[0].ToString());
        }
        else if (ss == "des_assistance_build_level_up")
        {
            param[1] = RedAlertTools.GetStringContentSafe(param[1].ToString());
        }
        else if (ss == "des_assistance_build_research")
        {
            param[0] = RedAlertTools.GetStringContentSafe(param[0].ToString());
        }

        // The description key is localized last and then used as a composite format string, so its
        // placeholders must match paramCount.
        ss = RedAlertTools.GetStringContentSafe(ss);
        des = string.Format(ss, param);

        helperSize = reader.ReadInt32();
        helperUserList.Clear();
        helperUserIDs.Clear();
        // Helper ids and names are read as interleaved pairs and kept in two parallel lists that
        // share the same index.
        for (int i = 0; i < helperSize; i++)
        {
            long addjoyId = reader.ReadInt64();
            helperUserIDs.Add(addjoyId);
            string name = reader.ReadString16();
            helperUserList.Add(name);
        }
        helperMaxSize = reader.ReadInt32();
    }
}
