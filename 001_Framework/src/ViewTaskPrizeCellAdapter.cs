/*
 * Turns the static reward strings into display entries and fills the preview cells. Callers put
 * strings into rewards before the list opens. Initialize parses each one into a TaskRewardItem in
 * rewardList. FillItemData draws one entry per cell and records the cell's world position in
 * rewardPosition, at the same index, as the start point of the claim fly-out.
 */
using System.Collections.Generic;
using Framework;
using Talritec.UI;
using UnityEngine;

/// <summary>
/// 奖励预览列表（任务、每日任务宝箱、遗迹、七日冲刺、联盟任务宝箱）：rewards 为 "类型:id:数量" 或 "id:数量"（联盟任务的以 # 分隔："类型#id#数量"）
/// </summary>
public class ViewTaskPrizeCellAdapter : ListViewAdapter
{
    public static List<string> rewards = new List<string>();
    public static List<TaskRewardItem> rewardList = new List<TaskRewardItem>();
    //  领取奖励时飞出道具的起点（各单元格位置）
    public static List<Vector3> rewardPosition = new List<Vector3>();

    public static void ClearData()
    {
        rewards.Clear();
        rewardList.Clear();
        rewardPosition.Clear();
    }

    public override void Initialize()
    {
        rewardList.Clear();
        rewardPosition.Clear();
        for (int i = 0; i < rewards.Count; i++)
        {
            // Splits on both separators, so "resource:7:100" and "resource#7#100" give the same
            // three parts.
            string[] p = rewards[i].Split(':', '#');
            // Fewer than three parts means the "id:count" form, treated as an item. For example,
            // "42:3" gives type "item", id "42" and count 3.
            string type = p.Length >= 3 ? p[0] : "item";
            string id = p.Length >= 3 ? p[1] : p[0];
            int count = 0;
            // The count is always the last part; a part that doesn't parse leaves the count at 0.
            int.TryParse(p[p.Length - 1], out count);
            // Only "resource" reads Resourcestype; any other type is looked up as an Item. An id
            // with no row is dropped, so rewardList can be shorter than rewards, and cell indexes
            // follow rewardList.
            if (type == "resource")
            {
                Resourcestype res = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(id);
                if (res != null)
                {
                    rewardList.Add(new TaskRewardItem(res.iconId, res.name, count));
                }
            }
            else
            {
                Item item = ADataAtlasManager.GetDataWithTypeById<Item>(id);
                if (item != null)
                {
                    rewardList.Add(new TaskRewardItem(item.iconId, item.itemName, count, item, item.itemLevel));
                }
            }
        }
    }

    public override int GetCount()
    {
        return rewardList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        TaskRewardItem reward = rewardList[cellindex];
        ViewTaskPrizeCellMapper mapper = item.GetComponent<ViewTaskPrizeCellMapper>();
        if (mapper != null)
        {
            mapper.prizeName.text = ZaldeVexTools.GetStringContentFormat(reward.nameId);
            ZaldeVexTools.SetImageSprite(mapper.prizeIcon, reward.iconId);
            if (reward.level != -1)
            {
                ZaldeVexTools.SetImageSprite(mapper.prizeBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(reward.level.ToString()).bottom);
            }
            mapper.PrizeNum.text = "x" + reward.count;
            if (reward.item != null)
            {
                ZaldeVexTools.SetFaceValue(reward.item, mapper.faceValue);
            }
            else if (mapper.panelFaceValue != null)
            {
                mapper.panelFaceValue.SetActive(false);
            }
        }
        // Pads with zero vectors so that a cell filled before lower indexes can still write its
        // own slot.
        while (rewardPosition.Count <= cellindex)
        {
            rewardPosition.Add(Vector3.zero);
        }
        rewardPosition[cellindex] = item.transform.position;
    }
}
