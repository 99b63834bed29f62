/*
 * Holds the free building and research values, a first-rename flag and a text address taken from a
 * network message. ReadFromNet must read them in exactly this order and width to stay aligned with
 * the stream, and ClearData zeroes them and empties the address.
 */
using Framework;

public class FreeTime {
    public long freeBuilding;
    public long freeResearch;
    public byte isFirstRename;
    public string weChatAdress; 

    public void ReadFromNet(NetStream reader) {
        freeBuilding = ((HighPerformanceNetStream)reader).ReadInt64();
        freeResearch = ((HighPerformanceNetStream)reader).ReadInt64();
        isFirstRename = ((HighPerformanceNetStream)reader).ReadByte();
        weChatAdress = ((HighPerformanceNetStream)reader).ReadString16();

    }
    public void ClearData() {
        freeBuilding = 0;
        freeResearch = 0;
        isFirstRename = 0;
        weChatAdress = string.Empty;
    }
}
