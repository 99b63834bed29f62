/*
 * Implements a list cell that collects its child widgets by bind key, storing them in its own
 * fields and in a Soldier holder. SoldierHelper later fills that holder from a Troop. FillSoldier
 * points the holder at this cell's object, rebinds, and then fills it, so the widget references
 * exist before data is written.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;

public class ViewSoldierProductCellInfoMapper : ListViewCell
{
	public MyImage icon;
	public MyImage nameBg;
	public MyImage level;
	public Text cell_name;
	public GameObject selected;
	public GameObject locked;
	public GameObject soldierLv;
	public GameObject cd;
	/// <summary>
	/// Fixed at three slots; keys soldier_level1 to soldier_level3 fill indices 0 to 2.
	/// </summary>
	public GameObject[] starlist = new GameObject[3];

	public Button btn;
	public MyImage attackRange;
	public MyImage attackType;
	public Text soldierCount;

	/// <summary>
	/// Shares the cell's widget components instead of holding its own; SoldierHelper writes through
	/// these references.
	/// </summary>
	public Soldier soldier = new Soldier();

	protected override bool IsBindOnAwake{
		get{
			return true;
		}
	}

	protected override bool IsBindOverrited{
		get{
			return false;
		}
	}

	public override void StartBegin(){
		// Gives the holder this cell's GameObject as its panel.
		soldier.panel = gameObject;
	}

	public override void BindOnAwake(DataBind dataBind){
		switch(dataBind.key){
		case "soldier_icon":
			soldier.icon = dataBind.GetComponent<MyImage>();
			break;
		case "soldier_name":
			soldier.name = dataBind.GetComponent<Text>();
			break;
		// One image component serves as the cell's attackType and as both the holder's attackType
		// and armyType.
		case "icon_soldiertag":
			MyImage _iconSoldiertag = dataBind.GetComponent<MyImage>();
			attackType = _iconSoldiertag;
			soldier.attackType = _iconSoldiertag;
			soldier.armyType = _iconSoldiertag;
			break;
		case "cell_icon":
			icon = dataBind.GetComponent<MyImage>();
			break;
		// The name background also serves as the holder's quality image.
		case "nameBg":
			MyImage _nameBg = dataBind.GetComponent<MyImage>();
			nameBg = _nameBg;
			soldier.quality = _nameBg;
			break;
		case "cell_level":
			level = dataBind.GetComponent<MyImage>();
			break;
		case "attackRange":
			MyImage _attackRange = dataBind.GetComponent<MyImage>();
			attackRange = _attackRange;
			soldier.attackRange = _attackRange;
			break;
		case "cell_name":
			cell_name = dataBind.GetComponent<Text>();
			break;
		case "cell_unlock":
			locked = dataBind.gameObject;
			break;
		case "cell_selected":
			selected = dataBind.gameObject;
			break;
		case "cell_cd":
			cd = dataBind.gameObject;
			break;
		case "soldier_levelBg":
			soldierLv = dataBind.gameObject;
			soldier.level = dataBind.gameObject;
			break;
		case "soldier_level1":
			starlist[0] = dataBind.gameObject;
			break;
		case "soldier_level2":
			starlist[1] = dataBind.gameObject;
			break;
		case "soldier_level3":
			starlist[2] = dataBind.gameObject;
			break;
		case "btn_cell":
			btn = dataBind.GetComponent<Button>();
			break;
		// The same Text is the cell's soldierCount and the holder's count.
		case "soldier_num":
			Text _num = dataBind.GetComponent<Text>();
			soldierCount = _num;
			soldier.count = _num;
			break;
		}
	}

	/// <summary>
	/// StartBegin and RefreshDataBind run first so the holder's panel and widgets are set before
	/// SoldierHelper fills them from the troop.
	/// </summary>
	public void FillSoldier(Troop troop){
		StartBegin();
		RefreshDataBind();
		SoldierHelper.FillSoldier(troop, soldier);
	}
}
