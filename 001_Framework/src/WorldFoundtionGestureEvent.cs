/*
 * Drives the drag-to-place flow for a construction preview on the world map. DoContruction changes
 * the camera raycaster's mask, creates the preview through WorldContructionObject, and opens a
 * confirm dialog that follows the dragged model. It also registers a close handler that tears
 * everything down. CheckOutBounds clamps the dragged model back inside the map or the given scope,
 * and IsInViewport tests a point against the main camera's corners. The static Instance, set in
 * Awake, is how the preview reads endPlacePos when it places.
 */
using Framework;
using UnityEngine;
/// <summary>
/// 按压时拖动事件
/// </summary>
public partial class WorldFoundtionGestureEvent : GestureActionListener
{

    public float speed = 1f;
    /// <summary>
    /// Inset passed to GetMainCameraCorners when IsInViewport builds the camera rectangle.
    /// </summary>
    public Vector2 CamerMoveBoundsOffest;//拖动边界

    public WorldContructionObject constructionComponent;
    private static WorldFoundtionGestureEvent instance;

    public static ViewMoveCitySureTipLogic moveCityLogic;

    /// <summary>
    /// Set to the start tile by DoContruction; the preview passes this value to its place callback.
    /// </summary>
    public Vector2 endPlacePos;//建造摆放坐标点
    private GameObject mDragObj;//拖动Obj
    public static WorldFoundtionGestureEvent Instance
    {
        get
        {
            return instance;
        }
    }

    public void DoContruction(WorldContructionObject.ConstructionType ctype,Vector2 initTilePos,Vector2 center, Vector2 scopeSize, System.Action<Vector2> OnPlace,string state="move", object param = null)
    {
        ScreenRaycaster sray = Camera.main.GetComponent<ScreenRaycaster>();
        // Entry 1 of IgnoreLayerMasks becomes every bit except Construction and Terrain while
        // placing; the close handler sets it to only the UI bit.
        sray.IgnoreLayerMasks[1] = ~(1 << ALayerMask.Construction | 1 << ALayerMask.Terrain);
        constructionComponent = WorldContructionObject.DoContructionWithDrag(ctype,initTilePos,center,scopeSize, OnPlace, param);
        BoxCollider2D sbox = ViewHUDLogic.Instance.uiNode.searchCoordGroup.GetComponent<BoxCollider2D>();
        // Disables the coordinate search collider during placement; the close handler enables it
        // again.
        sbox.enabled = false;
        Framework.Dialog diaLog = (Framework.Dialog)ACustomExpression.ShowView(new string[] { "ConstructionSureTip", state });
        // The close handler destroys the preview, restores the raycaster mask and the search
        // collider, and nulls constructionComponent.
        diaLog.AddClosed((Dialog d) => {
            GameObject.Destroy(constructionComponent.gameObject);
            sray.IgnoreLayerMasks[1] = 1 << ALayerMask.UI;
            constructionComponent = null;
            sbox.enabled = true;
        });
        moveCityLogic = diaLog.GetComponent<ViewMoveCitySureTipLogic>();
        // Confirming places the building only when every footprint tile was free; otherwise it
        // shows the unable_to_build tip.
        moveCityLogic.OnYesFunc = ()=>{
            if (constructionComponent.DoConstruction() == false)
            {
                ACommonDialogUtils.Instance.ShowInternationalTip("unable_to_build", null, null, "");
            }
        };
        endPlacePos = initTilePos;
        // The label shows the start tile truncated to ints, e.g. (12.0,7.0) as [12,7].
        SoldierHelper.SetName
            (moveCityLogic.position, string.Format("[{0},{1}]", (int)endPlacePos.x, (int)endPlacePos.y));
        mDragObj = constructionComponent.dragObj;
        diaLog.SetFollow(mDragObj.transform);
    }
    /// <summary>
    /// Converts dragObj's position to a fractional tile, clamps it between the min and max tile
    /// limits, and moves dragObj back with getOffest applied when it was outside. Returns whether a
    /// move happened.
    /// </summary>
    protected bool CheckOutBounds(int sizeX, int sizeY)//检查是否越界
    {
        Vector3 tempFollowVect = mDragObj.transform.localPosition;
        Vector2 p = MapTool.World2Tilef(tempFollowVect);
        Vector2 modifyBounds;//需要修正的位置
        Vector2 moveBoundsMin;//左下角限制点
        Vector2 moveBoundsMax;//右上角限制点
        bool isModify = false;
        int mapWidth = ATiledMap.Instance.worldMap.width;//世界地图的宽
        int mapHeight = ATiledMap.Instance.worldMap.height;//世界地图的高
        if (constructionComponent.mScopeSize == Vector2.zero)
        {
            // Without a scope, the limits keep the footprint's integer half-extent inside the map:
            // size 3 on a 100-wide map allows x from 1 to 98.
            moveBoundsMin.x = (sizeX - 1) / 2;
            moveBoundsMin.y = (sizeY - 1) / 2;
            moveBoundsMax.x = mapWidth - 1 - moveBoundsMin.x;
            moveBoundsMax.y = mapHeight - 1 - moveBoundsMin.y;
        }
        else
        {
            Vector2 scopeCenter = constructionComponent.mScopeCenter;
            Vector2 scopeSize = constructionComponent.mScopeSize;
            // With a scope, the limits are the scope centre plus or minus its size, shrunk by one
            // tile, then tightened to the map limits. Centre (50,50) and size (10,10) give 41..59
            // on each axis.
            moveBoundsMin = scopeCenter - scopeSize + Vector2.one;//这里是因为建造的中心点少修正了（实际中心点是左下角）
            moveBoundsMax = scopeCenter + scopeSize - Vector2.one;
            if (moveBoundsMin.x < (sizeX - 1) / 2)
            {
                moveBoundsMin.x = (sizeX - 1) / 2;
            }
            if (moveBoundsMin.y < (sizeY - 1) / 2)
            {
                moveBoundsMin.y = (sizeY - 1) / 2;
            }
            if (moveBoundsMax.x > mapWidth - 1 - (sizeX - 1) / 2)
            {
                moveBoundsMax.x = mapWidth - 1 - (sizeX - 1) / 2;
            }
            if (moveBoundsMax.y > mapHeight - 1 - (sizeY - 1) / 2)
            {
                moveBoundsMax.y = mapHeight - 1 - (sizeY - 1) / 2;
            }
        }


        modifyBounds = p;
        // Each axis clamps on its own, so a corner overshoot corrects x and y in the same call.
        if (p.x < moveBoundsMin.x) { isModify = true; modifyBounds.x = moveBoundsMin.x; }
        if (p.y < moveBoundsMin.y) { isModify = true; modifyBounds.y = moveBoundsMin.y; }
        if (p.x > moveBoundsMax.x) { isModify = true; modifyBounds.x = moveBoundsMax.x; }
        if (p.y > moveBoundsMax.y) { isModify = true; modifyBounds.y = moveBoundsMax.y; }
        if (isModify)
        {
            ADebug.Log("CheckOutBounds modifyBounds" + modifyBounds);
            Vector3 modifyOffet = constructionComponent.getOffest();
            Vector3 backVect = MapTool.Tile2World(modifyBounds);
            backVect += modifyOffet;
            // z is forced to 0 so the tile conversion cannot shift the model in depth.
            backVect.z = 0;
            mDragObj.transform.localPosition = backVect;
        }

        return isModify;
    }

    /// <summary>
    /// 在屏幕的边界内?
    /// </summary>
    /// <param name="point"></param>
    public bool IsInViewport(Vector3 point)
    {
        // Treats corner 0 as the minimum and corner 3 as the maximum in both x and y; the test is
        // inclusive at the edges.
        Vector3[] backgroundCords = new Vector3[4];
        MapTool.GetMainCameraCorners(ref backgroundCords, CamerMoveBoundsOffest.x, CamerMoveBoundsOffest.y);
        if (point.x >= backgroundCords[0].x && point.x <= backgroundCords[3].x &&
            point.y >= backgroundCords[0].y && point.y <= backgroundCords[3].y)
        {
            return true;
        }
        return false;
    }


    void Awake()
    {
        instance = this;
    }
}
