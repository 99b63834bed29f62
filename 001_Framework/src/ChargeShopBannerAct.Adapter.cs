/*
 * Feeds charge-reward tiers into a recycling list. Initialize points the shared static list at the
 * activity info's tiers, GetCount reports how many there are, and FillItemData passes the entry at
 * each cell index to that item's ChargeShopBannerActCell.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class ChargeShopBannerActAdapter : ListDataAdapter
{
		public static List<ChargeRewardInnerInfo> chargeRewardInnerInfos = new List<ChargeRewardInnerInfo>();

		public override void Initialize()
		{
		    chargeRewardInnerInfos = ANetModulesDataAtlas.activityInfo.chargeRewardActivityInfo.chargeRewardInnerInfos;
		}

		public override void FillItemData(GameObject item, int cellindex)
		{
			ChargeShopBannerActCell myItem = item.GetComponent<ChargeShopBannerActCell>();
            myItem.Setup(chargeRewardInnerInfos[cellindex]);
		}

        public override int GetCount()
        {
            return chargeRewardInnerInfos.Count;
        }
}
