/*
 * Collects the UI pieces of one army-selection cell as its DataBind children are bound. It stores
 * them in a TroopUIMapper that ViewArmySelectListAdapter later fills with card data. OnClose runs
 * when the cell is destroyed, if it was set.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewArmySelectListCellMapper : UIViewDataBind
{
	public TroopUIMapper uiMapper = new TroopUIMapper();

	public GameObject troopNamePanel;

	public Text troopName;

	public Action OnClose;

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
		// These keys are recognised, but nothing is stored for them, so the mapper is left
		// untouched.
		case "btn_HELP":
		case "cell_soldiertype":
		case "Panel_effect":
			break;
		case "cell_bg":
			this.uiMapper.armyMapper.iconBg = dataBind.GetComponent<MyImage>();
			break;
		case "cell_icon":
			this.uiMapper.armyMapper.icon = dataBind.GetComponent<MyImage>();
			break;
		case "icon_star1":
			this.uiMapper.armyMapper.starBg = dataBind.GetComponent<MyImage>();
			break;
		// Status panels and their timer texts go to the troop-level mapper, while the card visuals
		// go to its nested armyMapper.
		case "pane_fatigue":
			this.uiMapper.fatiguePanel = dataBind.gameObject;
			break;
		case "pane_injured":
			this.uiMapper.injuredPanel = dataBind.gameObject;
			break;
		case "panel_conscription":
			this.uiMapper.conscriptionPanel = dataBind.gameObject;
			break;
		case "soldier_num":
			this.uiMapper.armyMapper.num = dataBind.GetComponent<Text>();
			break;
		case "soldier_name":
			this.uiMapper.armyMapper.cardName = dataBind.GetComponent<Text>();
			break;
		// These two fields back the troop name tag that the adapter's FillItemData shows or hides.
		case "tag_troopsnum":
			this.troopNamePanel = dataBind.gameObject;
			break;
		case "text_troopsnum":
			this.troopName = dataBind.GetComponent<Text>();
			break;
		case "time_pane_fatigue":
			this.uiMapper.fatigueTime = dataBind.GetComponent<Text>();
			break;
		case "time_pane_injured":
			this.uiMapper.injuredTime = dataBind.GetComponent<Text>();
			break;
		case "time_panel_conscription":
			this.uiMapper.conscriptionTime = dataBind.GetComponent<Text>();
			break;
		case "type_value":
			this.uiMapper.armyMapper.iconTypeNum = dataBind.GetComponent<Text>();
			break;
		case "typeicon":
			this.uiMapper.armyMapper.iconType = dataBind.GetComponent<MyImage>();
			break;
		}
		yield break;
	}

	private void OnDestroy()
	{
		// This guard keeps destruction silent when no callback was assigned.
		if (this.OnClose != null)
		{
			this.OnClose();
		}
	}
}
