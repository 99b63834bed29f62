/*
 * Fills the detail view of the currently selected building. Bind runs once per DataBind key: it
 * writes the building's name, description and level into text fields, builds a header row of
 * column labels, and attaches a list adapter. StartBegin looks up the Building record for the
 * current building's ID and caches it. The header case reads that cache, so it relies on
 * StartBegin having run before that key is bound. StartEnd puts the level into the level label's
 * template and sends a usage event record.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Framework;
using System;

public class ViewDetailMoreInfoLogic : UIViewDataBind
{
	/// <summary>
	/// Building record cached by StartBegin and read only by the "details_gaugeHead" case; it is
	/// null until StartBegin runs.
	/// </summary>
	private Building currentBuild ;

	public override IEnumerator<float> Bind (DataBind dataBind)
	{

		DataBind key = dataBind;
		switch(key.key) {
			case "build_name":
				key.Text.text = ZaldeVexTools.GetStringContentFormat(ADataAtlasManager.GetDataWithTypeById<Building>(ANetModulesDataAtlas.currentBuilding.buildingID).buildingName);
				break;
			case "build_profile":
			     key.Text.text =  ZaldeVexTools.GetStringContentFormat(ADataAtlasManager.GetDataWithTypeById<Building>(ANetModulesDataAtlas.currentBuilding.buildingID).buildingDescription);
			 	 break;
			case "build_level":
				key.Text.text = ANetModulesDataAtlas.currentBuilding.level.ToString();
				break;
			case "details_buildingName":
				key.Text.text = ZaldeVexTools.GetStringContentFormat(ADataAtlasManager.GetDataWithTypeById<Building>(ANetModulesDataAtlas.currentBuilding.buildingID).buildingName);
				break;
			case "details_text":
				key.Text.text = "文本";
				break;
			case "details_gaugeHead":
				InfoListCell infoListCell = key.GetComponent<InfoListCell>();
				// The Radar building gets a fixed three-column header. Every other building gets
				// one level column plus one column per entry in paramNameList.
				if(currentBuild.id == "Radar") //RADAR
				{
					infoListCell.InitCellBox(3 ,true);
					infoListCell.boxTextList[0].text = ZaldeVexTools.GetStringContentFormat("lv");
					infoListCell.boxTextList[1].text = ZaldeVexTools.GetStringContentFormat("rader_function");
					infoListCell.boxTextList[2].text = ZaldeVexTools.GetStringContentFormat("fight2");
				}else
				{
					// For example, two parameter names give three boxes: box 0 is the level label,
					// and boxes 1 and 2 hold paramNameList[0] and paramNameList[1], which is why
					// the loop writes index i-1.
					infoListCell.InitCellBox(currentBuild.paramNameList.Count + 1, true);
					infoListCell.boxTextList[0].text = RedAlertTools.GetStringContentSafe("lv");
					for(int i=1;i<currentBuild.paramNameList.Count + 1;i++)
					{
						infoListCell.boxTextList[i].text = ZaldeVexTools.GetStringContentFormat(currentBuild.paramNameList[i-1]);
					}
				}
				break;
			case "details_list":
				ListView listView = key.GetComponentInChildren<ListView>();
				// The adapter is added only when none exists, so binding this key again does not
				// stack a second adapter on the list.
				if(listView.gameObject.GetComponent<ListDataAdapter>() == null)
					listView.Adapter = listView.gameObject.AddComponent<ListDataAdapter>();
				break;
		}

		yield break;
	}

	public override void StartBegin ()
	{
		currentBuild = ADataAtlasManager.GetDataWithTypeById<Building>(ANetModulesDataAtlas.currentBuilding.buildingID);
	}

	public override void StartEnd ()
	{
		Text levelText = GetDataBind("build_level").GetComponent<Text>();
		// Replaces "{0}" in the text returned by GetSourceText rather than in the current text.
		// For example, "Lv {0}" with level 5 becomes "Lv 5".
		levelText.text = levelText.GetSourceText ().Replace ("{0}", ANetModulesDataAtlas.currentBuilding.level.ToString());
		ZaldeVexTools.SendEventRecord (ZaldeVexTools.EventRecordType.building_more_detail,"");
	}
}
