/*
 * Reads a battle target's type byte followed by its player info from the stream.
 */
using Framework;

public class UnionTargetMember
{
    public int type;
    public PlayerInfo playerInfo = new PlayerInfo();

    public void ReadFromNet(NetStream reader)
    {
        type = reader.ReadByte();
        playerInfo.ReadFromNet(reader);
    }
}
