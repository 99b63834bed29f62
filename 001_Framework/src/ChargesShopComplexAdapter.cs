/*
 * List adapter for the shop's banner rows. It picks a cell prefab and fills it from each banner's
 * bannerPrefabName.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChargesShopComplexAdapter : ListDataAdapter
{
    public List<Banner> banners = new List<Banner>();
    public RowBlock rowBlock;
    public ScrollRect parentScrollRect;

    public override void Initialize() { }

    /// <summary>
    /// Only "TreasureBanner" and "MCBanner" cells are filled. Any other name leaves the cell
    /// untouched.
    /// </summary>
    public override void FillItemData(GameObject item, int cellindex)
    {
        Banner banner = banners[cellindex];
        switch (banner.bannerPrefabName)
        {
            case "TreasureBanner":
                ChargeShopBannerTreasure treasureEntry = item.GetComponent<ChargeShopBannerTreasure>();
                // Passes the outer scroll so the treasure banner's nested list can link to it.
                treasureEntry.Setup(banner,parentScrollRect);
                break;
            case "MCBanner":
                ChargeShopBannerMC mcEntry = item.GetComponent<ChargeShopBannerMC>();
                mcEntry.Setup(banner);
                break;
        }
    }

	/// <summary>
	/// 这里的返回值，对应在ListView。IntArray的顺序.
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
    public override int GetCellPrefabIndex(int index)
    {
        int bannerLayoutIndex = 0;
        Banner banner = banners[index];
        switch (banner.bannerPrefabName)
        {
            case "TreasureBanner":
				bannerLayoutIndex = 0;
                break;
            case "MCBanner":
				bannerLayoutIndex = 1;
                break;
        }

        return bannerLayoutIndex;
    }

    public override int GetCount()
    {
        // One cell per banner; FillItemData and GetCellPrefabIndex index banners with the same
        // cell index.
        return banners.Count;
    }
}
