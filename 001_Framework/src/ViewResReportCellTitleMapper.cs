/*
 * Holds the text fields of one resource-report title row and the row's map position.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;


public class ViewResReportCellTitleMapper : ListViewCell
{
	[UIBindAttribute("text_coordinate")]
	public Text position;
	[UIBindAttribute("text_date")]
	public Text date;
	[UIBindAttribute("text_time")]
	public Text time;
	[UIBindAttribute("text_level")]
	public Text level;
	[UIBindAttribute("text_name")]
	public Text text_name;

	public Vector2 positionVec;

	protected override bool IsBindOverrited {
		get {
			return false;
		}
	}
	/// <summary>
	/// Clicking the coordinate button copies positionVec, read at click time, into the chat
	/// manager's target coordinate.
	/// </summary>
	public override void BindModule (DataBind dataBind, Button button)
	{
		switch (dataBind.key)
		{
		case "btn_coordinate":
			button.onClick.AddListener(delegate(){
				AChatManager.gotoCoordinate=positionVec;
			});
			break;
		}
	}
	
}
