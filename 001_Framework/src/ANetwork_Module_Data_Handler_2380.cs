/*
 * Detail and CommanderInfo each fill their public fields from a NetStream, reading them in
 * declaration order, so the order of the read calls sets the wire layout and reordering them would
 * shift values into the wrong fields.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class Detail
{
    public string id;

    public string name;

    public string type;

    public byte intOrFloat;

    public string num;

    public void ReadFormNet(NetStream reader)
    {
        id = reader.ReadString16();
        name = reader.ReadString16();
        type = reader.ReadString16();
        // intOrFloat is a single raw byte, while every other field in Detail is a 16-bit-prefixed
        // string read.
        intOrFloat = reader.ReadByte();
        num = reader.ReadString16();
    }
}

public class CommanderInfo
{
    public int killNum;

    public string compRate;

    public int getMedalCount;

    public void ReadFormNet(NetStream reader)
    {
        killNum = reader.ReadInt32();
        compRate = reader.ReadString16();
        getMedalCount = reader.ReadInt32();
    }
}
