/*
 * Fills a troop list with one cell for each troop that has at least one slot, sorted by troop id,
 * then pads it with locked cells up to five. Initialize rebuilds the cell list that GetCount and
 * FillItemData read, so it must run before the list view fills rows. Tapping a troop cell acts on
 * the troop's state at that moment. A free troop opens the troop view after switching to the city
 * and moving to the building looked up as Banner. Marching, returning, garrisoned, collecting or
 * training troops switch to the world and move the camera to the troop.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

public class HudExpeditionAdapter : ListViewAdapter
{
    /// <summary>
    /// Total number of cells shown; lock cells fill the gap between the troops that have slots and
    /// this count.
    /// </summary>
    const int maxTroopCount = 5;

    /// <summary>
    /// Built by Initialize; the index a list view passes to FillItemData is an index into this
    /// list.
    /// </summary>
    List<AdapterCellData> adapterCellDataList = new List<AdapterCellData>();

    //描述单元格类型
    class AdapterCellData
    {
        /// <summary>
        /// Troop cells carry a troop and an empty lockTip, while lock cells carry tip text and a
        /// null troop.
        /// </summary>
        public CellType cellType;
        public TroopGroup troop;
        public string lockTip;

        public enum CellType
        {
            troop,
            lockTip,
        }

        public AdapterCellData(CellType cellType, TroopGroup troop, string lockTip)
        {
            this.cellType = cellType;
            this.troop = troop;
            this.lockTip = lockTip;
        }
    }

    public override void Initialize()
    {
        adapterCellDataList.Clear();

        // Counts only troops that get a cell, so that the lock-cell loop below starts from this
        // value.
        var count = 0;
        using (var dictEmulator = Framework.Singleton<ArmyTroopManager>.Instance.ArmyTroopDict.GetEnumerator())
        {
            while (dictEmulator.MoveNext())
            {
                var cur = dictEmulator.Current;
                // Troops with no slots get no cell and do not count toward the five.
                if (cur.Value.TroopSlotDict.Count > 0)
                {
                    adapterCellDataList.Add(new AdapterCellData(AdapterCellData.CellType.troop, cur.Value, string.Empty));
                    count++;
                }
            }
        }
        // Orders troop cells by ascending TroopId: for ids 3 and 1 the result is 3 minus 1 = 2, so
        // 1 goes first. The sort runs before lock cells are appended, so those stay at the end.
        adapterCellDataList.Sort(delegate (AdapterCellData a, AdapterCellData b)
        {
            return a.troop.TroopId - b.troop.TroopId;
        });

        string tech27Showname = Framework.ZaldeVexTools.GetStringContentFormat(ADataAtlasManager.GetDataWithTypeById<Tech>("Tech27").name);
        // Adds one lock cell for each missing slot. With three troop cells, count runs through 3
        // and 4, passing each as the count text and reading the per-slot keys trops_4_tips and
        // trops_5_tips. With five or more troop cells nothing is added.
        for (; count < maxTroopCount; count++)
        {
            string tips = Framework.ZaldeVexTools.GetStringContentFormat("tips_vipopenmoretroops", tech27Showname, count.ToString(), Framework.ZaldeVexTools.GetStringContentFormat("trops_" + (count + 1).ToString() + "_tips"));
            adapterCellDataList.Add(new AdapterCellData(AdapterCellData.CellType.lockTip, null, tips));
        }
    }

    public override int GetCellPrefabIndex(int index)
    {
        // Every cell uses the same prefab, and FillItemData picks the troop or lock layout through
        // the mapper.
        return 0;
    }

    public override int GetCount()
    {
        return adapterCellDataList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        var cell = adapterCellDataList[cellindex];
        var mapper = item.GetComponent<ViewTroopSelectMapper>();
        var temp = cellindex;

        if (cell.cellType == AdapterCellData.CellType.troop)
        {
            // The click handler reads the troop's state when the cell is tapped, not when the row
            // was filled; states outside the three groups below do nothing.
            mapper.SetTroopSelectCell(cell.troop, delegate (int troopId)
            {
                if (adapterCellDataList[temp].troop.State == TroopState.Free)
                {
                    var banner = ZaldeVexTools.GetBuildingInfo("Banner");
                    ZaldeVexTools.Switch2CityAndMoveToBuilding(banner, delegate
                    {
                        ArmyTroopView.Create(troopId, null);
                    });
                }
                else if (adapterCellDataList[temp].troop.State == TroopState.Marching || adapterCellDataList[temp].troop.State == TroopState.GoBack)
                {
                    var troop = adapterCellDataList[temp].troop;
                    ZaldeVexTools.Switch2WorldAndDo(delegate
                    {
                        GetMarchingTroop(troop);
                    });
                }
                else if (adapterCellDataList[temp].troop.State == TroopState.Garrison || adapterCellDataList[temp].troop.State == TroopState.Collect || adapterCellDataList[temp].troop.State == TroopState.Training)
                {
                    var troop = adapterCellDataList[temp].troop;
                    ZaldeVexTools.Switch2WorldAndDo(delegate
                    {
                        GetGarrisonTroop(troop);
                    });
                }
            });

            mapper.SetDisablePanel(false);
            // The add button shows only for free troops, which are the ones a tap opens in the
            // city.
            mapper.SetAddBtn(cell.troop.State == TroopState.Free);
        }
        else if (cell.cellType == AdapterCellData.CellType.lockTip)
        {
            mapper.ShowLockTitle(cell.lockTip);
        }
    }

    public void OnItemExtendsFunc()
    {
    }

    //获取行军中的部队
    private void GetMarchingTroop(TroopGroup troop)
    {
        // Scans the world's expedition list for an owned march line with this troop id and moves
        // the camera to each match found.
        int myExpeditionTroopCount = WorldExpeditionTroop.myExpeditionTroopList.Count;
        for (int i = 0; i < myExpeditionTroopCount; i++)
        {
            var troop2 = WorldExpeditionTroop.myExpeditionTroopList[i];
            if (troop2.troopId == troop.TroopId && troop2.linkedWorldLineInfo != null && troop2.linkedWorldLineInfo.GetBelong() == WorldBaseObject.WorldObjectBelong.mine)
            {
                //获取距离地图中心最近的行军士兵 并摄像机聚焦
                var worldLine = troop2.linkedWorldLineInfo;
                ANetModulesDataAtlas.currentWorldObject = worldLine;
                // The world object dialog is closed unless it already shows this same world
                // object.
                if (ViewWorldObjectLogic.Instance == null || ANetModulesDataAtlas.currentWorldObject != ViewWorldObjectLogic.Instance.currentWorldObject)
                {
                    Framework.AUIManager.CloseDialog("modulesDialogWorld");
                }

                //扩展版hud关闭
                Framework.AUIManager.CloseDialog("HudExpeditionAndBuild");

                var strArmyName = worldLine.lineArmy.transform;
                // The army's UI position is turned into a world point and then a tile, and the
                // camera keeps its current depth.
                var position = (Vector2)ZaldeVexTools.UIToWorld(strArmyName.position);
                var tilePos = MapTool.World2Tile(position);
                var cameraPos = new Vector3(position.x, position.y, Camera.main.transform.position.z);

                //战斗相关 特殊情况处理
                if (worldLine.isInBattle)
                {
                    // During battle the camera only moves to the army; outside battle it then
                    // keeps following the march line.
                    ViewHUDLogic.Instance.LetsGoHome(cameraPos, tilePos, false, false, () =>
                    {
                    });
                }
                else
                {
                    ViewHUDLogic.Instance.LetsGoHome(cameraPos, tilePos, false, false,delegate {
                        CameraGestureEvent.Instance.SetFollow(worldLine);
                    });
                }
            }
        }
    }

    //获取驻守中的部队
    private void GetGarrisonTroop(TroopGroup troop)
    {
        // Scans every owned world object's garrison list for this troop id and centers the camera
        // on the tile of each matching object.
        using (var emulator = AWorldMapLogic.instance.worldObejctDic.GetEnumerator())
        {
            while (emulator.MoveNext())
            {
                var worldObject = emulator.Current.Value;
                if (worldObject.GetBelong() == WorldBaseObject.WorldObjectBelong.mine)
                {
                    var garrisonList = worldObject.GetGarrisonInfoListZhuFang();
                    for (int i = 0; i < garrisonList.Count; i++)
                    {
                        var garrison = garrisonList[i];
                        if (garrison.playerArmy.troopId == troop.TroopId)
                        {
                            //聚焦
                            ANetModulesDataAtlas.currentWorldObject = worldObject;
                            var worldTilePos = ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos;
                            var pos = MapTool.Tile2World(worldTilePos);
                            var cameraPos = new Vector3(pos.x, pos.y, Camera.main.transform.position.z);
                            ViewHUDLogic.Instance.LetsGoHome(cameraPos, worldTilePos, true);
                        }
                    }
                }
            }
        }

    }
}
