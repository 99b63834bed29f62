/// <summary>
/// Four static fields hold a single shared set of values, which any code may read or overwrite.
/// </summary>
public class ModuleParams
{
    public static long userId;
    public static int cityId;
    public static int position;
    public static int result;
}
