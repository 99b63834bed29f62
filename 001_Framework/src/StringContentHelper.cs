/// <summary>
/// Looks up a string content row by id and returns its content, or the substitute (empty by
/// default) when no row exists.
/// </summary>
public static class StringContentHelper
{
    public static string ToI18NString(this string stringContendID, string substitute = "")
    {
        string result = "";
        var source = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(stringContendID);
        if (source == null)
        {
            result = substitute;
        }
        else
        {
            result = source.content;
        }

        return result;

    }
}
