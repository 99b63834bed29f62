using Framework;

public class HonorProcess {
    public string honorID;
    public int completeIndex;
    public int receivedIndex;
    public int currentProcess;
    public virtual void ReadFromNet(NetStream reader){
        honorID = ((HighPerformanceNetStream)reader).ReadString16();
        completeIndex = ((HighPerformanceNetStream)reader).ReadInt32();
        receivedIndex = ((HighPerformanceNetStream)reader).ReadInt32();
        currentProcess = ((HighPerformanceNetStream)reader).ReadInt32();
    }
}
