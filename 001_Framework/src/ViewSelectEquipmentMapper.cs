/*
 * Holds one picker cell's parts, which BindOnAwake assigns from their bind keys.
 * ViewSelectEquipmentAdapter.FillItemData draws them and wires the click. The cell_icon key
 * supplies both the icon image and the button, so the icon is the click target. The five
 * panel_star keys fill the stars array in order.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewSelectEquipmentMapper : ListViewCell
{

	/// <summary>
	/// Every cell writes itself here in StartBegin and OnSpawn. With many cells it points at the
	/// last one, and any cell's despawn clears it.
	/// </summary>
	public static ViewSelectEquipmentMapper instance;
	public MyImage cellBG;
	public MyImage cellIcon;
	public Text cellLevel;
	public GameObject cellTag;
	public GameObject panelSelect;
	public GameObject panelStar;
	/// <summary>
	/// Five slots, filled from panel_star1 through panel_star5 at indices 0 to 4.
	/// </summary>
	public GameObject[] stars = new GameObject[5];
	public Button cellBtn;


    protected override bool IsBindOnAwake
    {
        get
        {
            return true;
        }
    }

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
	
    public override void BindOnAwake(DataBind dataBind)
    {
		switch (dataBind.key)
		{
			case "cell_bg":
				cellBG = dataBind.GetComponent<MyImage>();
				break;
			
			case "cell_icon":
				cellIcon = dataBind.GetComponent<MyImage>();
				// The icon object also carries the button the adapter wires.
				cellBtn = dataBind.GetComponent<Button>();
				break;
			case "cell_level":
				cellLevel = dataBind.GetComponent<Text>();
				break;
			
			case "cell_tag":
				cellTag = dataBind.gameObject;
				break;
			
			case "panel_select":
				panelSelect = dataBind.gameObject;
				break;
			case "panel_star1":
				stars[0] = dataBind.gameObject;
				break;
			case "panel_star2":
				stars[1] = dataBind.gameObject;
				break;
			case "panel_star3":
				stars[2] = dataBind.gameObject;
				break;
			case "panel_star4":
				stars[3] = dataBind.gameObject;
				break;
			case "panel_star5":
				stars[4] = dataBind.gameObject;
				break;
			case "panel_starbg":
				panelStar = dataBind.gameObject;
				break;
			default:
				break;
		}
    }
	
	public override void StartBegin ()
	{
		instance = this;
		// A null stars array is replaced with five empty slots.
		if (stars == null) stars = new GameObject[5]; 
	}
	
	public override void OnSpawn ()
	{
		instance = this;
		base.OnSpawn ();
	}
	
	public override void OnDeSpawn ()
	{
		base.OnDeSpawn ();
		instance = null;
	}	
}
