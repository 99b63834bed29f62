/*
 * Holds one union log record read from the stream: its category, color code, string-table id for
 * the text, colon-separated parameters and time.
 */
using Framework;

public class UnionRecord
{
    public enum RecordType
    {
        UNIONSHOP_SELF = 1, //联盟商店个人记录[0/2]
        UNIONSHOP_TEAM = 2,//联盟商店团队捐赠

        UNIONBATTLE_REPORT = 3, //联盟战报记录[0/3]
        UNION_PLAYER_SELL = 4, //联盟物品求购

        UNION_GENERAL_RECORD = 5,   //联盟常规记录[0/5]

    };

    public RecordType recordType;
    //color:1g,2b,3p
    public byte color;
    //说明id
    public string stringcontentID;
    //参数列表用：分割
    public string paramsList;

    public long time;
    
    public void ReadFromNet(NetStream reader)
    {
        // The category byte is cast directly, so unknown values are kept as unnamed RecordType
        // values.
        recordType = (RecordType)reader.ReadByte();
        color = reader.ReadByte();
        stringcontentID = reader.ReadString16();
        paramsList = reader.ReadString16();
        time = reader.ReadInt64();
    }
}
