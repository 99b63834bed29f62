/// <summary>
/// 商城广告横幅的种类：无、活动、商品
/// </summary>
public enum AdType
{
    none,
    activity,
    shop
}
