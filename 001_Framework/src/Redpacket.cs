/*
 * Reads red packet data from a NetStream. Redpacket holds one packet with the list of players who
 * claimed from it, and RoleRedpacket holds a player's running send and receive totals with lists
 * of sent and received packets. Fixed-width fields come off the stream in order, while each nested
 * list arrives as one length-prefixed JSON string mapped by LitJson's JsonMapper into
 * SmallRedpacket or EasyRedpacket lists.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Framework;

public class Redpacket
{
    public Int64 id;                            //红包id
    public Int64 time;                          //发送时间
    public Int64 uid;                           //玩家id
    public string userName;                     //玩家名字
    public byte iconType;                       //头像类型
    public byte iconId;                         //系统头像id
    public string iconName;                     //自定义头像
    public string itemId;                       //道具
    public byte state = 0;                          //红包状态：0：未领取完 1：已领完
    public byte type;                           //红包类型
    public Int64 unionId;                       //公会
    public string greetings = null;             //祝福语

    public int redpacketGold;                   //红包宝典数量
    public int redpacketNum;                    //个数
    public List<SmallRedpacket> gotRoles = new List<SmallRedpacket>();
    public void ReadFromNet(NetStream reader)
    {
        id = reader.ReadInt64();
        time = reader.ReadInt64();
        uid = reader.ReadInt64();
        userName = reader.ReadString16();
        iconType = reader.ReadByte();
        // Icon type 0 carries a byte id and any other type a custom name string; only one is read,
        // so the other field keeps whatever it held before.
        if (iconType == 0)
        {
            iconId = reader.ReadByte();
        }
        else
        {
            iconName = reader.ReadString16();
        }
        itemId = reader.ReadString16();
        state = reader.ReadByte();
        type = reader.ReadByte();
        unionId = reader.ReadInt64();
        greetings = reader.ReadString16();
        redpacketGold = reader.ReadInt32();
        redpacketNum = reader.ReadInt32();

        String jsonString = reader.ReadString16();
        // Replaces the preset empty list with one built from the JSON, so entries from an earlier
        // read are dropped.
        this.gotRoles = JsonMapper.ToObject<List<SmallRedpacket>>(jsonString);
    }
}

public class RoleRedpacket
{
    public Int64 cumulativeSendGold = 0;
    public Int64 cumulativeGotGold = 0;
    public List<EasyRedpacket> sendedRedpacket = new List<EasyRedpacket>();
    public List<EasyRedpacket> gotRedpacket = new List<EasyRedpacket>();
    public void ReadFromNet(NetStream reader)
    {
        cumulativeSendGold = reader.ReadInt64();
        cumulativeGotGold = reader.ReadInt64();

        {
            String jsonString = reader.ReadString16();
            this.sendedRedpacket = JsonMapper.ToObject<List<EasyRedpacket>>(jsonString);
        }
        
        {
            String jsonString = reader.ReadString16();
            this.gotRedpacket = JsonMapper.ToObject<List<EasyRedpacket>>(jsonString);
        }
    }
}


/// <summary>
/// One entry in a packet's claim list; LitJson fills these public fields from JSON keys of the same
/// names.
/// </summary>
public class SmallRedpacket
{
    public Int64 uid;
    public string name;
    public Int64 time;
    public Int64 redpacketUid;
    public Int64 redpacketId;
    public int gotGold;
}
