/*
 * Initialize builds the cell list from the current city: one building cell per unlocked queue that
 * is present in buildQueueList, then lock cells until maxQueueCount is reached. GetCount and
 * FillItemData serve that list to the ListViewAdapter base. FillItemData binds each reused item's
 * Cell, shows the unlock button only on lock cells, and fills in the building name and the
 * remaining time. If the current city is missing, the list stays empty.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The base page of the expanded HUD (HudExpeditionAndBuildLogic's "achieve_list2_grid"): the city's build queues,
/// each with the building it works on, and the locked queue with its unlock button (the "buyQueue" dialog).
/// </summary>
public class HudBuildAdapter : ListViewAdapter
{
    //the most build queues a city has: the free one and the one that is bought
    const int maxQueueCount = 2;

    /// <summary>
    /// One cell of the page.
    /// </summary>
    public class Cell : ListViewCell
    {
        [UIBind("building_name")]
        public Text BuildingName;
        [UIBind("time")]
        public Text Time;
        [UIBind("btn_unlock")]
        public Button UnlockBtn;

        protected override bool IsBindOnAwake
        {
            get { return true; }
        }

        protected override bool IsBindOverrited
        {
            get { return false; }
        }
    }

    public class AdapterCellData
    {
        public enum CellType
        {
            building,
            buildingLock
        }

        public CellType cellType;
        public BuildQueueData queue;
        public Cell cell;

        public AdapterCellData(CellType cellType, BuildQueueData queue)
        {
            this.cellType = cellType;
            this.queue = queue;
        }
    }

    public List<AdapterCellData> AdapterCellDataList = new List<AdapterCellData>();

    public override void Initialize()
    {
        AdapterCellDataList.Clear();
        CityInfo cityInfo;
        if (!ANetModulesDataAtlas.cityDic.TryGetValue(ANetModulesDataAtlas.currentCityId, out cityInfo))
        {
            return;
        }
        // Min guards against a queue count larger than the list. With currentBuildQueueCount 1 and
        // two queues you get one building cell and one lock cell; with a count of 2 you get two
        // building cells and no lock cell.
        int count = Mathf.Min(cityInfo.currentBuildQueueCount, cityInfo.buildQueueList.Count);
        for (int i = 0; i < count; i++)
        {
            AdapterCellDataList.Add(new AdapterCellData(AdapterCellData.CellType.building, cityInfo.buildQueueList[i]));
        }
        // This starts at count, so no lock cell is added once count reaches maxQueueCount.
        for (int i = count; i < maxQueueCount; i++)
        {
            AdapterCellDataList.Add(new AdapterCellData(AdapterCellData.CellType.buildingLock, null));
        }
    }

    public override int GetCount()
    {
        return AdapterCellDataList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        AdapterCellData data = AdapterCellDataList[cellindex];
        Cell cell = item.GetComponent<Cell>();
        if (cell == null)
        {
            cell = item.AddComponent<Cell>();
        }
        // The data item keeps the widget currently showing it. A recycled item overwrites this on
        // its next fill.
        data.cell = cell;
        bool isLock = data.cellType == AdapterCellData.CellType.buildingLock;
        if (cell.UnlockBtn != null)
        {
            cell.UnlockBtn.gameObject.SetActive(isLock);
            // Listeners are cleared first because items are reused; otherwise each fill would add
            // another buyQueue listener.
            cell.UnlockBtn.onClick.RemoveAllListeners();
            cell.UnlockBtn.onClick.AddListener(() => ZaldeVexTools.ShowDialog("buyQueue"));
        }
        if (cell.BuildingName != null)
        {
            cell.BuildingName.text = isLock ? "" : GetQueueBuildingName(data.queue);
        }
        if (cell.Time != null)
        {
            // Remaining seconds = last - (now - start). For example, last 600, start 1000 and now
            // 1150 give 450. An idle queue (buildingDataBaseID 0) shows nothing.
            cell.Time.text = isLock || data.queue.buildingDataBaseID == 0 ? "" : RATime.SecondsAsFormattedString((int)(data.queue.last - (data.queue.now - data.queue.start)));
        }
    }

    private string GetQueueBuildingName(BuildQueueData queue)
    {
        BuildingInfo info;
        // A null queue, an idle queue or an id unknown to the host buffer all show the "free"
        // text. A missing Building row falls back to the raw buildingID.
        if (queue == null || queue.buildingDataBaseID == 0 || !Singleton<AHostDataBuffer>.Instance.BuildingDataDic.TryGetValue(queue.buildingDataBaseID, out info))
        {
            return ZaldeVexTools.GetStringContentFormat("free");
        }
        Building building = ADataAtlasManager.GetDataWithTypeById<Building>(info.buildingID);
        return building == null ? info.buildingID : ZaldeVexTools.GetStringContentFormat(building.buildingName);
    }
}
