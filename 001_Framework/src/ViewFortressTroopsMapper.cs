/*
 * A list cell for one fortress troop slot that gathers its panels, labels, buttons and soldier
 * widgets by data-bind key. Soldier widgets are kept in five parallel four-slot arrays, so one
 * index addresses the icon, name, count, quality and attack-range image of the same row. Clicking
 * the retreat button copies the cell's garrisonInfo into ANetModulesDataAtlas. FillSoldiers passes
 * each troop in a list to FillSoldier.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Framework;


/// <summary>
/// 模块详细
/// </summary>
public class ViewFortressTroopsMapper : ListViewCell {
	public GameObject panelUsable;
	public GameObject PanelLocked;
	public GameObject PanelAllot;
	public GameObject PanelEmpty;
	 
	public Text troopID;
	public Text troopID1;

	public MyImage[] soldierIcons;
	public Text[] soldierNames;
	public Text[] soldierCounts;
	public MyImage[] soldierQualities;
	public MyImage[] soldierAttackRanges;

	public Text fortressUnlockLevel;
	public Button retreatButton;
	public Button allotButton;

	public Army fixedArmyTop;
	public Sprite sprite;

	public int level;
	public int posType;
	public WorldTroop garrisonInfo;


	protected override bool IsBindOnAwake {
		get { return true; }
	}
	protected override bool IsBindOverrited {
		get { return false; }
	}
	
	
	/// <summary>
	/// The arrays are created before base.Awake so they exist for any binding it triggers.
	/// BindOnAwake writes into them by index and would fail on a null array.
	/// </summary>
	public override void Awake()
	{
		// This replaces any arrays assigned in the inspector with fresh four-slot arrays. Four
		// matches the four slot keys of each kind handled in BindOnAwake.
		soldierIcons = new MyImage[4];
		soldierNames = new Text[4];
		soldierCounts = new Text[4];
		soldierQualities = new MyImage[4];
		soldierAttackRanges = new MyImage[4];

		base.Awake();
	}
	
	#region Data bind

	public override void BindOnAwake(DataBind dataBind)
	{
		switch (dataBind.key)
		{
		case "panel_usable":
			this.panelUsable = dataBind.gameObject;
			break;


		case "panel_locked":
			this.PanelLocked = dataBind.gameObject;
			// The unlock-level label is a descendant named "info" under the locked panel, not the
			// bound object itself.
			this.fortressUnlockLevel = dataBind.transform.FindDeepChild("info").GetComponent<Text>();
			break;

				
		case "Panel_allot":
			this.PanelAllot = dataBind.gameObject;
			break;
			
		case "Panel_empty":
			this.PanelEmpty = dataBind.gameObject;
			break;

		case "cell_ID":
			troopID = dataBind.GetComponent<Text>();
			
			break;
			
			
		case "cell_ID1":
			troopID1 = dataBind.GetComponent<Text>();
			
			break;
			
			
		// Slot order is top 0, mid 1, bottom 2, sky 3. The numbered keys (number_soldier_N,
		// nameBgN, attackRange_N) map 1-based N to index N-1, keeping all five arrays aligned.
		case "soldier_icon_top":
			soldierIcons[0] = dataBind.GetComponent<MyImage>();
			
			break;
			
		case "soldier_icon_mid":
			soldierIcons[1] = dataBind.GetComponent<MyImage>();
			break;
			
		case "soldier_icon_bottom":
			soldierIcons[2] = dataBind.GetComponent<MyImage>();
			break;

		case "soldier_icon_sky":
			soldierIcons[3] = dataBind.GetComponent<MyImage>();
			break;
			
		case "soldier_name_top":
			soldierNames[0]= dataBind.GetComponent<Text>();
			break;

		case "soldier_name_mid":
			soldierNames[1]= dataBind.GetComponent<Text>();
			break;

		case "soldier_name_bottom":
			soldierNames[2]= dataBind.GetComponent<Text>();
			break;

		case "soldier_name_sky":
			soldierNames[3]= dataBind.GetComponent<Text>();
			break;

		case "number_soldier_1":
			soldierCounts[0]= dataBind.GetComponent<Text>();
			break;

		case "number_soldier_2":
			soldierCounts[1]= dataBind.GetComponent<Text>();
			break;
		
		case "number_soldier_3":
			soldierCounts[2]= dataBind.GetComponent<Text>();
			break;

		case "number_soldier_4":
			soldierCounts[3]= dataBind.GetComponent<Text>();
			break;

		case "nameBg1":
			soldierQualities[0]= dataBind.GetComponent<MyImage>();
			break;

		case "nameBg2":
			soldierQualities[1]= dataBind.GetComponent<MyImage>();
			break;

		case "nameBg3":
			soldierQualities[2]= dataBind.GetComponent<MyImage>();
			break;

		case "nameBg4":
			soldierQualities[3]= dataBind.GetComponent<MyImage>();
			break;

		case "attackRange_1":
			soldierAttackRanges[0]= dataBind.GetComponent<MyImage>();
			break;

		case "attackRange_2":
			soldierAttackRanges[1]= dataBind.GetComponent<MyImage>();
			break;
		
		case "attackRange_3":
			soldierAttackRanges[2]= dataBind.GetComponent<MyImage>();
			break;

		case "attackRange_4":
			soldierAttackRanges[3]= dataBind.GetComponent<MyImage>();
			break;
		}
	}


	
	public override void BindModule(DataBind dataBind, Button  button)
	{
		switch (dataBind.key)
		{
		case "btn_retreat":

			retreatButton= dataBind.GetComponent<Button>();
			// The listener reads garrisonInfo when clicked, not when bound, so it uses whatever
			// garrison was assigned last. garrisonInfo must be set before a click, because its
			// dataBaseId is read.
			retreatButton.onClick.AddListener(() =>
			{
				ANetModulesDataAtlas.retreatTroops = garrisonInfo;
				ANetModulesDataAtlas.selectedTroopID = garrisonInfo.dataBaseId;
			});
				break;
		case "btn_allot":

			// Only the reference is stored; no click handler is attached here.
			allotButton= dataBind.GetComponent<Button>();
			break;
		}
	}



	#endregion

	public void FillSoldiers(List<Troop> troops)
	{
		// troops must not be null; an empty list leaves the cell unchanged.
		for(int i=0; i<troops.Count; i++)
		{
			FillSoldier(troops[i]);
		}
	}


	void FillSoldier(Troop troop)
	{
	}
}
