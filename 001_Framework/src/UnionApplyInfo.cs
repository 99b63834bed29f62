using Framework;

public class UnionApplyInfo
{
    public long joyId;
    public string name;
    public int iconType;
    public string iconId;
    public int fight;

    /// <summary>
    /// 从网络流中读取
    /// </summary>
    /// <param name="reader"></param>
    public void ReadFromNet(NetStream reader)
    {
        joyId = reader.ReadInt64();
        name = reader.ReadString16();
        // The type arrives as one byte. 0 means a one-byte index stored as text, and anything else
        // means a string id. Here fight comes after the icon.
        iconType = reader.ReadByte();
        if (iconType == 0)//Lua
        {
            iconId = reader.ReadByte().ToString();
        }
        else//UGUI
        {
            iconId = reader.ReadString16();
        }
        fight = reader.ReadInt32();
    }
}
