/*
 * Fills a short player profile from a network stream, and the fields must be read in exactly this
 * order to stay aligned with it.
 */
using Framework;

public class BriefUserInfo
{
    public long joyId;
    public long unionId;
    public string name;
    public byte iconType;
    public string iconId;
    public int fight;
    public int langid;

    /// <summary>
    /// 从网络流中读取
    /// </summary>
    /// <param name="reader"></param>
    public void ReadFromNet(NetStream reader)
    {
        joyId = reader.ReadInt64();
        unionId = reader.ReadInt64();
        name = reader.ReadString16();
        langid = reader.ReadInt32();
        fight = reader.ReadInt32();
        iconType = reader.ReadByte();
        // A zero icon type carries a one-byte icon number kept as decimal text, so byte 7 becomes
        // "7".
        if (iconType == 0)//Lua
        {
            iconId = reader.ReadByte().ToString();
        }
        else//UGUI
        {
            iconId = reader.ReadString16();
        }
    }
}
