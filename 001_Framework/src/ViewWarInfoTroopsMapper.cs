/*
 * Shows one grid of a rally's troop list in one of four states. Outside code sets gridState,
 * battleInfo, the member or troop, and the arrived and iconOpen flags, then Bind draws from them.
 * Bind shows the panel for the state, and only for Self or Other grids it shows the player name,
 * troop count, arrived text and open/closed icon. The name and count come from the gathering
 * member while the rally is InDefend, and from the marching troop otherwise.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One grid of a rally's troop list (ViewWarInfoTroopsListAdapter): a member's troop (self or other), a free grid to join (AddTeam), or a locked grid.
/// </summary>
public class ViewWarInfoTroopsMapper : ListViewCell
{
    public enum ArmyState
    {
        Lock = 0,
        Self = 1,
        Other = 2,
        AddTeam = 3
    }

    /// <summary>
    /// Defaults to Lock, so a grid that is never set up shows the locked panel.
    /// </summary>
    public ArmyState gridState = ArmyState.Lock;
    public UnionBattleInfo battleInfo;
    //the member's grid while the rally gathers
    public ArmyGridMember attackMemeber;
    //the member's troop while the rally marches
    public PlayerTroop playerTroop;
    public bool arrived;
    public bool iconOpen;

    private PlayerInfo GetPlayerInfo()
    {
        // A null battleInfo counts as not InDefend, so in that case playerTroop is read.
        if (battleInfo != null && battleInfo.state == ViewUnionAttackWarInfo.WarStatus.InDefend)
        {
            return attackMemeber == null ? null : attackMemeber.GetPlayerInfo();
        }
        return playerTroop == null ? null : playerTroop.playerInfo;
    }

    private long GetTroopCount()
    {
        if (battleInfo != null && battleInfo.state == ViewUnionAttackWarInfo.WarStatus.InDefend)
        {
            // A missing member or troop counts as 0 soldiers rather than throwing.
            return attackMemeber == null ? 0 : attackMemeber.GetPlayerArmy().GetTroopCount();
        }
        return playerTroop == null ? 0 : playerTroop.GetTroopCount();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        // Bind draws Self and Other grids the same way; only AddTeam and Lock differ.
        bool hasMember = gridState == ArmyState.Self || gridState == ArmyState.Other;
        switch (dataBind.key)
        {
            case "panel_member":
                dataBind.gameObject.SetActive(hasMember);
                break;
            case "panel_add":
                dataBind.gameObject.SetActive(gridState == ArmyState.AddTeam);
                break;
            case "panel_lock":
                dataBind.gameObject.SetActive(gridState == ArmyState.Lock);
                break;
            case "name_player":
                PlayerInfo info = GetPlayerInfo();
                // The text is empty for free or locked grids, and also when no player info is
                // found.
                dataBind.Text.text = hasMember && info != null ? info.playerName : "";
                break;
            case "num_troops":
                dataBind.Text.text = hasMember ? GetTroopCount().ToString() : "";
                break;
            case "text_arrived":
                dataBind.gameObject.SetActive(hasMember && arrived);
                break;
            case "icon_open":
                dataBind.gameObject.SetActive(hasMember && iconOpen);
                break;
            case "icon_close":
                dataBind.gameObject.SetActive(hasMember && !iconOpen);
                break;
        }
        yield break;
    }
}
