/*
 * Feeds the alliance battle list from UnionInfo.battleInfoList. It picks each cell's prefab by the
 * entry's type and attaches the matching mapper: AllianceWarSingleCellMapper for PVP entries and
 * AllianceWarCellMapper for the rest.
 */
using UnityEngine;
using Framework;

public class ViewAllianceWarAdapter : ListViewAdapter
{
	public override int GetCount ()
	{
		return UnionInfo.battleInfoList.Count;
	}

	public override void FillItemData (GameObject item, int cellindex)
	{
        int temp = UnionInfo.battleInfoList[cellindex].type;
        if (temp == (int)UnionBattleInfo.UnionBattleType.PVP)
        {
            AllianceWarSingleCellMapper logic = item.GetComponent<AllianceWarSingleCellMapper>();
            // Reused cells keep their mapper, which is added only on first use. Each fill then
            // gives it the entry, enables it and rebinds it.
            if (logic == null)
            {
                logic = item.AddComponent<AllianceWarSingleCellMapper>();
            }
            logic.battleInfo = UnionInfo.battleInfoList[cellindex];
            logic.enabled = true;
            logic.StartBegin();
            logic.FillDataBind();
        }
        else
        {
            AllianceWarCellMapper logic = item.GetComponent<AllianceWarCellMapper>();
            if (logic == null)
            {
                logic = item.AddComponent<AllianceWarCellMapper>();
            }
            logic.battleInfo = UnionInfo.battleInfoList[cellindex];
            logic.enabled = true;
            logic.StartBegin();
            logic.FillDataBind();
        }
	}

    public override int GetCellPrefabIndex(int index)
    {
        // The battle type doubles as the prefab index, so each type value needs a prefab at that
        // position.
        return UnionInfo.battleInfoList[index].type;
    }
}
