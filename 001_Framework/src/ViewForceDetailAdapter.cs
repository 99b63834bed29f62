/*
 * Sorts the current city's troops into five classes for a two-level list view. Initialize builds
 * the data once through OnItemExtendsFunc. The list then asks GetCount for the five class headers
 * and FillItemData to fill each header. It asks GetChildCount for how many rows of four sit under
 * each class, and FillMinorItemData for those rows. Both arrays share the class index 0 to 4, so
 * header i and soldier list i describe the same class, and RefreshMainCells rewrites header totals
 * from that shared data.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewForceDetailAdapter : ListViewAdapter {
	//用于存储兵种兵数
	public class SoldierClassInfo {
		public string iconId;
		public string soldierClassName;	
		public string soldierClassPic;
		public int soldierCount;

		public SoldierClassInfo(string iconId,string soldierClassName,string soldierClassPic) {
			this.iconId = iconId;
			this.soldierClassName = soldierClassName;
			this.soldierClassPic = soldierClassPic;
		}
	}

	/// <summary>
	/// One distinct troop ID within a class, holding the counts merged for it.
	/// </summary>
	public class FDSoldierInfo {
		public string soldierId;
		public int soldierCount;
		public bool isUpgrading;

		public FDSoldierInfo (string soldierId,int soldierCount,bool isUpgrading) {
			this.soldierId = soldierId;
			this.soldierCount = soldierCount;
			this.isUpgrading = isUpgrading;
		}
	}
	
	private List<FDSoldierInfo>[] ArrayOfRoleArmyList;
	private SoldierClassInfo[] armyCountArray;
	private Action onDestroyAction;

	public override void Initialize() {
		OnItemExtendsFunc();
	}

	public override int GetCount() {
		return ArrayOfRoleArmyList.Length;
	}

	public override void FillItemData(GameObject item,int cellindex) {
		ViewForceDetailSoldierMapper mapper = item.GetComponent<ViewForceDetailSoldierMapper>();
		mapper.soldierName.text = ZaldeVexTools.GetStringContentFormat(armyCountArray[cellindex].soldierClassName);
		mapper.soldierCount.text = armyCountArray[cellindex].soldierCount.ToString();
		if(armyCountArray[cellindex].iconId != string.Empty) {
			ZaldeVexTools.SetImageSprite(mapper.soldierIcon, armyCountArray[cellindex].iconId);
		}
	}

	public override void FillMinorItemData(GameObject item,int mainIndex,int cellIndex) {
		ViewForceDetailCellMapper mapper = item.GetComponent<ViewForceDetailCellMapper>();
		List<FDSoldierInfo> rar = ArrayOfRoleArmyList[mainIndex];
		// Each minor row has four panels, and slots past the end of the class list are hidden;
		// with 5 soldiers, row 1 covers indices 4 to 7 and hides panels 1, 2 and 3.
		for (int i = 0; i < 4; i++) {
			int forceIndex = cellIndex * 4 + i;
			if (forceIndex >= rar.Count) {
				mapper.forcePanel[i].SetActive(false);
			}
		}
	}

	public void OnItemExtendsFunc() {
		// Five slots, one per army type mapped in the switch below; the index order sets the
		// header order.
		ArrayOfRoleArmyList = new List<FDSoldierInfo>[5];
		armyCountArray = new SoldierClassInfo[5];
		for(int i = 0; i < 5; i++) {
			ArrayOfRoleArmyList[i] = new List<FDSoldierInfo>();
		}
		armyCountArray[0] = new SoldierClassInfo("titleBar_oc_troop1","titleTypeIcon_soldier","infantryTrainingIcon");
		armyCountArray[1] = new SoldierClassInfo("titleBar_oc_troop2","titleTypeIcon_chariot","chariotTrainingIcon");
		armyCountArray[2] = new SoldierClassInfo("titleBar_oc_troop3","titleTypeIcon_tank","tankTrainingIcon");
		armyCountArray[3] = new SoldierClassInfo("titleBar_oc_troop4","titleTypeIcon_airplane","fighterTrainingIcon");
		armyCountArray[4] = new SoldierClassInfo("titleBar_oc_troop5","titleTypeIcon_defensefacility","theTrainingIcon");

		// 给部队分类
		foreach (KeyValuePair<string, Dictionary<ZaldeVexConst.ArmyState, RoleArmy>> item in ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].roloArmyDic) {
			foreach (KeyValuePair<ZaldeVexConst.ArmyState, RoleArmy> subitem in item.Value) {
				ZaldeVexConst.ArmyState state = subitem.Key;
				RoleArmy roleArmy = subitem.Value;
				// Only defending or upgrading troops with a positive count are counted.
				if (state == ZaldeVexConst.ArmyState.defend|| state == ZaldeVexConst.ArmyState.upgrading ) {
					if(roleArmy.count > 0) {
						Army army = ADataAtlasManager.GetDataWithTypeById<Army>(roleArmy.ID);
						// Army types outside these five cases are not counted.
						switch ((ZaldeVexConst.ArmyType)army.armyType) {
						case ZaldeVexConst.ArmyType.SoldiersCamp:
							SetArmyInfo(state,roleArmy,0);
							break;
						case ZaldeVexConst.ArmyType.WarFact:
							SetArmyInfo(state,roleArmy,1);
							break;
						case ZaldeVexConst.ArmyType.TankFact:
							SetArmyInfo(state,roleArmy,2);
							break;
						case ZaldeVexConst.ArmyType.AirCom:
							SetArmyInfo(state,roleArmy,3);
							break;
						case ZaldeVexConst.ArmyType.MilitaryFact:
							SetArmyInfo(state,roleArmy,4);
							break;
						}
					}
				}
			}
		}
	}

	public override int GetChildCount(int cellindex) {
		// Rows of four, rounded up: 5 soldiers give CeilToInt(1.25) = 2 rows, and an empty class
		// gives 0.
		return Mathf.CeilToInt(ArrayOfRoleArmyList[cellindex].Count/4f);
	}

	/// <summary>
	/// Merges entries by troop ID, so one ID seen in several states becomes a single entry.
	/// isUpgrading takes the state of the last merge: 10 defending, then 5 upgrading, gives one
	/// entry of 15 marked upgrading.
	/// </summary>
	private void SetArmyInfo(ZaldeVexConst.ArmyState armyState,RoleArmy roleArmy,int index) {
		int i = 0;
		for (; i < ArrayOfRoleArmyList[index].Count; i++) {
			if (ArrayOfRoleArmyList[index][i].soldierId == roleArmy.ID) {
				ArrayOfRoleArmyList[index][i].soldierCount += roleArmy.count;
				ArrayOfRoleArmyList[index][i].isUpgrading = armyState == ZaldeVexConst.ArmyState.upgrading;
				break;
			}
		}
		// The loop ended without a match, so this ID is new to the class.
		if(i == ArrayOfRoleArmyList[index].Count) {
			ArrayOfRoleArmyList[index].Add(new FDSoldierInfo(roleArmy.ID,roleArmy.count, armyState == ZaldeVexConst.ArmyState.upgrading));
		}
		// The class total grows by every merged count, whether the entry is new or existing.
		armyCountArray[index].soldierCount += roleArmy.count;
	}

	public void RefreshMainCells() {
		ListViewPro listView = listviewPro;
		// Main cell i is read as class i, the same order FillItemData used.
		for(int i = 0; i < listView.itemMainList.Count; i++) {
			var cell = listView.itemMainList[i];
			var mapper = cell.GetComponent<ViewForceDetailSoldierMapper>();
			mapper.soldierCount.text = armyCountArray[i].soldierCount.ToString();
		}
	}

	/// <summary>
	/// Runs the stored callback only when one is set.
	/// </summary>
	public void OnDestroy() {
		if(onDestroyAction != null) {
			onDestroyAction();
		}
	}
}
