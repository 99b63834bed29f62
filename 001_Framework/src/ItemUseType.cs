/// <summary>
/// Item.useType: normal items have no use of their own in the bag.
/// </summary>
public enum ItemUseType
{
    normal = 0
}
