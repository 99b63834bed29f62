/// <summary>
/// How a row of the recharge shop (RowBlock) lays out its banners, as the server sends it.
/// </summary>
public enum RowBlockType
{
    Normal = 0
}
