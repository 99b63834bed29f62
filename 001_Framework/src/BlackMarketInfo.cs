using System.Collections.Generic;

/// <summary>
/// The black market (ANetModulesDataAtlas.blackMarketInfo): the super-discount goods, the price of a refresh,
/// the timer to the next refresh and the goods on sale.
/// </summary>
public class BlackMarketInfo
{
    public BlackMarketInnerInfo superDiscount = new BlackMarketInnerInfo();
    public int refreashCost;
    public BuildingTimer timer = new BuildingTimer();
    public List<BlackMarketInnerInfo> blackMarketItemList = new List<BlackMarketInnerInfo>();
}
