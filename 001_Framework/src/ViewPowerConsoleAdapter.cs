/*
 * Fills a list view of buildings on the power console, with one row per entry in
 * extraBuildingPowerInfoList, built from the electric system's building power map and filtered by
 * the static powerType. In the all view, every building except the four resource producers gets a
 * detail row, and each of those four gets one summary row appended at the end. In a resource view,
 * only buildings with that one id get detail rows. FillItemData draws each row and records its
 * cell in cellMapperList; detail rows then go through RefreshCell and wire their slider to
 * ViewPowerConsoleLogic.PowerSysRegulate. Summary rows register in resourceCellMapper so
 * RefreshResourceCell can redraw their totals. powerType and regularIndex are static, so they are
 * shared by every adapter and outlive it.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class ViewPowerConsoleAdapter : ListDataAdapter
{  
	/// <summary>
	/// Row data in display order. GetCount returns its size, and FillItemData and RefreshCell index
	/// it by cell index.
	/// </summary>
	public List<ExtraBuildingPowerInfo> extraBuildingPowerInfoList = new List<ExtraBuildingPowerInfo>();
	/// <summary>
	/// Cells are appended as FillItemData runs, but RefreshCell reads this list by cell index. Rows
	/// match only while each row is filled once, in ascending order, after Initialize clears the
	/// list.
	/// </summary>
	public List<ViewPowerConsoleCellMapper> cellMapperList = new List<ViewPowerConsoleCellMapper>();
	/// <summary>
	/// Summary-row cells by resource type, filled only for non-detail rows.
	/// </summary>
	public Dictionary<PowerInfoType,ViewPowerConsoleCellMapper> resourceCellMapper = new Dictionary<PowerInfoType, ViewPowerConsoleCellMapper>();

	/// <summary>
	/// Set by a slider handler to the index of the row whose slider last moved.
	/// </summary>
	private static int regularIndex;

	public static int RegularIndex
	{
		get { return regularIndex; }
	}
	/// <summary>
	/// Chooses which rows InitializeDataList builds and which buff icon detail rows show. It is
	/// static, so a change here affects the next build in any adapter.
	/// </summary>
	private static PowerInfoType powerType ;

	public static PowerInfoType PowerType
	{
		get { return powerType; }
		set { powerType = value; }
	}

	public override void Initialize()
	{
		// Both cell registries must be emptied before rows are filled again, or cellMapperList
		// indices drift and resourceCellMapper.Add throws on an existing key.
		cellMapperList.Clear();
		resourceCellMapper.Clear();
		InitializeDataList();
	}

	public void InitializeDataList()
	{
		extraBuildingPowerInfoList.Clear();
		foreach (var item in ANetModulesDataAtlas.electricSysInfo.buildingPowerMapper)
		{
			if (powerType == PowerInfoType.all)
			{
				// In the all view, the four resource producers are left out here and added once
				// each as summary rows after the loop.
				if (item.Value.fixedId!="FoodFact"&&item.Value.fixedId!="Smelter" &&item.Value.fixedId!="Refinery"&&item.Value.fixedId!="TitaniumPlant" )
				{
					extraBuildingPowerInfoList.Add(new ExtraBuildingPowerInfo(true,item.Value));
				}
				
			}
			else if (powerType == PowerInfoType.food)
			{
				if (item.Value.fixedId=="FoodFact")
				{
					extraBuildingPowerInfoList.Add(new ExtraBuildingPowerInfo(true,item.Value));
				}
			}
			else if (powerType == PowerInfoType.metal)
			{
				if (item.Value.fixedId=="Smelter")
				{
					extraBuildingPowerInfoList.Add(new ExtraBuildingPowerInfo(true,item.Value));
				}
			}
			else if (powerType == PowerInfoType.oil)
			{
				if (item.Value.fixedId=="Refinery")
				{
					extraBuildingPowerInfoList.Add(new ExtraBuildingPowerInfo(true,item.Value));
				}	
			}
			else if (powerType == PowerInfoType.alloy)
			{
				if (item.Value.fixedId=="TitaniumPlant")
				{
					extraBuildingPowerInfoList.Add(new ExtraBuildingPowerInfo(true,item.Value));
				}
			}
			
		}

		// Summary rows carry a fresh BuildingPowerInfo with only the id set. They come after all
		// detail rows, so their indices follow those rows.
		if (powerType == PowerInfoType.all)
		{
			extraBuildingPowerInfoList.Add(new ExtraBuildingPowerInfo(false,new BuildingPowerInfo("FoodFact")));
			extraBuildingPowerInfoList.Add(new ExtraBuildingPowerInfo(false,new BuildingPowerInfo("Smelter")));
			extraBuildingPowerInfoList.Add(new ExtraBuildingPowerInfo(false,new BuildingPowerInfo("Refinery")));	
			extraBuildingPowerInfoList.Add(new ExtraBuildingPowerInfo(false,new BuildingPowerInfo("TitaniumPlant")));
		}
	}

	public override void FillItemData(GameObject item, int cellindex)
	{
		ViewPowerConsoleCellMapper cell = item.GetComponent<ViewPowerConsoleCellMapper>();
		var data = extraBuildingPowerInfoList[cellindex];
		// Registered before RefreshCell below, which looks the cell up by this same index.
		cellMapperList.Add(cell);
		Building building = ADataAtlasManager.GetDataWithTypeById<Building>(data.buildingPowerInfo.fixedId);
		ZaldeVexTools.SetImageSprite(cell.buildingIcon, building.buildingIconID);
		cell.buildingName.text = building.buildingName.GetStringContentFormat();

		if (data.isShowDetail)
		{
			cell.panelResource.SetActive(false);
			cell.panelPower.SetActive(true);
			if (powerType==PowerInfoType.food)
			{
				ZaldeVexTools.SetImageSprite(cell.buffIcon, "foodbig");
			}
			else if (powerType==PowerInfoType.metal)
			{
				ZaldeVexTools.SetImageSprite(cell.buffIcon,"metalbig");
			}
			else if (powerType==PowerInfoType.oil)
			{
				ZaldeVexTools.SetImageSprite(cell.buffIcon,"oilbig");
			}
			else if (powerType == PowerInfoType.alloy)
			{
				ZaldeVexTools.SetImageSprite(cell.buffIcon,"alloybig");
			}
			else if (powerType==PowerInfoType.all)
			{
				ZaldeVexTools.SetImageSprite(cell.buffIcon,"icon_smallclock");
			}
			// Fills the power and load texts and the load-label colours.
			RefreshCell(cellindex);
			// Maps load in 25% steps to a slider position, using integer division: 50 gives 1, 100
			// gives 3 and 125 gives 4.
			int index = data.buildingPowerInfo.powerLoad / 25-1;
			cell.powerSlider.value = index;
			// Below level 5 the row is locked: the slider is disabled and the row's images and
			// texts are greyed.
			if (data.buildingPowerInfo.level < 5)
			{
				cell.panelLock.SetActive(true);
				cell.panelRun.SetActive(false);
				cell.powerSlider.interactable = false;
				var images = item.GetComponentsInChildren<MyImage>(true);
				foreach (var imageItem in images)
				{
					imageItem.SetGray(true);
				}

				cell.buildingName.color = new Color(179 / 255f, 179 / 255f, 179 / 255f);
				cell.powerNum.color = new Color(169 / 255f, 169 / 255f, 169 / 255f);
				cell.powerLoad.color = new Color(169 / 255f, 169 / 255f, 169 / 255f);
				for (int i = 0; i < cell.powerLoadNums.Length; i++)
				{
					cell.powerLoadNums[i].color = new Color(169 / 255f, 169 / 255f, 169 / 255f);
				}
			}
			else
			{
				cell.panelLock.SetActive(false);
				// The slider is enabled only when the building is neither upgrading nor being
				// built; otherwise the run panel shows and the slider stays disabled.
				if ((BuildingDisplayStateType)AUILogic.GetBuildingState(0, data.buildingPowerInfo.dataBaseId) != BuildingDisplayStateType.BDST_UpdateRunning &&
				    (BuildingDisplayStateType)AUILogic.GetBuildingState(0, data.buildingPowerInfo.dataBaseId) != BuildingDisplayStateType.BDST_BuildRunning)
				{
					cell.panelRun.SetActive(false);
					int prePowerLoad = data.buildingPowerInfo.powerLoad;
					int tempIndex = cellindex;
					// Cells are reused, so listeners from a previous row are dropped first.
					cell.powerSlider.onValueChanged.RemoveAllListeners();
					// Converts the slider value back to a load, so position 3 gives (3+1)*25 =
					// 100. It regulates only when the step differs from the last one seen, because
					// prePowerLoad is captured per row and updated after each change.
					cell.powerSlider.onValueChanged.AddListener((vf) =>
					{
						// tempIndex is this row's index, copied for the closure.
						regularIndex = tempIndex;
						int fIndex = Mathf.RoundToInt(vf);
						int currentPowerLoad = (fIndex + 1) * 25;
						if (currentPowerLoad!=prePowerLoad)
						{
							ViewPowerConsoleLogic.PowerSysRegulate(data,currentPowerLoad);
						}
						prePowerLoad = currentPowerLoad;
                        
					});
				}
				else
				{
					cell.panelRun.SetActive(true);
					cell.powerSlider.interactable = false;
				}
				
			}
			
			
			
		}
		else
		{
			cell.panelResource.SetActive(true);
			cell.panelPower.SetActive(false);
			cell.panelRun.SetActive(false);
			cell.panelLock.SetActive(false);

			if (data.buildingPowerInfo.fixedId=="FoodFact")
			{
				ZaldeVexTools.SetImageSprite(cell.resourcesBuffIcon, "foodbig");
				// Dictionary.Add throws if this type already has a cell, so a summary row must be
				// filled only once per Initialize.
				resourceCellMapper.Add(PowerInfoType.food,cell);
			}
			else if (data.buildingPowerInfo.fixedId=="Smelter")
			{
				ZaldeVexTools.SetImageSprite(cell.resourcesBuffIcon, "metalbig");
				resourceCellMapper.Add(PowerInfoType.metal,cell);
			}
			else if (data.buildingPowerInfo.fixedId=="Refinery")
			{
				ZaldeVexTools.SetImageSprite(cell.resourcesBuffIcon, "oilbig");
				resourceCellMapper.Add(PowerInfoType.oil,cell);
			}
			else if (data.buildingPowerInfo.fixedId=="TitaniumPlant")
			{
				ZaldeVexTools.SetImageSprite(cell.resourcesBuffIcon, "alloybig");
				resourceCellMapper.Add(PowerInfoType.alloy,cell);
			}

			List<BuildingInfo> buildingInfos = new List<BuildingInfo>();
			int powerSum=0;//总耗电
			int bringResourceSum = 0;//总产出
			// Totals over every owned building with this id: output is each building's production
			// resOutput truncated to int, and power is looked up from the level table under id
			// plus level, such as "Smelter" with level 3 giving "Smelter3".
			foreach (var keyValuePair in Singleton<AHostDataBuffer>.Instance.BuildingDataDic)
			{
				if (keyValuePair.Value.buildingID == data.buildingPowerInfo.fixedId)
				{
					buildingInfos.Add(keyValuePair.Value);
					var production = (Production)keyValuePair.Value.componentDic["production"];
					bringResourceSum += (int)production.resOutput;
					Buildinglevel buildinglevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(keyValuePair.Value.buildingID+keyValuePair.Value.level);
					powerSum += buildinglevel.power;
				}
			}
			cell.resourcePowerNum.text = powerSum.ToString();
			cell.resourceOutput.text = bringResourceSum.ToString();
			
			// Cleared first so the reused cell keeps only this row's handler. The handler only
			// changes the static powerType to this row's resource; rows are rebuilt from it the
			// next time InitializeDataList runs.
			cell.moreDetailAction = null;
			cell.moreDetailAction+=()=>
				{
					if (data.buildingPowerInfo.fixedId == "FoodFact")
					{
						powerType = PowerInfoType.food;
					}
					else if (data.buildingPowerInfo.fixedId == "Smelter")
					{
						powerType = PowerInfoType.metal;
					}else if (data.buildingPowerInfo.fixedId == "Refinery")
					{
						powerType = PowerInfoType.oil;
					}else if (data.buildingPowerInfo.fixedId == "TitaniumPlant")
					{
						powerType = PowerInfoType.alloy;
					}	
				};
			
		}


	}



	public override int GetCount()
	{
		return extraBuildingPowerInfoList.Count;
	}



	/// <summary>
	/// Redraws one detail row's power and load texts from the building's level power and current
	/// powerLoad.
	/// </summary>
	public void RefreshCell(int index)
	{
		ViewPowerConsoleCellMapper cell = cellMapperList[index];
		ExtraBuildingPowerInfo buildingPowerInfo = extraBuildingPowerInfoList[index];
		Buildinglevel buildinglevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(buildingPowerInfo.buildingPowerInfo.fixedId+buildingPowerInfo.buildingPowerInfo.level);
		if (powerType==PowerInfoType.all)
		{
			// Extra power at the current load. For example, a base power of 40 at load 150 gives
			// round(60 - 40) = +20 in red, and the percentage 1 - 100/150 is shown negated in
			// green. At load 50 the result is -20 in green, and 1 - 2 = -1 is shown as a positive
			// percentage in red.
			int changePowerValue = Mathf.RoundToInt(buildinglevel.power * (buildingPowerInfo.buildingPowerInfo.powerLoad / 100f) - buildinglevel.power);
			float changePowerPercentage = 1- (100f / buildingPowerInfo.buildingPowerInfo.powerLoad);
			if (changePowerValue>0)
			{
				cell.powerNum.text = buildinglevel.power.ToString() + "<color=#CD0000> +" + changePowerValue + "</color>";
				cell.powerLoad.text = "<color=#12f900ff>-"+changePowerPercentage.FloatToPercentString()+"</color>";
			}
			else if (changePowerValue==0)
			{
				cell.powerNum.text = buildinglevel.power.ToString();
				cell.powerLoad.text = "0%";
			}
			else if (changePowerValue<0)
			{
				cell.powerNum.text = buildinglevel.power.ToString()+ "<color=#12f900ff> " + changePowerValue + "</color>";
				cell.powerLoad.text = "<color=#CD0000>+"+(-changePowerPercentage).FloatToPercentString()+"</color>";
			}
		}

		else
		{
			
			
			int changePowerValue = Mathf.RoundToInt(buildinglevel.power * (buildingPowerInfo.buildingPowerInfo.powerLoad / 100f) - buildinglevel.power);
			int perPoweLoad = 0;
			// In a resource view, the load text shows this building's own resOutput instead, or 0
			// when the host buffer has no entry for its database id.
			if (Singleton<AHostDataBuffer>.Instance.BuildingDataDic.TryGetValue(buildingPowerInfo.buildingPowerInfo.dataBaseId,out BuildingInfo buildingInfo))
			{
				var production = (Production)buildingInfo.componentDic["production"];
				perPoweLoad = (int) production.resOutput;
			}
			else
			{
				perPoweLoad = 0;
			}
			float perPoweLoadChange = perPoweLoad*(100f / buildingPowerInfo.buildingPowerInfo.powerLoad) - perPoweLoad;
			if (changePowerValue>0)
			{
				cell.powerNum.text = buildinglevel.power.ToString() + "<color=#CD0000> +" + changePowerValue + "</color>";
				cell.powerLoad.text = perPoweLoad.ToString();
			}
			else if (changePowerValue==0)
			{
				cell.powerNum.text = buildinglevel.power.ToString();
				cell.powerLoad.text = perPoweLoad.ToString();
			}
			else if (changePowerValue<0)
			{
				cell.powerNum.text = buildinglevel.power.ToString()+ "<color=#12f900ff> " + changePowerValue + "</color>";
				cell.powerLoad.text = perPoweLoad.ToString();
			}
		}
		
		// Same step index as the slider. The highlighted label is the one at colorIndex - 1, so
		// load 100 gives 3 and lights the third label orange.
		int colorIndex = buildingPowerInfo.buildingPowerInfo.powerLoad / 25-1;
		for (int i = 0; i < cell.powerLoadNums.Length; i++)
		{
			if (i==colorIndex-1)
			{
				cell.powerLoadNums[i].color = new Color(255/255f,156/255f,0/255f);
			}
			else
			{
				cell.powerLoadNums[i].color = new Color(113/255f,204/255f,255/255f);
			}
			
		}

		// When free power is below a quarter of the building's base power, the slider snaps back
		// to the position of the current load.
		if (ViewPowerConsoleLogic.instance.FreePower<buildinglevel.power*0.25f)
		{
			cell.powerSlider.value = colorIndex;
		}


	}

	public void RefreshResourceCell(PowerInfoType powerInfoType)
	{
		// The indexer throws if no summary row for this type has been filled since the last
		// Initialize.
		ViewPowerConsoleCellMapper cell = resourceCellMapper[powerInfoType];
		string buildingIdStr = string.Empty;
		switch (powerInfoType)
		{
			case PowerInfoType.food:
				buildingIdStr = "FoodFact";
				break;
			case PowerInfoType.metal:
				buildingIdStr = "Smelter";
				break;
			case PowerInfoType.oil:
				buildingIdStr = "Refinery";
				break;
			case PowerInfoType.alloy:
				buildingIdStr = "TitaniumPlant";
				break;
		}
		// Recomputes the same totals as a summary row does in FillItemData, for the building id of
		// the given resource.
		List<BuildingInfo> buildingInfos = new List<BuildingInfo>();
		int powerSum=0;//总耗电
		int bringResourceSum = 0;//总产出
		foreach (var keyValuePair in Singleton<AHostDataBuffer>.Instance.BuildingDataDic)
		{
			if (keyValuePair.Value.buildingID == buildingIdStr)
			{
				buildingInfos.Add(keyValuePair.Value);
				var production = (Production)keyValuePair.Value.componentDic["production"];
				bringResourceSum += (int)production.resOutput;
				Buildinglevel buildinglevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(keyValuePair.Value.buildingID+keyValuePair.Value.level);
				powerSum += buildinglevel.power;
			}
		}
		
		
		cell.resourcePowerNum.text = powerSum.ToString();
		cell.resourceOutput.text = bringResourceSum.ToString();
	}

}
