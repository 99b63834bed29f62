/*
 * Parses a charge-reward activity: id, target, score and tips, then an int32 count of reward
 * tiers. Each tier reads its rewards string, target amount and reward state. Once parsing
 * finishes, the HUD refreshes its charge shop tip when a HUD instance exists.
 */
using System.Collections.Generic;
using Framework;

public class ChargeRewardActivityInfo
{
	public List<ChargeRewardInnerInfo> chargeRewardInnerInfos = new List<ChargeRewardInnerInfo>();

	public int activityId;
	public string target;
	public string score;
	public string tips;

	public virtual void ReadFromNet(NetStream reader)
	{
		activityId = reader.ReadInt32();
		target = reader.ReadString16();
		score = reader.ReadString16();
		tips = reader.ReadString16();
		int arrySize = reader.ReadInt32();
		chargeRewardInnerInfos.Clear();
		for (int i = 0; i < arrySize; i++)
		{
			ChargeRewardInnerInfo containValue = new ChargeRewardInnerInfo();
			containValue.ReadFromNet(reader);
			// Here index is 0-based, unlike the 1-based rank in ActivityRankInfo.
			containValue.index = i;
			chargeRewardInnerInfos.Add(containValue);
		}
		// The HUD tip is refreshed only after the whole list is read, so it sees the complete tier
		// set.
		if (ViewHUDLogic.Instance != null)
		ViewHUDLogic.Instance.SetChargeShopTip();
	}
}

public class ChargeRewardInnerInfo
{
	public int target;
	public string rewards;
	public RewardState rewardState;
	public int index;

	public virtual void ReadFromNet(NetStream reader)
	{
		// The rewards string comes before the target int, which is the reverse of the field
		// declaration order.
		rewards = reader.ReadString16();
		target = reader.ReadInt32();
		rewardState = (RewardState)reader.ReadInt32();
	}
}
