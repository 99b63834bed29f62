/*
 * Lists the troops gathering at the union super mine held by
 * ViewUnionSuperMineLogic.Instance.worldUnionResourceField. When none of those troops is the
 * user's, GetCount adds one extra cell, and FillItemData shows that cell as the join panel. Every
 * other cell shows the owner's name, the head icon and the summed soldier count. The retreat
 * button appears only on the user's own troop.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 联盟超级矿的采集部队列表；自己没有部队在采集时最后一格是“加入采集”
/// </summary>
public class ViewUnionSuperMineAdapter : ListViewAdapter
{
    List<WorldTroop> Troops
    {
        // Calls GetGarrissonInfoList on every access, including each loop step in HasMyTroop.
        get { return ViewUnionSuperMineLogic.Instance.worldUnionResourceField.GetGarrissonInfoList(); }
    }

    bool HasMyTroop()
    {
        for (int i = 0; i < Troops.Count; i++)
        {
            if (Troops[i].playerArmy.playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
            {
                return true;
            }
        }
        return false;
    }

    public override int GetCount()
    {
        if (ViewUnionSuperMineLogic.Instance == null || ViewUnionSuperMineLogic.Instance.worldUnionResourceField == null)
        {
            return 0;
        }
        // For example, 3 troops with none of them the user's gives 4 cells, the fourth being the
        // join cell; if the user's troop is among them, it gives 3.
        return Troops.Count + (HasMyTroop() ? 0 : 1);
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewUnionSuperMineMapper mapper = item.GetComponent<ViewUnionSuperMineMapper>();
        // Only the extra join cell reaches this branch, and that cell exists only when the user
        // has no troop here.
        if (cellindex >= Troops.Count)
        {
            mapper.addPanel.SetActive(true);
            mapper.workPanel.SetActive(false);
            return;
        }
        mapper.addPanel.SetActive(false);
        mapper.workPanel.SetActive(true);
        WorldTroop troop = Troops[cellindex];
        PlayerInfo playerInfo = troop.playerArmy.playerInfo;
        mapper.player_name.text = playerInfo.playerName;
        long count = 0;
        for (int i = 0; i < troop.playerArmy.troopList.Count; i++)
        {
            count += troop.playerArmy.troopList[i].count;
        }
        mapper.troop_nmb.text = count.ToString();
        // iconId is a string parsed to a byte here, so a non-numeric value or one over 255 throws.
        ZaldeVexTools.GetHeadIcon(mapper.icon, byte.Parse(playerInfo.iconId), (byte)playerInfo.iconType, string.Empty);
        if (mapper.retreatButton != null)
        {
            mapper.retreatButton.gameObject.SetActive(playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId);
        }
    }
}
