/*
 * Cell view for one favorite coordinate in the lists run by ViewMyFavoriteCoordinatesLogic. UIBind
 * attributes tie fields to named children, and BindModule captures the goto and edit buttons and
 * reports their clicks to the logic singleton.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewMyFavoriteCoordinatesMapper : ListViewCell
{
	[UIBindAttribute("Panel_toggle")]
	public UnityEngine.GameObject togglePanel;

	[UIBindAttribute("cell_toggle")]
	public Toggle toggle;

	public MyImage flagImage;

	public GameObject selected;

	public Button gotoButton;

	public Button editButton;

	/// <summary>
	/// Never null, and its position is the key the logic uses in deleteCandidateDic.
	/// </summary>
	public FavoriteCoordinate favoriteCoordinate = new FavoriteCoordinate();

	public string flagName;

	[UIBindAttribute("name")]
	public UnityEngine.UI.Text coordinateName;

	[UIBindAttribute("cell_icon")]
	public UnityEngine.UI.Image icon;

	[UIBindAttribute("cell_coordinate")]
	public UnityEngine.UI.Text coordinate;

	protected override bool IsBindOverrited
	{
		get
		{
			return false;
		}
	}

	public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button)
	{
		string key = dataBind.key;
		if (key != null)
		{
			// The btn_bgm key wires the goto button and btn_cell_edit wires the edit button; other
			// keys are ignored.
			if (!(key == "btn_bgm"))
			{
				if (key == "btn_cell_edit")
				{
					editButton = button;
					editButton.onClick.AddListener(delegate
					{
						FavoriteCoordinate.requestType = 1;
						ViewMyFavoriteCoordinatesLogic.Instance.selectedFavoriteCoordinate = favoriteCoordinate;
					});
				}
			}
			else
			{
				gotoButton = button;
				gotoButton.onClick.AddListener(delegate
				{
					ViewMyFavoriteCoordinatesLogic.Instance.ClickedCell = this;
				});
			}
		}
	}
}
