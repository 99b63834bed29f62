/*
 * Turns the spy report held by the investigation report view into a flat list of list-view cells.
 * Each report line is split on '|', and its first field is a tag that decides which cells are
 * made. Each cell pairs a prefab index with a string array that the item's data bind displays.
 * Initialize builds the list, and GetCount, GetCellPrefabIndex and FillItemData then read it. The
 * base-level header is placed first and the first tip cell is moved to the end.
 */
using System;
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class ViewInvestigationNPCCityReportAdapter : ListViewAdapter
{
	/// <summary>
	/// A cellPrefabIndex of 999 marks a tip cell, which GetCellPrefabIndex reports as prefab 2.
	/// </summary>
	public class CellWrapper
	{
		public int cellPrefabIndex;
		public string[] cellSourceData;
	}

	/// <summary>
	/// Initialize appends to this list without clearing it first.
	/// </summary>
	public List<CellWrapper> realInvestigationReportList = new List<CellWrapper>();
	public ViewInvestigationReportLogic investigationReportInstance;

	public override void Initialize()
	{
		investigationReportInstance = ViewInvestigationReportLogic.Instance;
		int index = 0;
		foreach (string oneReport in investigationReportInstance.spyReport.content)
		{
			string[] parts = oneReport.Split('|');
			// Lines with no '|' have no payload and are skipped.
			if (parts.Length == 1)
			{
				continue;
			}
			index = 0;
			switch (parts[0])
			{
				case "SPY_LEVEL_INSUFFICIENT_TIP":
					CellWrapper tipCell = new CellWrapper();
					tipCell.cellPrefabIndex = 999; // mark this tip (will render as prefab 2)
					tipCell.cellSourceData = parts;
					realInvestigationReportList.Add(tipCell);
					break;
				case "SPY_NPC_BASE_LEVEL":
					CellWrapper titleCell = new CellWrapper();
					titleCell.cellPrefabIndex = 3;
					titleCell.cellSourceData = parts;
					// The header is inserted at the front whatever its position in the report, so
					// a later header would go ahead of an earlier one.
					realInvestigationReportList.Insert (0,titleCell);
					break;
				case "SPY_CITY_ARMY_R":
					// Adds a header cell with prefab 2 and one row with prefab 0, both carrying
					// the whole line.
					CellWrapper factory = new CellWrapper();
					factory.cellPrefabIndex = 2;
					factory.cellSourceData = parts;
					realInvestigationReportList.Add (factory);

					CellWrapper todoCell = new CellWrapper();
					todoCell.cellPrefabIndex = 0;
					todoCell.cellSourceData = parts;
					realInvestigationReportList.Add(todoCell);
					break;
				case "SPY_NPC_BASE_MONTER":
					if(parts.Length > 1)
					{
						CellWrapper monsterCell = new CellWrapper();
						monsterCell.cellPrefabIndex = 2;
						monsterCell.cellSourceData = parts;
						realInvestigationReportList.Add (monsterCell);

						// The fields after the tag are read in groups of four, and consecutive
						// groups with the same first field are merged into one row. For example,
						// tag|A|1|2|3|A|4|5|6|B|7|8|9 gives the rows [tag,A,1,2,3,A,4,5,6] and
						// [tag,B,7,8,9].
						index = 1;
						while (index < parts.Length)
						{
							List<string> units = new List<string>();
							units.Add(parts[0]);
							String flagUnitName = parts[index];
							while (index < parts.Length && parts[index] == flagUnitName)
							{
								units.Add(parts[index]);
								units.Add(parts[index + 1]);
								units.Add(parts[index + 2]);
								units.Add(parts[index + 3]);
								index += 4;
							}
						
							CellWrapper monsterLvCell = new CellWrapper();
							monsterLvCell.cellPrefabIndex = 0;
							monsterLvCell.cellSourceData = units.ToArray();
							realInvestigationReportList.Add(monsterLvCell);
						}

					}
					break;
				case "SPY_NPC_BASE_GENERAL_MONTER":
					if(parts.Length > 1)
					{
						CellWrapper armyParams = new CellWrapper();
						armyParams.cellPrefabIndex = 2;
						armyParams.cellSourceData = parts;
						realInvestigationReportList.Add (armyParams);
					
						CellWrapper armysingle = new CellWrapper();
						armysingle.cellPrefabIndex = 0;
						armysingle.cellSourceData = parts;
						realInvestigationReportList.Add(armysingle);
					}
					break;
				case "SPY_CITY_GARRISON_ARMY_R":
				case "SPY_CITY_GARRISON_ARMY_R_LEADER":
					CellWrapper coolCell = new CellWrapper();
					coolCell.cellPrefabIndex = 2;
					coolCell.cellSourceData = parts;
					realInvestigationReportList.Add (coolCell);

					// Each four-field record becomes its own row, with the tag in front and no
					// merging. For example, tag|A|1|2|3|B|4|5|6 gives [tag,A,1,2,3] and
					// [tag,B,4,5,6].
					index = 1;
					while (index < parts.Length)
					{
						string[] detail = new string[5];
						detail[0] = parts[0];
						detail[1] = parts[index];
						detail[2] = parts[index+1];
						detail[3] = parts[index+2];
						detail[4] = parts[index+3];

						CellWrapper unableCell = new CellWrapper();
						unableCell.cellPrefabIndex = 0;
						unableCell.cellSourceData = detail;
						realInvestigationReportList.Add(unableCell);
						index += 4;
					}
					break;
				case "SPY_CITY_GARRISON_ARMY_NR":
				case "SPY_CITY_GARRISON_ARMY_NR_LEADER":
				case "SPY_CITY_GARRISON_ARMY_NP":
				case "SPY_CITY_GARRISON_ARMY_NP_LEADER":
					CellWrapper crCell = new CellWrapper();
					crCell.cellPrefabIndex = 2;
					crCell.cellSourceData = parts;
					realInvestigationReportList.Add (crCell);

					// Records are merged the same way as in the monster case, but each record here
					// is six fields long.
					index = 1;
					while (index < parts.Length)
					{
						List<string> units = new List<string>();
						units.Add(parts[0]);
						String flagUnitName = parts[index];
						while (index < parts.Length && parts[index] == flagUnitName)
						{
							units.Add(parts[index]);
							units.Add(parts[index + 1]);
							units.Add(parts[index + 2]);
							units.Add(parts[index + 3]);
							units.Add(parts[index + 4]);
							units.Add(parts[index + 5]);
							index += 6;
						}

						CellWrapper unableCell = new CellWrapper();
						unableCell.cellPrefabIndex = 0;
						unableCell.cellSourceData = units.ToArray();
						realInvestigationReportList.Add(unableCell);
					}
					break;
				default:
					break;
			}
		}
		// move the tip cell to the end of the list
		bool indexSwitched = false;
		// Only the first tip cell is moved. It is appended at the end first and then removed from
		// its original index, which the append does not shift.
		for (index = 0; index < realInvestigationReportList.Count; index++) 
		{
			if (realInvestigationReportList [index].cellPrefabIndex == 999) 
			{
				realInvestigationReportList.Add (realInvestigationReportList [index]);
				indexSwitched = true;
				break;
			}
		}
		if (indexSwitched) 
		{
			realInvestigationReportList.RemoveAt (index);
		}
	}

	public override int GetCount()
	{
		return realInvestigationReportList.Count;
	}

	public override int GetCellPrefabIndex(int index)
	{
		// The 999 marker is mapped to prefab 2 for display.
		if (realInvestigationReportList[index].cellPrefabIndex == 999) 
		{
			return 2;
		}
		return realInvestigationReportList[index].cellPrefabIndex;
	}

	public override void FillItemData(GameObject item, int cellindex)
	{
		UIViewDataBind reportCell = item.GetComponent<UIViewDataBind>();
		// The cell's string array is handed unchanged to the item's UIViewDataBind.
		reportCell.FillDataFromSouce(realInvestigationReportList[cellindex].cellSourceData);
	}

}
