/*
 * Holds the UI pieces of one list cell that shows up to four force entries side by side, plus five
 * soldier class pictures. Awake creates arrays of fixed size, BindOnAwake fills each slot by
 * turning a DataBind key into an index, and BindModule wires four buttons to callbacks kept in
 * btnAction. Other code reads the filled arrays to show each entry and sets btnAction entries to
 * handle clicks. Slots run from 0 to 3, except soldierClassPic (0 to 4) and the inner forceLevel
 * arrays (0 to 2).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UnityEngine.Events;
using Framework;


public class ViewForceDetailCellMapper : ListViewCell
{
	protected override bool IsBindOnAwake {
		get { return true; }
	}
	protected override bool IsBindOverrited {
		get { return false; }
	}
	public MyImage[] forceIcon;
	public MyImage[] nameBG;
	public MyImage[] soldierClassPic;
	public Text[] forceName;
	public Text[] forceNum;
	public GameObject[] forcePanel;
	public MyImage[] soldierLevelBg;
	public MyImage[] attackRange;
	public MyImage[] attackType;
	/// <summary>
	/// Jagged array: the first index picks the entry (0 to 3) and the second the level marker (0 to
	/// 2); Awake creates both dimensions.
	/// </summary>
	public GameObject[][] forceLevel;
	public GameObject[] panelUpgradingTag;
	public GameObject[] panelUpgrading;
	public Text[] upgradingTimer;
	/// <summary>
	/// One click callback per entry; the listeners read them at click time, so they can be set or
	/// replaced at any point after binding.
	/// </summary>
	public Action[] btnAction;
	/// <summary>
	/// Becomes true only when the key force_icon_1 is bound; no other key changes it.
	/// </summary>
	public bool isDone = false;

	public override void Awake ()
	{
		// The arrays are created before base.Awake so every slot BindOnAwake writes already
		// exists; if base.Awake triggers binding, moving these lines after it would hit a null
		// array on the first write.
		forceIcon = new MyImage[4];
		soldierClassPic = new MyImage[5];
		nameBG = new MyImage[4];
		forceName = new Text[4];
		forceNum = new Text[4];
		forcePanel = new GameObject[4];
		soldierLevelBg = new MyImage[4];
		attackRange = new MyImage[4];
		attackType = new MyImage[4];
		panelUpgradingTag = new GameObject[4];
		panelUpgrading = new GameObject[4];
		upgradingTimer = new Text[4];
		btnAction = new Action[4];
		forceLevel = new GameObject[4][];
		// Each entry gets three level objects, matching the keys force_lv_X1 to force_lv_X3.
		for (int i = 0; i < 4; i++) {
			forceLevel [i] = new GameObject[3];
		}
		base.Awake ();
	}
	
	public override void BindOnAwake (DataBind dataBind)
	{
		// Keys end in a number from 1 to 4 that becomes index 0 to 3, so force_name_3 goes to
		// forceName[2]. A key that matches no case is ignored, and a slot whose key never arrives
		// stays null.
		switch (dataBind.key) {
		case "force_icon_1":
			isDone = true;
			forceIcon[0] = dataBind.GetComponent<MyImage>();
			break;
		case "force_name_1":
			forceName[0] = dataBind.GetComponent<Text>();
			break;
		case "force_num_1":
			forceNum[0] = dataBind.GetComponent<Text>();
			break;
		case "soldier_levelBg_1":
			soldierLevelBg[0] = dataBind.GetComponent<MyImage>();
			break;
		// Two-digit suffix: the first digit picks the entry and the second the level, so
		// force_lv_23 lands in forceLevel[1][2].
		case "force_lv_11":
			forceLevel[0][0] = dataBind.gameObject;
			break;
		case "force_lv_12":
			forceLevel[0][1] = dataBind.gameObject;
			break;
		case "force_lv_13":
			forceLevel[0][2] = dataBind.gameObject;
			break;
		case "nameBg1":
			nameBG[0] = dataBind.GetComponent<MyImage>();
			break;
		case "attackRange_1":
			attackRange[0] = dataBind.GetComponent<MyImage>();
			break;
		case "force_icon_2":
			forceIcon[1] = dataBind.GetComponent<MyImage>();
			break;
		case "force_name_2":
			forceName[1] = dataBind.GetComponent<Text>();
			break;
		case "force_num_2":
			forceNum[1] = dataBind.GetComponent<Text>();
			break;
		case "soldier_levelBg_2":
			soldierLevelBg[1] = dataBind.GetComponent<MyImage>();
			break;
		case "force_lv_21":
			forceLevel[1][0] = dataBind.gameObject;
			break;
		case "force_lv_22":
			forceLevel[1][1] = dataBind.gameObject;
			break;
		case "force_lv_23":
			forceLevel[1][2] = dataBind.gameObject;
			break;
		case "nameBg2":
			nameBG[1] = dataBind.GetComponent<MyImage>();
			break;
		case "attackRange_2":
			attackRange[1] = dataBind.GetComponent<MyImage>();
			break;
		case "force_icon_3":
			forceIcon[2] = dataBind.GetComponent<MyImage>();
			break;
		case "force_name_3":
			forceName[2] = dataBind.GetComponent<Text>();
			break;
		case "force_num_3":
			forceNum[2] = dataBind.GetComponent<Text>();
			break;
		case "soldier_levelBg_3":
			soldierLevelBg[2] = dataBind.GetComponent<MyImage>();
			break;
		case "force_lv_31":
			forceLevel[2][0] = dataBind.gameObject;
			break;
		case "force_lv_32":
			forceLevel[2][1] = dataBind.gameObject;
			break;
		case "force_lv_33":
			forceLevel[2][2] = dataBind.gameObject;
			break;
		case "nameBg3":
			nameBG[2] = dataBind.GetComponent<MyImage>();
			break;
		case "attackRange_3":
			attackRange[2] = dataBind.GetComponent<MyImage>();
			break;
		case "force_icon_4":
			forceIcon[3] = dataBind.GetComponent<MyImage>();
			break;
		case "force_name_4":
			forceName[3] = dataBind.GetComponent<Text>();
			break;
		case "force_num_4":
			forceNum[3] = dataBind.GetComponent<Text>();
			break;
		case "soldier_levelBg_4":
			soldierLevelBg[3] = dataBind.GetComponent<MyImage>();
			break;
		case "force_lv_41":
			forceLevel[3][0] = dataBind.gameObject;
			break;
		case "force_lv_42":
			forceLevel[3][1] = dataBind.gameObject;
			break;
		case "force_lv_43":
			forceLevel[3][2] = dataBind.gameObject;
			break;
		case "nameBg4":
			nameBG[3] = dataBind.GetComponent<MyImage>();
			break;
		case "attackRange_4":
			attackRange[3] = dataBind.GetComponent<MyImage>();
			break;
		// Panels, upgrade tags and upgrade panels keep the GameObject itself rather than a
		// component.
		case "force_panel_1":
			forcePanel[0] = dataBind.gameObject;
			break;
		case "force_panel_2":
			forcePanel[1] = dataBind.gameObject;
			break;
		case "force_panel_3":
			forcePanel[2] = dataBind.gameObject;
			break;
		case "force_panel_4":
			forcePanel[3] = dataBind.gameObject;
			break;
		case "Panel_upgradeTag1":
			panelUpgradingTag[0] = dataBind.gameObject;
			break;
		case "Panel_upgradeTag2":
			panelUpgradingTag[1] = dataBind.gameObject;
			break;
		case "Panel_upgradeTag3":
			panelUpgradingTag[2] = dataBind.gameObject;
			break;
		case "Panel_upgradeTag4":
			panelUpgradingTag[3] = dataBind.gameObject;
			break;
		case "Panel_upgrade1":
			panelUpgrading[0] = dataBind.gameObject;
			break;
		case "Panel_upgrade2":
			panelUpgrading[1] = dataBind.gameObject;
			break;
		case "Panel_upgrade3":
			panelUpgrading[2] = dataBind.gameObject;
			break;
		case "Panel_upgrade4":
			panelUpgrading[3] = dataBind.gameObject;
			break;
		case "force_upgradetime_1":
			upgradingTimer[0] = dataBind.GetComponent<Text>();
			break;
		case "force_upgradetime_2":
			upgradingTimer[1] = dataBind.GetComponent<Text>();
			break;
		case "force_upgradetime_3":
			upgradingTimer[2] = dataBind.GetComponent<Text>();
			break;
		case "force_upgradetime_4":
			upgradingTimer[3] = dataBind.GetComponent<Text>();
			break;
		// Five soldier pictures, soldierpic_1 to soldierpic_5, map to indices 0 to 4, one more
		// than the four entry slots.
		case "soldierpic_1":
			soldierClassPic[0] = dataBind.GetComponent<MyImage>();
			break;
		case "soldierpic_2":
			soldierClassPic[1] = dataBind.GetComponent<MyImage>();
			break;
		case "soldierpic_3":
			soldierClassPic[2] = dataBind.GetComponent<MyImage>();
			break;
		case "soldierpic_4":
			soldierClassPic[3] = dataBind.GetComponent<MyImage>();
			break;
		case "soldierpic_5":
			soldierClassPic[4] = dataBind.GetComponent<MyImage>();
			break;
		// The icon_soldiertag keys fill attackType.
		case "icon_soldiertag1":
			attackType [0] = dataBind.GetComponent<MyImage>();
			break;
		case "icon_soldiertag2":
			attackType [1] = dataBind.GetComponent<MyImage>();
			break;
		case "icon_soldiertag3":
			attackType [2] = dataBind.GetComponent<MyImage>();
			break;
		case "icon_soldiertag4":
			attackType [3] = dataBind.GetComponent<MyImage>();
			break;
		}
	}

	public override void BindModule (DataBind dataBind,Button button)
	{
		// Each matching call adds another listener to the given button, so binding the same button
		// twice makes one click run its action twice.
		switch (dataBind.key) {
		case "btn_forceCell1":
			// The lambda reads btnAction[0] when the click happens instead of capturing its value
			// now; if the slot is null, the click does nothing.
			button.onClick.AddListener (() => {
				if (btnAction [0] != null)
					btnAction [0] ();
			});
			break;
		case "btn_forceCell2":
			button.onClick.AddListener (() => {
				if (btnAction [1] != null)
					btnAction [1] ();
			});
			break;
		case "btn_forceCell3":
			button.onClick.AddListener (() => {
				if (btnAction [2] != null)
					btnAction [2] ();
			});
			break;
		case "btn_forceCell4":
			button.onClick.AddListener (() => {
				if (btnAction [3] != null)
					btnAction [3] ();
			});
			break;
		}
	}
}
