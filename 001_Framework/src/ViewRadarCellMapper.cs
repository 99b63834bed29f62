/*
 * Holds the radar cell's bound widgets and the troop it shows. The two buttons are captured in
 * BindModule by key, and their clicks forward to clickCell and clickCoordinate, which
 * ViewRadarCellAdapter assigns on each fill. The null checks make clicks before the first fill do
 * nothing.
 */
using System;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewRadarCellMapper : ListViewCell
{
	[UIBind("icon")]
	public MyImage icon;

	[UIBind("player_name")]
	public Text playerName;

	[UIBind("player_lv")]
	public Text playerLv;

	[UIBind("Coordinate")]
	public Text coordinate;

	[UIBind("attack")]
	public Text tips;

	[UIBind("time_progressBar")]
	public Slider timeProcessBar;

	[UIBind("detect_info")]
	public Text time;

	/// <summary>
	/// Not bound by attribute; it is set only when BindModule sees btn_moreInfo, and the adapter
	/// skips filling while it is null.
	/// </summary>
	public Button btnMoreInfo;

	public Button btnCoordinate;

	public System.Action clickCell;

	public System.Action clickCoordinate;

	public WorldExpeditionTroop worldExpeditionTroop;

	protected override bool IsBindOverrited
	{
		get
		{
			return false;
		}
	}

	public override void BindModule(DataBind dataBind, Button button)
	{
		switch (dataBind.key)
		{
		case "btn_moreInfo":
			this.btnMoreInfo = button;
			button.onClick.AddListener(delegate()
			{
				if (this.clickCell != null)
				{
					this.clickCell();
				}
			});
			return;
		case "coordinatebtn":
			this.btnCoordinate = button;
			button.onClick.AddListener(delegate()
			{
				if (this.clickCoordinate != null)
				{
					this.clickCoordinate();
				}
			});
			return;
		default:
			return;
		}
	}
}
