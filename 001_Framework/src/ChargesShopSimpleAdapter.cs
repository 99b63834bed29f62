/*
 * Feeds banner rows to a list: GetCount returns the number of banners, and FillItemData passes the
 * banner at each cell index to the row's ChargeShopBannerGold component.
 */
using UnityEngine;
using Framework;
using System.Collections.Generic;

public class ChargesShopSimpleAdapter : ListDataAdapter
{

    public RowBlock rowBlock;
    public List<Banner> banners = new List<Banner>();

    public override void Initialize()
    {
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        Banner banner = banners[cellindex];
        ChargeShopBannerGold item1 = item.GetComponent<ChargeShopBannerGold>();
        item1.Setup(banner);
    }

    public override int GetCount()
    {
        return banners.Count;
    }



}
