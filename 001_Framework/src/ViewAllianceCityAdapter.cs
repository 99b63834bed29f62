/*
 * Fills each row of the occupied-city list from UnionInfo.UserUnion.occupiedCitys, whose entries
 * pair a city id (Key) with a map position (Value). The city's static data is looked up by that id
 * and written into the row's ViewAllianceCityMapper fields, including the coordinate that the
 * row's enter button later reads.
 */
using Framework;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ViewAllianceCityAdapter : ListViewAdapter
{
	public override int GetCount ()
	{
		return UnionInfo.UserUnion.occupiedCitys.Count;
	}
	
	public override void FillItemData (GameObject item, int cellindex)
	{
		ViewAllianceCityMapper cell = item.GetComponent<ViewAllianceCityMapper>();
		
		cell.npccity = ADataAtlasManager.GetDataWithTypeById<Npccity>(UnionInfo.UserUnion.occupiedCitys[cellindex].Key);
		// The main-city background is shown only when this city's id equals the union's
		// mainCityID; every other city gets the normal background.
		if(cell.npccity.id == UnionInfo.UserUnion.mainCityID)
		{
			cell.mainCity.SetActive(true);
			cell.normalCity.SetActive(false);
		}else{
			cell.mainCity.SetActive(false);
			cell.normalCity.SetActive(true);
		}
		SoldierHelper.SetIcon(cell.icon,cell.npccity.buildingicon);
		SoldierHelper.SetI18NName(cell.citytype,cell.npccity.cityname);
		cell.techPoints.text = string.Format("+{1}/{0}",cell.npccity.techpoint,ADataAtlasManager.GetDataWithTypeById<Stringcontent>("day").content);
		cell.coordinate = MapTool.Position2Coordinate(UnionInfo.UserUnion.occupiedCitys[cellindex].Value);
		cell.coord.text = string.Format("{0},{1}",(int)cell.coordinate.x,(int)cell.coordinate.y);
		// All four resource texts start at 0, so any resource with no matching resbuff entry shows
		// 0.
		cell.foodPoints.text = ZaldeVexTools.GetStringContentFormat("resource_time",0);
		cell.metalPoints.text = ZaldeVexTools.GetStringContentFormat("resource_time",0);
		cell.oilPoints.text = ZaldeVexTools.GetStringContentFormat("resource_time",0);
		cell.alloyPoints.text = ZaldeVexTools.GetStringContentFormat("resource_time",0);
		for (int i = 0;i < cell.npccity.resbuff.Count;i++) {
			string s = cell.npccity.resbuff[i];
			// Each resbuff entry is split on ':'; the part before the colon picks which resource
			// text is set and the part after is its value, so "19:120" formats the metal text with
			// 120. Other prefixes are ignored.
			string[] str = s.Split(new char[]{':'});
			if(str[0] == "18")
			{
				cell.foodPoints.text = ZaldeVexTools.GetStringContentFormat("resource_time",str[1]);
			}
			else if(str[0] == "19")
			{
				cell.metalPoints.text = ZaldeVexTools.GetStringContentFormat("resource_time",str[1]);
			}
			else if(str[0] == "20")
			{
				cell.oilPoints.text = ZaldeVexTools.GetStringContentFormat("resource_time",str[1]);
			}
			else if(str[0] == "21")
			{
				cell.alloyPoints.text = ZaldeVexTools.GetStringContentFormat("resource_time",str[1]);
			}
		}
		
		if(cell.npccity.id == UnionInfo.UserUnion.mainCityID)
		{
			cell.mainCity.SetActive(true);
			cell.normalCity.SetActive(false);
		}else{
			cell.mainCity.SetActive(false);
			cell.normalCity.SetActive(true);
		}
	}
}
