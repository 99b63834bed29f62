/*
 * A list cell holding the text labels and arrow objects of one soldier property row, plus a static
 * reference to the cell last started or spawned, which is cleared whenever any cell despawns.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewSoldierPropertyCellMapper : ListViewCell
{
    public static ViewSoldierPropertyCellMapper instance;

    [UIBind("property_name")]
    public Text propertyName;

    [UIBind("property_value")]
    public Text propertyValue;

    [UIBind("property_changeup")]
    public Text propertyExtraValue;

    [UIBind("property_changedown")]
    public Text propertyDecreaseValue;

    [UIBind("arrowgreen")]
    public GameObject panelGreen;

    [UIBind("arrowred")]
    public GameObject panelRed;

    protected override bool IsBindOverrited { get { return false; } }

    public override void StartBegin()
    {
        instance = this;
	}

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
	}

	public override void OnDeSpawn()
	{
        base.OnDeSpawn();
        // This runs after the base teardown, and it nulls the reference even if another cell has
        // since become instance.
        instance = null;
	}
}
