/*
 * Shows one expedition troop group in a selectable cell. Bind runs once per bound UI element and
 * stores that element's component or GameObject in a field chosen by its key. Many keys are
 * accepted but store nothing. StartEnd fills the cell from the currently selected expedition
 * troop. SetTroopSelectCell can refill it for any group and attach a click callback. The fill
 * methods use the stored fields directly, so the matching keys must have been bound before they
 * run.
 */
using System;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ViewExpeditionTroopLogic : UIViewDataBind
{
	private Text troopState;
	private Text troopCount;
	private Text troopSpeed;
	private Text troopDamage;
	private Text tileText;
	private GameObject troopSlot1;
	private GameObject troopSlot2;
	private GameObject troopSlot3;
	private Button selectBtn;
	private GameObject panelTitle;
	private GameObject panelTroop;
	private Action<int> OnCellClick;
	private Text troopName;
	/// <summary>
	/// Keys that match no case, or match an empty case, leave every field unchanged; the method
	/// yields a single 0 once the switch is done.
	/// </summary>
	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch(dataBind.key)
		{
			case "btn_click":
			{
				selectBtn = dataBind.GetComponent<Button>();
				break;
			}
			case "attributes":
			{
				break;
			}
			case "attributes_destruction":
			{
				break;
			}
			case "attributes_destruction_num":
			{
				troopDamage = dataBind.GetComponent<Text>();
				break;
			}
			case "attributes_speed":
			{
				break;
			}
			case "attributes_speed_num":
			{
				troopSpeed = dataBind.GetComponent<Text>();
				break;
			}
			case "attributes_troop":
			{
				break;
			}
			case "attributes_troop_num":
			{
				troopCount = dataBind.GetComponent<Text>();
				break;
			}
			case "disableSelection":
			{
				break;
			}
			case "title":
			{
				// One binding gives both the panel that ShowLockTitle turns on and the Text it
				// writes the lock tip into.
				panelTitle = dataBind.gameObject;
				tileText = dataBind.GetComponent<Text>();
                    break;
			}
			case "troops":
			{
				panelTroop = dataBind.gameObject;
                    break;
			}
			case "troops_1":
			{
				break;
			}
			case "troops_1_arm":
			{
				troopSlot1 = dataBind.gameObject;
				break;
			}
			case "troops_1_bg":
			{
				break;
			}
			case "troops_2":
			{
				break;
			}
			case "troops_2_arm":
			{
				troopSlot2 = dataBind.gameObject;
                    break;
			}
			case "troops_2_bg":
			{
				break;
			}
			case "troops_3":
			{
				break;
			}
			case "troops_3_arm":
			{
				troopSlot3 = dataBind.gameObject;
				break;
			}
			case "troops_3_bg":
			{
				break;
			}
			case "troops_state":
			{
				troopState = dataBind.GetComponent<Text>();
				break;
			}
			case "troops_troopnum":
			{
                    troopName = dataBind.GetComponent<Text>();
                    break;
			}
			case "weishangzhen1":
			{
				break;
			}
			case "weishangzhen2":
			{
				break;
			}
			case "weishangzhen3":
			{
				break;
			}
		}
		yield return 0;
	}

	public override void StartEnd()
	{
		// The click handler passed here is null, so pressing the button does nothing until the
		// cell is filled again with a callback.
		SetTroopSelectCell(ANetModulesDataAtlas.selectedExpeditionTroop.troopId, null);
	}

	public void SetTroopSelectCell(byte troopGroupID, Action<int> click)
	{
		TroopGroup troopGroup;
		// An id missing from the dictionary leaves the cell as it was and raises no error.
		if (Singleton<ArmyTroopManager>.Instance.ArmyTroopDict.TryGetValue(troopGroupID, out troopGroup))
		{
			SetTroopSelectCell(troopGroup, click);
		}
	}

	public void SetTroopSelectCell(TroopGroup troopGroup, Action<int> click)
	{
		// The callback is kept in a field and read by the listener at click time; a null callback
		// makes the click a no-op.
		OnCellClick = click;
		panelTroop.SetActive(true);
		troopCount.text = troopGroup.ArmyCount.ToString();
		troopSpeed.text = troopGroup.ArmySpeed.ToString();
		troopDamage.text = troopGroup.ArmyDamage.ToString();
		troopState.text = troopGroup.GetStateDesc();
		troopName.text= ZaldeVexTools.GetStringContentFormat(string.Format("NewTeamcell_{0}_budui", troopGroup.TroopId));
		// Slot numbers run in reverse: troopSlot1 shows slot 3 and troopSlot3 shows slot 1.
		SetArmySlot(troopSlot1, troopGroup.TroopId, 3);
		SetArmySlot(troopSlot2, troopGroup.TroopId, 2);
		SetArmySlot(troopSlot3, troopGroup.TroopId, 1);
		// Clearing the listeners first keeps a single handler on the button when the cell is
		// refilled for another group.
		selectBtn.onClick.RemoveAllListeners();
		selectBtn.onClick.AddListener(delegate
		{
			if (OnCellClick != null)
				OnCellClick((int)troopGroup.TroopId);
		});
	}

	private void SetArmySlot(GameObject parent, int troopId, int slotId)
	{
		ArmyTroopGroupCell armySlot = ArmyTroopGroupCell.Create(troopId, slotId);
		ZaldeVexTools.SetParent(armySlot.transform, parent.transform);
	}

	public void ShowLockTitle(string lockTip)
	{
		// Switches the cell to a locked view, with the troop details hidden and the title panel
		// showing lockTip.
		panelTroop.SetActive(false);
		panelTitle.SetActive(true);
		tileText.text = lockTip;
	}
}
