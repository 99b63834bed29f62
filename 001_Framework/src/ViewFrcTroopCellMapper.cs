/*
 * A troop row showing a name and a count for each side, each side in its own panel. The UIBind
 * attributes name the keyed child objects for each field.
 */
using Framework;
using UnityEngine.UI;
using UnityEngine;

public class ViewFrcTroopCellMapper : ListViewCell
{
    protected override bool IsBindOverrited
    {
        get { return false; }
    }

    #region base values of troops
	[UIBind("cell_name_me")]
	public Text nameMy;
	[UIBind("cell_num_me")]
	public Text numMy;
	[UIBind("cell_name_enemy")]
	public Text nameThey;
	[UIBind("cell_num_enemy")]
	public Text numThey;
	[UIBind("panel_me")]
	public GameObject panelMy;
	[UIBind("panel_enemy")]
	public GameObject panelThey;
    #endregion
}
