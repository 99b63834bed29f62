/*
 * Handles the replies to requests 230 and 229. Each data handler reads a leading error byte, gives
 * up when it is nonzero, and hands the rest of the stream to the LTManorManager singleton. Each
 * paired event handler then tries to open the territory dialog.
 */
using UnityEngine;
using Framework;

class LTManorProto
{
	/**领土信息*/
	[Net(0, 0, 230)]
	public static void ReceiveInstruction_AllManor(NetStream reader)
	{
		byte errCode = ((HighPerformanceNetStream)reader).ReadByte();
		if (0 != errCode)
			return;
		
		// Player info is read before manor info, so the server must write the two blocks in that
		// order.
		LTManorManager.Instance.ReadPlayerInfo(reader);
		LTManorManager.Instance.ReadManorInfo(reader);
	}
	
	[Net(0, 1, 230)]
	public static void ReceiveInstruction_AllManor_Event(NetStream reader)
	{
        OpenManorUI();
	}

    /**不同的地域的领土产出分类*/
    [Net(0, 0, 229)]
    public static void ReceiveInstruction_AllResOutInfo(NetStream reader)
    {
        byte errCode = ((HighPerformanceNetStream)reader).ReadByte();
        if (0 != errCode)
            return;

        LTManorManager.Instance.ReadResOutInfo(reader);
    }

    [Net(0, 1, 229)]
    public static void ReceiveInstruction_AllResOutInfo_Event(NetStream reader)
    {
        OpenManorUI();
    }

    private static void OpenManorUI()
    {
        // Opening waits until both lists have data, so the dialog shows only after both replies
        // have been read.
        if (LTManorManager.Instance.ResOutInfoList.Count == 0 ||
            LTManorManager.Instance.PlayerCityInfoList.Count == 0)
            return;

        ManorGroupView.Create();
    }
}
