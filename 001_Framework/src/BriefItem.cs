/// <summary>
/// Pairs an item id with a count; defaults are empty and zero.
/// </summary>
public class BriefItem
{
    public string itemId = "";
    public int num = 0;
}
