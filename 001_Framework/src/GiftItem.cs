/// <summary>
/// Describes a gift entry by item type, item id and count.
/// </summary>
public class GiftItem
{
    public string itemType;
    public string itemId;
    public int num;
}
