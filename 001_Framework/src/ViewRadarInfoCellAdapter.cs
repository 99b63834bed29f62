/*
 * Lists the players of the incoming march chosen in the radar list. Initialize copies that march's
 * player troops, and FillItemData shows each player's name and one troop per army slot of the
 * cell. selectedIndex must be set before Initialize; a later change shows only after the next
 * Initialize.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// The players of an incoming march (ViewRadarInfoLogic's "radarInfo_list"): the march picked in the radar list
/// (ViewRadarCellAdapter.attackMeExpeditionTroopList[selectedIndex]), one cell per player with up to four of his troops.
/// </summary>
public class ViewRadarInfoCellAdapter : ListViewAdapter
{
    public static int selectedIndex = 0;
    private List<PlayerTroop> playerTroopList = new List<PlayerTroop>();

    public override void Initialize()
    {
        playerTroopList.Clear();
        // An index outside the radar list leaves the list empty instead of throwing.
        if (selectedIndex >= 0 && selectedIndex < ViewRadarCellAdapter.attackMeExpeditionTroopList.Count)
        {
            playerTroopList.AddRange(ViewRadarCellAdapter.attackMeExpeditionTroopList[selectedIndex].playerTroopList);
        }
    }

    public override int GetCount()
    {
        return playerTroopList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewRadarInfoCellMapper cell = item.GetComponent<ViewRadarInfoCellMapper>();
        PlayerTroop playerTroop = playerTroopList[cellindex];
        if (cell.playerName != null)
        {
            cell.playerName.text = playerTroop.playerInfo.playerName;
        }
        // Slots run to the length of the cell's arrays. With three troops and four slots, the
        // fourth slot gets blank text and a hidden icon.
        for (int i = 0; i < cell.armyName.Length; i++)
        {
            bool has = i < playerTroop.troopList.Count;
            // A troop whose army id is not in the Army table gets no name and no icon, but its
            // count is still shown.
            Army army = has ? ADataAtlasManager.GetDataWithTypeById<Army>(playerTroop.troopList[i].armyFixedId) : null;
            if (cell.armyName[i] != null)
            {
                cell.armyName[i].text = army == null ? "" : ZaldeVexTools.GetStringContentFormat(army.armyName);
            }
            if (cell.armyCount[i] != null)
            {
                cell.armyCount[i].text = has ? playerTroop.troopList[i].count.ToString() : "";
            }
            if (cell.armyIcon[i] != null)
            {
                cell.armyIcon[i].gameObject.SetActive(army != null);
                if (army != null)
                {
                    ZaldeVexTools.SetImageSprite(cell.armyIcon[i], army.id);
                }
            }
        }
    }
}
