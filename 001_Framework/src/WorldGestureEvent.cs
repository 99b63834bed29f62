/*
 * Handles taps on the world map. GestureOnTap ignores a tap that hits nothing, comes while the
 * camera moves, lands off the map, or falls on another tile during a guide step. If the
 * construction dialog is open, the tap closes it instead of selecting. A building hit runs the
 * WorldBuildingButton's click actions once tile details load. A terrain hit resolves the world
 * object at that tile and opens the world object dialog once details load. Returning true marks a
 * tap as consumed; drags are never consumed here.
 */
using Framework;
using UnityEngine;

/// <summary>
/// 地图手势监听用于点击处理
/// 地图位置，视口显示，等。
/// 触发从这开始;
/// </summary>
public class WorldGestureEvent : GestureActionListener
{
    public enum TapType
    {
        building,
        Terrain
    }

    /// <summary>
    /// Non-static, so Instance is read through an existing reference and returns the object stored
    /// in Awake.
    /// </summary>
    private WorldGestureEvent instance;
    private WorldGestureEvent()
    {

    }

    public WorldGestureEvent Instance
    {
        get
        {
            return instance;
        }
    }

    protected void Awake()
    {
        instance = this;
    }


    public override bool GestureOnTap(Gesture gesture)
    {
        RaycastHit hit = gesture.Raycast.Hit3D;
        if (hit.transform == null)
        {
            return false;
        }
        bool moveFreeze = AWorldMapLogic.cameraIsMoving;
        if (moveFreeze)
        {
            return false;
        }
        CameraGestureEvent.followTaget = null;
        ATiledMap atiledMap = ATiledMap.Instance;
        Vector2 pos = new Vector2(hit.point.x, hit.point.y);
        Vector2 coordinate = MapTool.World2Tile(pos);
        if (MapTool.IsTileOutOfBound(coordinate))
        {
            return false;
        }
        if (AGuide.isRunning)
        {
            // During a guide with a selected tile, a tap on any other tile returns true and does
            // nothing else; (-1,-1) means no tile is selected.
            if (AGuide.selectedTile != -Vector2.one)
            {
                if ((int)coordinate.x != (int)AGuide.selectedTile.x || (int)coordinate.y != (int)AGuide.selectedTile.y)
                {
                    return true;
                }
            }
        }
        // A tap while the construction confirm dialog is open only closes that dialog.
        if (AUIManager.openedDialogs.ContainsKey("ConstructionSureTip"))
        {
            AUIManager.CloseDialog("ConstructionSureTip");
            return false;
        }
        
        // Stored from the hit point before the building branch replaces coordinate with the
        // button's own.
        ViewWorldObjectLogic.hitCoordinate = coordinate;
        if (hit.transform.gameObject.layer == ALayerMask.Building)
        {
            if (AUIManager.openedDialogs.ContainsKey("modulesDialogWorld"))
            {
                AUIManager.DestroyDialog("modulesDialogWorld", true);
            }

            CameraGestureEvent.Instance.continueMoveTime = 0;

            GameObject selectedBuildingModel = hit.transform.gameObject;
            WorldBuildingButton worldObjectBtn = selectedBuildingModel.GetComponent<WorldBuildingButton>();
            // The button's stored coordinate wins over the hit point, so a tap anywhere on a
            // multi-tile model resolves to one tile.
            coordinate = worldObjectBtn.coordinate;
            ViewWorldObjectLogic.isInView = AMapEffect.Instance.CoordinateVisable(coordinate);
            AWorldMapLogic.instance.GetTileDetailInfo(coordinate,
                ()=>
                {
                    // Unity's null comparison also catches a button destroyed before the details
                    // callback runs.
                    if (worldObjectBtn != null)
                    {
                        worldObjectBtn.OnTabClick();
                    }
                });
            return true;

        }
        // 碰到的碰撞体是自然地形
        else if (hit.transform.gameObject.layer == ALayerMask.Terrain)
        {
            CameraGestureEvent.Instance.continueMoveTime = 0;
            // An open enemyInfo or world object dialog is closed first, and that tap does nothing
            // else.
            if (AUIManager.IsDialogOpen("enemyInfo"))
            {
                AUIManager.CloseDialog("enemyInfo");
                return true;
            }
            if (AUIManager.IsDialogOpen("modulesDialogWorld"))
            {
                AUIManager.CloseDialog("modulesDialogWorld");
                return true;
            }
            // A known tile takes its object from tileInfoDic. Otherwise the object is new empty
            // land if the tile has no physics, an obstruction if it is blocked, or the owning
            // object found through GetObjectTile.
            long key = MapTool.MakeKey(coordinate);

            if (AWorldMapLogic.instance.tileInfoDic.ContainsKey(key))
            {
                ANetModulesDataAtlas.currentWorldObject = AWorldMapLogic.instance.tileInfoDic[key].worldObject;
            }
            else
            {
                if (AMapPhysic.Instance.IsNonePhysic((int)coordinate.x, (int)coordinate.y))
                {
                    ANetModulesDataAtlas.currentWorldObject = new WorldEmptyLand(coordinate);
                }
                else if (AMapPhysic.Instance.isObstruction((int)coordinate.x, (int)coordinate.y))
                {
                    ANetModulesDataAtlas.currentWorldObject = new WorldObstruction(coordinate);
                }
                else
                {
                    // coordinate is reassigned here, so the visibility check and the dialog use
                    // the owning object's tile, not the tapped one.
                    coordinate = AMapPhysic.Instance.GetObjectTile(coordinate);
                    ANetModulesDataAtlas.currentWorldObject = AWorldMapLogic.instance.GetWorldObjectByCoord(coordinate);
                }
            }
            ViewWorldObjectLogic.isInView = AMapEffect.Instance.CoordinateVisable(coordinate);
            AWorldMapLogic.instance.GetTileDetailInfo(coordinate, ()=>OpenDialg(coordinate));
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Opens the world object dialog, whose close handler marks the map dirty. The dialog follows
    /// the tile's world position only when the tile is in tileInfoDic.
    /// </summary>
    private void OpenDialg(Vector2 coordinate)
    {
        long key = MapTool.MakeKey(coordinate);
        Framework.Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/modulesDialogWorld12", null, this.OnCreated).AddClosed((Dialog dialog01) =>
        {
            ATiledMap.Instance.SetMapDirty();
        });
        TileInfo info;
        if (AWorldMapLogic.instance.tileInfoDic.TryGetValue(key, out info))
        {
            dialog.SetFollow(info.worldPosition, true);
        }
    }

    private void OnCreated(Dialog d)
    {
        // Places the new dialog on screen over currentWorldObject's linked tile; for a path
        // object, the camera also starts following that expedition line.
        Vector3 pos = MapTool.Tile2World(ANetModulesDataAtlas.currentWorldObject.linkedTile.tilePos);
        d.transform.position = ZaldeVexTools.WorldToUI(pos);
        if (ANetModulesDataAtlas.currentWorldObject.objectType == WorldObjectType.MAP_CELL_TYPE_PATH)
        {
            WorldExpeditionLine worldLine = (WorldExpeditionLine)ANetModulesDataAtlas.currentWorldObject;
            CameraGestureEvent.Instance.SetFollow(worldLine);
        }
    }
    public override bool GestureOnDrag(Gesture getsture)
    {
        // Drags are never consumed here, so other listeners still receive them.
        return false;
    }
}
