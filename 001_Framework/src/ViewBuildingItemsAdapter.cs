/*
 * Builds and binds the list of buildings that can be placed in the current city slot, and keeps
 * the shared selection state that the build dialog reads. Initialize recounts owned buildings,
 * then orders the candidates: those whose prerequisite is found come first, those without it go
 * last, and those at their cap are dropped. FillItemData binds one cell per index, greys cells
 * that cannot be built now, and wires a click handler. The handler swaps the preview prefab in the
 * slot, rewrites ANetModulesDataAtlas.currentBuilding and re-inits ViewBuildingLogic. Initialize
 * must run before GetCount or FillItemData, because both index the static buildingList.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ViewBuildingItemsAdapter : ListDataAdapter
{
    // Params
    private ViewBuildingCellMapper preSelectedBuilding = null;

    /// <summary>
    /// Scratch list reused for every cell and cleared on each fill, so the icon and both
    /// backgrounds are greyed or coloured together.
    /// </summary>
    private List<MyImage> imageList = new List<MyImage>();

    /// <summary>
    /// Ordered data behind the list view; a cell index is an index into this list.
    /// </summary>
    public static List<Building> buildingList = new List<Building>();

    /// <summary>
    /// Cells in the order FillItemData ran; only ClearData and Initialize empty it, and
    /// SelectItemWithIndex indexes it with a list index.
    /// </summary>
    public static List<ViewBuildingCellMapper> buildingCellList = new List<ViewBuildingCellMapper>();

    public static Building selectedBuilding = null;

    /// <summary>
    /// Preview instance under the current slot; it is destroyed before any replacement is created,
    /// so at most one exists.
    /// </summary>
    public static GameObject selectedTempShowBuiding = null;

    // Methods
    public static void ClearData()
    {
        buildingList.Clear();
        buildingCellList.Clear();
        selectedBuilding = null;
        selectedTempShowBuiding = null;
    }

    public override void Initialize()
    {
        // Counts must be rebuilt first, because the loop below reads buildingNumDic for each
        // candidate.
        CalculateBuildingCount();

        buildingList.Clear();

        buildingCellList.Clear();

        List<string> buildingIdList = CityMapManager.currentSlotLimitation;

        // Next slot for buildings whose prerequisite was found. Example for ids A (no
        // prerequisite), B and C (both found): A is added giving [A], B is inserted at 0 giving
        // [B,A], C at 1 giving [B,C,A].
        int insertIndex = 0;

        for (int index = 0; index < buildingIdList.Count; index++)
        {
            Building building = ADataAtlasManager.GetDataWithTypeById<Building>(buildingIdList[index]);

            Buildinglevel buildingLevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(building.levelDataList[0]);

            int quantity = 0;

            int buildQuantity = 0;

            // The city center level counts from 1, so subtracting one gives an index into
            // maxBuildCount, clamped to its last entry. Example: level 5 with three entries gives
            // min(4,2)=2. A result below 1 leaves the index negative, the cap stays 0 and the
            // building is left out.
            int cityCenterLevel = ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") - 1;
            cityCenterLevel = Math.Min(cityCenterLevel, building.maxBuildCount.Count - 1);

            if (cityCenterLevel >= 0)
            {
                // Cap entries are stored as strings; a non-numeric entry makes int.Parse throw.
                buildQuantity = int.Parse(building.maxBuildCount[cityCenterLevel]);
            }

            // No entry means none of this building exists yet.
            if (!ANetModulesDataAtlas.buildingNumDic.TryGetValue(building.id, out quantity))
            {
                quantity = 0;
            }

            // 永久只能存在一个的建筑，如果已经有了，将不显示在可建造列表里
            if (buildQuantity == 1 && quantity >= buildQuantity && building.buildingPlace == 1)
            {
                continue;
            }

            // 还没有达到最大建造数量，并且可以去寻找周围有没有必要的前置建筑 放进可建造列表
            if (quantity < buildQuantity &&
                ViewBuildingLogic.TrySearchForPreBuilding(
                ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(buildingLevel.needBuildingIDList[0]).buildingID,
                int.Parse(ZaldeVexTools.Convert(buildingLevel.needBuildingIDList[0]))))
            {
                buildingList.Insert(insertIndex, building);
                insertIndex++;
            }

            // 没有达到最大建造数量，但是没有前置建筑 放进cell以后图是灰色 里面个数会标成灰色
            else if (quantity < buildQuantity)
            {
                buildingList.Add(building);
            }
        }
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        // The cell is recorded before the null check, so an incomplete cell still takes a position
        // in buildingCellList.
        ViewBuildingCellMapper buildingCell = item.GetComponent<ViewBuildingCellMapper>();
        buildingCellList.Add(buildingCell);

        // If any checked child reference is missing, the cell is logged and left unbound, with no
        // click handler.
        if (buildingCell.buildginNum == null || buildingCell.buildingDesc == null || buildingCell.buildingIcon == null || buildingCell.buildingName == null || buildingCell.locked == null || buildingCell.selected == null || buildingCell.selectedBtn == null)
        {
            ADebug.Log("some component is miss");
            return;
        }

        buildingCell.buildingDesc.text = ZaldeVexTools.GetStringContentFormat(buildingList[cellindex].buildSketch);
        Iconlist buildingIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(buildingList[cellindex].buildingIconID);
        ZaldeVexTools.SetImageSprite(buildingCell.buildingIcon, buildingIcon);
        buildingCell.buildingName.text = RedAlertTools.GetStringContentSafe(buildingList[cellindex].buildingName);

        imageList.Clear();
        imageList.Add(buildingCell.buildingIcon);
        imageList.Add(buildingCell.bg);
        imageList.Add(buildingCell.decorationBg);

        // Same cap rule as Initialize, recomputed from the current city center level.
        int maxCount = 0;
        int cityCenterLevel = ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") - 1;
        cityCenterLevel = Math.Min(cityCenterLevel, buildingList[cellindex].maxBuildCount.Count - 1);
        if (cityCenterLevel >= 0)
        {
            maxCount = int.Parse(buildingList[cellindex].maxBuildCount[cityCenterLevel]);
        }

        Building buildingData = ADataAtlasManager.GetDataWithTypeById<Building>(buildingList[cellindex].id);
        Buildinglevel buildingLevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(buildingData.levelDataList[0]);
        string needBuildingID = buildingLevel.needBuildingIDList[0];
        int buildingNum;

        // With a count record, the cell stays coloured only while it is below the cap and the
        // prerequisite is found. Without a record the count is 0 and only a missing prerequisite
        // greys it.
        if (ANetModulesDataAtlas.buildingNumDic.TryGetValue(buildingList[cellindex].id, out buildingNum))
        {
            if (buildingNum < maxCount &&
            ViewBuildingLogic.TrySearchForPreBuilding(
            ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(needBuildingID).buildingID,
            int.Parse(ZaldeVexTools.Convert(needBuildingID))))
            {
                SetCellColor(imageList, true);
            }
            else
            {
                SetCellColor(imageList, false);
                buildingCell.buildginNum.color = Color.grey;
            }
        }
        else
        {
            buildingNum = 0;
            SetCellColor(imageList, true);
            if (!ViewBuildingLogic.TrySearchForPreBuilding(
            ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(needBuildingID).buildingID,
            int.Parse(ZaldeVexTools.Convert(needBuildingID))))
            {
                SetCellColor(imageList, false);
                buildingCell.buildginNum.color = Color.grey;
            }
        }

        // Shows built over allowed, e.g. "2/5".
        buildingCell.buildginNum.text = buildingNum + "/" + maxCount;
        int temp = cellindex;
        // buildingNum, maxCount and buildingLevel are captured as they were at fill time, so a
        // click uses those values rather than fresh counts.
        buildingCell.selectedBtn.AddSingleListener(() =>
        {
            // Clicking the cell that is already selected does nothing.
            if (preSelectedBuilding == buildingCell)
            {
                return;
            }

            if (preSelectedBuilding != null)
            {
                preSelectedBuilding.selected.SetActive(false);
                preSelectedBuilding = buildingCell;
            }

            // The build buttons look enabled only when the count is below the cap, the
            // prerequisite is found and a build queue slot is free.
            SetBuildingBtn(buildingNum < maxCount &&
                                      ViewBuildingLogic.TrySearchForPreBuilding(
                                      ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(needBuildingID).buildingID,
                                      int.Parse(ZaldeVexTools.Convert(needBuildingID))) &&
                                      IsPowerAndBuildQueueReady(buildingLevel));
            
            buildingCell.selected.SetActive(true);
            selectedBuilding = buildingList[temp];

            if (selectedTempShowBuiding != null)
            {
                UnityEngine.Object.Destroy(selectedTempShowBuiding);
            }

            // The preview is loaded by building id under the slot object, then grows from zero to
            // full scale over 0.3 seconds with OutBack easing, which overshoots before settling.
            selectedTempShowBuiding = AUIManager.InstantiatePrefab(CityMapManager.currentSlotGameObject,
                "default/Game/Prefabs/Building/" + selectedBuilding.id, false);
            selectedTempShowBuiding.transform.localScale = Vector3.zero;
            selectedTempShowBuiding.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            
            // Describes the pending build as level 0 in the current slot, using the slot's host
            // transform; Init runs after this so it sees the new record.
            ANetModulesDataAtlas.currentBuilding = new BuildingInfo();
            ANetModulesDataAtlas.currentBuilding.buildingID = selectedBuilding.id;
            ANetModulesDataAtlas.currentBuilding.level = 0;
            ANetModulesDataAtlas.currentBuilding.slotId = CityMapManager.currentSlotID;
            ANetModulesDataAtlas.currentBuilding.buildTR =
                Singleton<AHostDataBuffer>.Instance.GetSlot(CityMapManager.currentSlotID).HostTR;

            ViewBuildingLogic.instance.Init();
        });

        // The default-index cell is selected as soon as it is filled. The preview and
        // currentBuilding are set before Init, and the button state is set after it.
        if (cellindex == ListViewAdapter.defaultIndex)
        {
            selectedBuilding = buildingList[cellindex];
            buildingCell.selected.SetActive(true);
            preSelectedBuilding = buildingCell;

            SetSelectedTempShowBuiding();
            ViewBuildingLogic.instance.Init();
            SetBuildingBtn(buildingNum < maxCount &&
                                      ViewBuildingLogic.TrySearchForPreBuilding(
                                      ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(needBuildingID).buildingID,
                                      int.Parse(ZaldeVexTools.Convert(needBuildingID))) &&
                                      IsPowerAndBuildQueueReady(buildingLevel));
        }
        else
        {
            buildingCell.selected.SetActive(false);
        }

        // The locked marker is hidden on every bound cell.
        buildingCell.locked.SetActive(false);
    }

    public override int GetCount()
    {
        return buildingList.Count;
    }

    public override void SelectItemWithIndex(int index)
    {
        // selectedBuilding must be set first, because RefreashBuildingDialog and
        // SetSelectedTempShowBuiding both read it.
        selectedBuilding = buildingList[index];
        RefreashBuildingDialog(index);
        SetSelectedTempShowBuiding();
        // Only the first cell's marker is cleared here, and preSelectedBuilding is not updated.
        buildingCellList[0].selected.SetActive(false);
        buildingCellList[index].selected.SetActive(true);
    }

    private void SetCellColor(List<MyImage> imageList, bool isColorful)
    {
        for (int i = 0; i < imageList.Count; i++)
        {
            if (isColorful)
            {
                imageList[i].SetGray(false);
            }
            else
            {
                imageList[i].SetGray(true);
            }
        }
    }

    /// <summary>
    /// When the flag is false both buttons are greyed, but only the main button is set back to
    /// interactable, so it still takes clicks.
    /// </summary>
    private void SetBuildingBtn(bool flag)
    {
        if (flag)
        {
            ZaldeVexTools.MakeButtonNormal(ViewBuildingLogic.buildingBtn);
            ZaldeVexTools.MakeButtonNormal(ViewBuildingLogic.buildingFastBtn);
        }
        else
        {
            ZaldeVexTools.MakeButtonGrey(ViewBuildingLogic.buildingBtn);
            ZaldeVexTools.MakeButtonGrey(ViewBuildingLogic.buildingFastBtn);
            ViewBuildingLogic.buildingBtn.interactable = true;
        }
    }

    /// <summary>
    /// Sets ViewLevelUpLogic.isPowerEnough as a side effect: a zero requirement is always enough,
    /// otherwise allPower minus freePower must reach it (100-30=70 against 80 gives false). The
    /// return value covers only the queue: ready when fewer than two are queued or either of the
    /// first two entries has buildingDataBaseID 0.
    /// </summary>
    public static bool IsPowerAndBuildQueueReady( Buildinglevel buildingLevel)
    {
        // The indexer throws if the current city id has no entry.
        CityInfo cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];

        ViewLevelUpLogic.isPowerEnough = buildingLevel.power == 0 ? true : cityInfo.allPower - cityInfo.freePower < buildingLevel.power ? false : true;

        bool isBuildQueueReady = cityInfo.currentBuildQueueCount < 2 ? true :
                                      cityInfo.buildQueueList[0].buildingDataBaseID == 0 ? true :
                                      cityInfo.buildQueueList[1].buildingDataBaseID == 0;

        return isBuildQueueReady;
    }

    /// <summary>
    /// Needs selectedBuilding to be set. Unlike the click path, it leaves the preview at scale zero
    /// without starting a tween.
    /// </summary>
    public void SetSelectedTempShowBuiding()
    {
        if (selectedTempShowBuiding != null)
        {
            UnityEngine.Object.Destroy(selectedTempShowBuiding);
        }

        selectedTempShowBuiding = AUIManager.InstantiatePrefab(CityMapManager.currentSlotGameObject,
            "default/Game/Prefabs/Building/" + selectedBuilding.id, false);
        selectedTempShowBuiding.transform.localScale = Vector3.zero;

        ANetModulesDataAtlas.currentBuilding = new BuildingInfo();
        ANetModulesDataAtlas.currentBuilding.buildingID = selectedBuilding.id;
        ANetModulesDataAtlas.currentBuilding.level = 0;
        ANetModulesDataAtlas.currentBuilding.slotId = CityMapManager.currentSlotID;
        ANetModulesDataAtlas.currentBuilding.buildTR =
            Singleton<AHostDataBuffer>.Instance.GetSlot(CityMapManager.currentSlotID).HostTR;
    }

    /// <summary>
    /// Recomputes cap, count and prerequisite for the given index to set the buttons, but
    /// currentBuilding is filled from selectedBuilding, so the caller must set that first.
    /// </summary>
    public void RefreashBuildingDialog(int index)
    {
        int maxCount = 0;
        int cityCenterLevel = ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") - 1;
        cityCenterLevel = Math.Min(cityCenterLevel, buildingList[index].maxBuildCount.Count - 1);
        if (cityCenterLevel >= 0)
        {
            maxCount = int.Parse(buildingList[index].maxBuildCount[cityCenterLevel]);
        }

        int buildingNum;
        if (!ANetModulesDataAtlas.buildingNumDic.TryGetValue(buildingList[index].id, out buildingNum))
        {
            buildingNum = 0;
        }

        Buildinglevel buildingLevel = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(buildingList[index].levelDataList[0]);
        SetBuildingBtn(buildingNum < maxCount &&
                                  ViewBuildingLogic.TrySearchForPreBuilding(
                                  ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(buildingLevel.needBuildingIDList[0]).buildingID,
                                  int.Parse(ZaldeVexTools.Convert(buildingLevel.needBuildingIDList[0]))) &&
                                  IsPowerAndBuildQueueReady(buildingLevel));

        ANetModulesDataAtlas.currentBuilding = new BuildingInfo();
        ANetModulesDataAtlas.currentBuilding.buildingID = selectedBuilding.id;
        ANetModulesDataAtlas.currentBuilding.level = 0;
        ANetModulesDataAtlas.currentBuilding.slotId = CityMapManager.currentSlotID;
        ANetModulesDataAtlas.currentBuilding.buildTR =
            Singleton<AHostDataBuffer>.Instance.GetSlot(CityMapManager.currentSlotID).HostTR;
        // The null check makes this call a no-op when ViewBuildingLogic has no instance.
        if (ViewBuildingLogic.instance != null)
        {
            ViewBuildingLogic.instance.Init();
        }
    }

    /// <summary>
    /// Returns true while the built count, held here in buildQuantity, is still below the cap from
    /// the city center level.
    /// </summary>
    public bool IsCountLimited(string buildingID)
    {
        int buildQuantity;
        Building building = ADataAtlasManager.GetDataWithTypeById<Building>(buildingID);
        int maxCount = 0;
        int cityCenterLevel = ZaldeVexTools.GetBuildingLevelWithBuildingId("CityCenter") - 1;
        cityCenterLevel = Math.Min(cityCenterLevel, building.maxBuildCount.Count - 1);
        if (cityCenterLevel >= 0)
        {
            maxCount = int.Parse(building.maxBuildCount[cityCenterLevel]);
        }

        if (!ANetModulesDataAtlas.buildingNumDic.TryGetValue(buildingID, out buildQuantity))
        {
            buildQuantity = 0;
        }

        return buildQuantity < maxCount;
    }

    /// <summary>
    /// Rebuilds the per-type counts from the host's building records. Example: two records of type
    /// A and one of type B give A=2 and B=1.
    /// </summary>
    public static void CalculateBuildingCount()
    {
        ANetModulesDataAtlas.buildingNumDic.Clear();
        foreach (KeyValuePair<long, BuildingInfo> buildingInfoPair in Singleton<AHostDataBuffer>.Instance.BuildingDataDic)
        {
            if (ANetModulesDataAtlas.buildingNumDic.ContainsKey(buildingInfoPair.Value.buildingID))
            {
                ANetModulesDataAtlas.buildingNumDic[buildingInfoPair.Value.buildingID] += 1;
            }
            else
            {
                ANetModulesDataAtlas.buildingNumDic.Add(buildingInfoPair.Value.buildingID, 1);
            }
        }
    }
}
