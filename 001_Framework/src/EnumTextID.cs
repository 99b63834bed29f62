/// <summary>
/// Ids of Stringcontent rows written as names in code; ToText gives the row id.
/// </summary>
public enum EnumTextID
{
    get_contribution
}

public static class EnumTextIDExtensions
{
    public static string ToText(this EnumTextID id)
    {
        return id.ToString();
    }
}
