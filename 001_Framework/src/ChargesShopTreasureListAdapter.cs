/*
 * Turns "id:count" reward strings into TaskRewardItem entries and fills one cell per reward.
 */
using System.Collections.Generic;
using Framework;
using Talritec.UI;
using UnityEngine;
using UnityEngine.UI;

public class ChargesShopTreasureListAdapter : ListDataAdapter
{
	public List<string> rewards = new List<string>();
	
	public List<TaskRewardItem> rewardList = new List<TaskRewardItem>();

    /// <summary>
    /// Builds rewardList at the same index as rewards. The count must parse as an int.
    /// </summary>
    public override void Initialize()
    {
        rewardList.Clear();
        for (int i = 0; i < rewards.Count; i++)
        {
            string[] p = rewards[i].Split(':');
            //获取奖励物品ID
            Item item = ADataAtlasManager.GetDataWithTypeById<Item>(p[0]);
            TaskRewardItem taskRewardItem = null;
            // An unknown item id adds a null entry so indices stay aligned with rewards.
            if (item != null)
            {
                taskRewardItem = new TaskRewardItem(item.iconId, item.itemName, int.Parse(p[1]), item, item.itemLevel, null);
            }

            rewardList.Add(taskRewardItem);
        }
    }

    public override int GetCount()
    {
		// Count comes from rewards, so Initialize must have built rewardList before cells are
		// filled.
		return rewards.Count;
    }

	public override void FillItemData(GameObject item, int cellindex)
	{
		TreasureListCellMapper mapper = item.GetComponent<TreasureListCellMapper>();
		mapper.Setup(rewardList[cellindex]);
	}
}
