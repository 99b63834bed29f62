using System.Collections.Generic;
using Framework;

public class HonorProcess {
    public string honorID;
    public int completeIndex;
    public int receivedIndex;
    public int currentProcess;
    /// <summary>
    /// Wire order: ReadString16 id, then three Int32.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader){
        honorID = ((HighPerformanceNetStream)reader).ReadString16();
        completeIndex = ((HighPerformanceNetStream)reader).ReadInt32();
        receivedIndex = ((HighPerformanceNetStream)reader).ReadInt32();
        currentProcess = ((HighPerformanceNetStream)reader).ReadInt32();
    }

    // The push of the achievements' progress (before the honor wall's answer and a claim's). The tree names no id;
    // the server stand-in sends the same number.
    public const int SC_HONOR_PROCESS_LIST = 10207;

    /// <summary>
    /// Int32 count, then each HonorProcess
    /// </summary>
    [Net(1, NetRoleType.Self, SC_HONOR_PROCESS_LIST)]
    static void HonorProcessListHandler(NetStream reader)
    {
        // Replaced wholesale: cleared first so honors missing from the push disappear. A duplicate
        // id keeps the last entry read.
        Dictionary<string, HonorProcess> dic = ANetModulesDataAtlas.userInfo.honorProcessDic;
        dic.Clear();
        // Zero or a negative count leaves the dictionary empty.
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            HonorProcess process = new HonorProcess();
            process.ReadFromNet(reader);
            dic[process.honorID] = process;
        }
    }
}
