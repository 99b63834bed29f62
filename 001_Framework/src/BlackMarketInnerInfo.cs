/*
 * One black-market item, decoded field by field from a NetStream. It reads six strings with
 * ReadString16, then one Int32 count. This order must match the order the server writes, or every
 * later field is read from the wrong bytes.
 */
using Framework;

/// <summary>
/// 黑市的一件商品：配置 id（Blackshop）、商品类型/id/数据、价格类型/价格、可买次数
/// </summary>
public class BlackMarketInnerInfo
{
    public string blackMarketId;
    public string goodsType;
    public string goodsId;
    public string goodsData;
    public string costType;
    public string costValue;
    public int count;

    public void ReadFromNet(NetStream reader)
    {
        blackMarketId = reader.ReadString16();
        goodsType = reader.ReadString16();
        goodsId = reader.ReadString16();
        goodsData = reader.ReadString16();
        costType = reader.ReadString16();
        costValue = reader.ReadString16();
        count = reader.ReadInt32();
    }
}
