/*
 * Row view for the alliance city list; its fields are bound by key when the row wakes and are then
 * filled by ViewAllianceCityAdapter.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewAllianceCityMapper : ListViewCell
{
	public GameObject mainCity;
	public GameObject normalCity;
	public MyImage icon;
	public Text citytype;
	public Text candidate;
	public Text coord;
	public Button enter;
	public Text techPoints;
	public Text foodPoints;
	public Text metalPoints;
	public Text oilPoints;
	public Text alloyPoints;
	
	public Npccity npccity;
	/// <summary>
	/// Map coordinate of the row's city, written by the adapter from the occupied city's position.
	/// </summary>
	public Vector2 coordinate;
	
	protected override bool IsBindOnAwake
	{
		get { return true; }
	}
	
	protected override bool IsBindOverrited
	{
		get { return false; }
	}
	
	public override void BindOnAwake (DataBind dataBind)
	{
		switch (dataBind.key) {
			case "activityname":
				candidate = dataBind.GetComponent<Text>();
				// The candidate text is hidden as soon as it is bound, and nothing in this row
				// shows it again.
				candidate.gameObject.SetActive(false);
				break;
			case "coordinatenum":
				coord = dataBind.GetComponent<Text>();
				break;
			case "image_cityiconbgmain":
				mainCity = dataBind.gameObject;
				break;
			case "image_cityiconbg":
				normalCity = dataBind.gameObject;
				break;
			case "cityicon":
				icon = dataBind.GetComponent<MyImage>();
				break;
			case "citytype":
				citytype = dataBind.GetComponent<Text>();
				break;
			case "icon1_num":
				techPoints = dataBind.GetComponent<Text>();
				break;
			case "icon2_num":
				foodPoints = dataBind.GetComponent<Text>();
				break;
			case "icon3_num":
				metalPoints = dataBind.GetComponent<Text>();
				break;
			case "icon4_num":
				oilPoints = dataBind.GetComponent<Text>();
				break;
			case "icon5_num":
				alloyPoints = dataBind.GetComponent<Text>();
				break;
		}
	}
	
	public override void BindModule (DataBind dataBind, Button button)
	{

		switch (dataBind.key) {
			case "btn_goin":
				enter = button;
				// The lambda reads the coordinate field at click time, so it publishes whatever
				// the adapter last wrote for this row, not the value present at binding.
				enter.onClick.AddListener(() => {
					ANetModulesDataAtlas.selectedCoordinate = coordinate;
				});
				break;
		}
	}
}
