/*
 * Builds a placement preview for a square building on the tile map. DoContructionWithDrag
 * instantiates and positions the prefab, Awake picks which child model to show and reads the tile
 * size, and Start builds a grid of rhombus tiles as a mesh on physicDisplayObj. After SetDirty,
 * the next Update moves the mesh under the dragged model and colours each tile green or red from
 * the map physics, which also decides whether placement is allowed. DoConstruction then hides the
 * mesh and reports the chosen tile through OnConstructionPlace. The static moveORbuild and
 * buildName are shared by all instances and are read in Awake, so they must be set before
 * instantiation.
 */
using System;
using Framework;
using UnityEngine;
using System.Collections.Generic;
public class WorldContructionObject : MonoBehaviour
{
    /// <summary>
    /// Move makes Awake derive the model name from the main castle level; Build uses whatever
    /// buildName already holds.
    /// </summary>
    public enum ConstructionSort
    {
        ConstructionMove = 0,
        ConstructionBuild
    }
    public enum ConstructionType
    {
        ConstructionType_PlayerCity = 0,
        ConstructionType_UnionCity,
    }
    public const string reskey = "constructionPrefab";//预制体资源key
    public static ConstructionSort moveORbuild = ConstructionSort.ConstructionMove;//流程判断
    public static string buildName;//建造名称

    /// <summary>
    /// DoContructionWithDrag sets both tile counts to the same size after instantiation, which is
    /// after Awake but before Start.
    /// </summary>
    public int contructionSizeX;//建造尺寸 X轴
    public int contructionSizeY;//建造尺寸 Y轴
    public GameObject physicDisplayObj;//物理显示Obj
    public GameObject dragObj;//拖动Obj
    public Vector2 mScopeCenter;//大本的范围 中心点
    public Vector2 mScopeSize;//大本的范围 尺寸
    public Action<Vector2> OnConstructionPlace;//放置方法回调
    public Transform levelTransform;//父级物体
    protected float actualTileWidth = 0;
    protected float actualTileHeight = 0;
    protected Mesh mesh;
    protected MeshRenderer meshRender;//这一层是用来做物理表现的Mesh
    /// <summary>
    /// Four entries per footprint tile, filled by UpdatePhysic and assigned to the mesh as vertex
    /// colours.
    /// </summary>
    protected Color32[] colors;//颜色
    /// <summary>
    /// Starts true so the first Update places the overlay and colours it.
    /// </summary>
    protected bool mDirty = true;//是否需要 更新数据
    protected bool canConstruction = true;//能否建造
    protected Vector2 contructionSize;//计算建造尺寸
    /// <summary>
    /// Read from the drag model's BuildOffset in Awake and added in Update so the overlay sits
    /// under the model's footprint.
    /// </summary>
    protected Vector3 offset = Vector3.zero;//建造偏移，显示坐标物理，以中心点为原点
    /// <summary>
    /// Half a tile down; it is used only inside getOffest.
    /// </summary>
    protected Vector3 offest;//UI显示 以中点为原点的偏移
    protected float timeIndex = 0;

    protected Vector2 preTPos;//移动目标贴图偏移
    protected GameObject scopeObj;//限制区域Obj
    protected ScopeLineComp scopeComp;//限制区域Comp
    void Awake()
    {
        if (moveORbuild == ConstructionSort.ConstructionMove)
        {
            int curMainCastleLevel = AWorldMapLogic.instance.myMainCastle.worldObject.GetLevel();
            // Clamped to 1..30, so level 0 uses base1 and level 35 uses base30.
            curMainCastleLevel = Mathf.Max(curMainCastleLevel, 1);
            curMainCastleLevel = Mathf.Min(curMainCastleLevel, 30);
            string tid = "base" + curMainCastleLevel.ToString();
            Worldbuildinglevel worldbuildinglevel = ADataAtlasManager.GetDataWithTypeById<Worldbuildinglevel>(tid);
            ADebug.Assert(worldbuildinglevel != null);
            buildName = worldbuildinglevel.buildingmodelID;
        }


        // Shows only the children named buildName and hides the rest; dragObj ends as the last
        // child whose name matches.
        for (int i = 0; i < levelTransform.childCount; i++)
        {
            Transform child = levelTransform.GetChild(i);
            if (child.name == buildName)
            {
                child.gameObject.SetActive(true);
                this.dragObj = child.gameObject;
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        this.offset = this.dragObj.GetComponent<BuildOffset>().offset;

        // Sized here from the prefab's serialized counts. Start sizes it again because
        // DoContructionWithDrag changes the counts between Awake and Start.
        colors = new Color32[contructionSizeX * contructionSizeY * 4];
        actualTileWidth = ATiledMap.Instance.worldMap.tilewidth;
        actualTileHeight = ATiledMap.Instance.worldMap.tileheight;

        contructionSize.x = contructionSizeX * actualTileWidth;
        contructionSize.y = contructionSizeY * actualTileHeight;


        /** UI offest*/
        offest = (Vector3)new Vector2(0, -(actualTileHeight / 2f));
        // The scope outline is parented to this object, so it is destroyed along with the preview.
        scopeObj = GameObject.Instantiate(AResource.Load<GameObject>("default/Game/Prefabs/ScopeLine"));
        scopeObj.transform.SetParent(this.transform);
        scopeComp = scopeObj.GetComponent<ScopeLineComp>();
    }
    void Start()
    {
        colors = new Color32[contructionSizeX * contructionSizeY * 4];
        contructionSize.x = contructionSizeX * actualTileWidth;
        contructionSize.y = contructionSizeY * actualTileHeight;
        CreateMesh(contructionSizeX, contructionSizeY, true);

    }
    void Update()
    {
        if (mDirty)
        {
            // The overlay follows the dragged model plus its BuildOffset. Moving dragObj without
            // calling SetDirty leaves the overlay and canConstruction stale.
            physicDisplayObj.transform.localPosition = dragObj.transform.localPosition + offset;
            UpdatePhysic();
            mDirty = false;
        }
    }
    /// <summary>
    /// Tests every tile of the footprint centred on the overlay's tile and colours that tile's four
    /// vertex entries green if free or red otherwise. canConstruction stays true only if all the
    /// tested tiles are free.
    /// </summary>
    void UpdatePhysic()
    {
        this.canConstruction = true;
        Vector3 localPos = physicDisplayObj.transform.localPosition;
        Vector2 tilePos = MapTool.World2Tile(localPos);
        // The half-extent uses integer maths: size 3 centred on tile (10,20) covers x 9..11 and y
        // 19..21.
        int xfrom = (int)tilePos.x - (contructionSizeX - 1) / 2;
        int yfrom = (int)tilePos.y - (contructionSizeY - 1) / 2;
        int xto = (int)tilePos.x + (contructionSizeX - 1) / 2;
        int yto = (int)tilePos.y + (contructionSizeY - 1) / 2;
        int index = 0;
        // Colours are written with x in the outer loop and y in the inner loop, four entries per
        // tile.
        for (int x = xfrom; x <= xto; x++)
        {
            for (int y = yfrom; y <= yto; y++)
            {
                bool Physic = AMapPhysic.Instance.IsNonePhysic(x, y);
                Color32 color = Physic ? Color.green : Color.red;
                // Alpha 100 of 255 keeps the overlay translucent.
                color.a = 100;
               
                for (int i = 0; i < 4; i++)
                {
                    this.colors[index + i] = color;
                }
                index += 4;
                this.canConstruction = this.canConstruction && Physic;
            }
        }

        this.mesh.colors32 = this.colors;
    }
    public void SetDirty()
    {
        mDirty = true;
    }
    public bool IsCanConstruction()
    {
        return this.canConstruction;
    }
    /// <summary>
    /// 建造资源尺寸
    /// </summary>
    /// <returns></returns>
    public Vector2 GetConstructionSize()
    {
        return this.contructionSize;
    }
    /// <summary>
    /// 获取偏移位置
    /// </summary>
    /// <returns></returns>
    public Vector2 getOffest()
    {
        // Half a tile down, minus the model's BuildOffset, minus another half tile. With tile
        // height 64 and a zero BuildOffset this gives (0,-64). DoContructionWithDrag and
        // CheckOutBounds add it to a tile's world position to place dragObj.
        return offest - offset - new Vector3(0, actualTileHeight / 2f, 0);
    }

    public Vector2 GetConstructionTiledPos()
    {
        // The placement tile is read from WorldFoundtionGestureEvent.Instance.endPlacePos, not
        // computed from this object's position.
        Vector2 buildingTopLeftTilePnt = WorldFoundtionGestureEvent.Instance.endPlacePos;
        return buildingTopLeftTilePnt;

    }

    /// <summary>
    /// 带拖动组件的建造物3A大本
    /// </summary>
    /// <param name="center"></param>
    /// <param name="scopeSize"></param>
    /// <param name="OnPlace"></param>
    /// <returns></returns>
    /// 世界地图 构造
    public static WorldContructionObject DoContructionWithDrag(ConstructionType ctype, Vector2 initTilePos, Vector2 center, Vector2 scopeSize, Action<Vector2> OnPlace, object param = null)
    {
        // Loads the prefab path from the first respath entry of the constructionPrefab mapping and
        // instantiates it, which runs Awake. It then sets size, parent, drag position, callback
        // and scope before Start runs. Size defaults to 3 and is overridden only for a union city
        // with a non-null param.
        GameObject resPrefab = null;
        Resatlasmapping ram = ADataAtlasManager.GetDataWithTypeById<Resatlasmapping>(reskey);
        string respath = ram.respath[0];
        resPrefab = AResource.Load<GameObject>(respath);
        int size = 3;
        if (ctype == ConstructionType.ConstructionType_UnionCity)
        {
            if (param != null)
            {
                UnionBuilding unionBuilding = param as UnionBuilding;
                size = unionBuilding.constructionSize;
            }
        }
        GameObject obj = UnityEngine.Object.Instantiate(resPrefab);
        WorldContructionObject comp = obj.GetComponent<WorldContructionObject>();
        comp.contructionSizeX = size;
        comp.contructionSizeY = size;
        comp.transform.SetParent(ATiledMap.Instance.buildingRoot.transform);
        Vector2 wpos = MapTool.Tile2World(initTilePos);
        // For example, tile (5,5) lands at its world position plus getOffest.
        wpos += comp.getOffest();//偏移  使得显示正确
        comp.dragObj.transform.localPosition = wpos;
        comp.OnConstructionPlace = OnPlace;
        comp.mScopeSize = scopeSize;
        comp.mScopeCenter = center;
        // A zero scopeSize hides the scope outline. CheckOutBounds then limits movement by the map
        // edges alone.
        if(scopeSize == Vector2.zero)
        {
            comp.scopeComp.gameObject.SetActive(false);
        }
        else
        {
            comp.scopeComp.gameObject.SetActive(true);
            comp.scopeComp.SetScope(center, scopeSize);
        }
        return comp;

    }
    /// <summary>
    /// Returns false with no side effects when any footprint tile was blocked at the last
    /// UpdatePhysic. Otherwise it hides the overlay, calls the callback with endPlacePos, and
    /// returns true.
    /// </summary>
    public bool DoConstruction()
    {
        if (IsCanConstruction())
        {
            this.meshRender.enabled = false;
            if (OnConstructionPlace != null)
            {
                Vector2 gridPose = GetConstructionTiledPos();
                OnConstructionPlace(gridPose);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lays out row x col rhombus tiles in isometric steps: each j step moves half a tile right and
    /// half down, and each i step moves half left and half down. With iscenter, the grid is raised
    /// by (col-1) half-tile heights instead of lowered by one half tile. The same mesh serves
    /// rendering and the MeshCollider.
    /// </summary>
    protected void CreateMesh(int row, int col, bool iscenter = true)
    {
        List<Vector3> vertexList = new List<Vector3>();
        List<Vector2> uvList = new List<Vector2>();
        List<int> indexList = new List<int>();
        int index = 0;
        Vector2 pos;
        for (int i = 0; i < row; ++i)
        {
            float offestx = -i * this.actualTileWidth / 2;
            float offesty = -i * this.actualTileHeight / 2;
            for (int j = 0; j < col; ++j)
            {
                // 1.生成菱形顶点数据
                pos = new Vector2(j * this.actualTileWidth / 2 + offestx, -j * this.actualTileHeight / 2 + offesty - this.actualTileHeight / 2);
                if(iscenter)
                {
                    pos = new Vector2(j * this.actualTileWidth / 2 + offestx, -j * this.actualTileHeight / 2 + offesty  + (col-1) * this.actualTileHeight / 2);
                }
                ZaldeVexTools.AddRhombusTile(pos, vertexList, uvList, indexList, actualTileWidth, actualTileHeight, ref index);
              
            }
        }

        mesh = new Mesh();
        // Vertices are assigned before triangles, as Unity requires, so the triangle indices are
        // in range when set.
        mesh.vertices = vertexList.ToArray();
        mesh.uv = uvList.ToArray();
        mesh.triangles = indexList.ToArray();
        meshRender = physicDisplayObj.GetComponent<MeshRenderer>();
        physicDisplayObj.GetComponent<MeshFilter>().mesh = mesh;
        MeshCollider mc = physicDisplayObj.GetComponent<MeshCollider>();
        mc.sharedMesh = mesh;
        mesh.RecalculateBounds();

    }
}
