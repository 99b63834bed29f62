/// <summary>
/// Static fields shared between paired network handlers. For example, UnionGiftSet writes
/// unionGiftUpdateFlag in one handler and reads it back in the next.
/// </summary>
public class UnionParams
{
    public static int readUnionUITypeResult;

    public static int readUnionUIType;

    public static int readUnionUICate;

    public static int unionPreviousLevel;

    public static int unionCurrentLevel;

    public static byte readHelperInfoFromNetOperate;

    public static bool readHelperInfoFromNetNeedTip;

    public static string readHelperInfoFromNetHelperName;

    public static int unionGiftUpdateFlag;

    public static void Clear()
    {
    }
}
