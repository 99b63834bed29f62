/*
 * Draws a tile-based world map as reusable mesh chunks: each grid coordinate owns one chunk per
 * layer, kept in gridDic, and chunks of cells that leave the view are moved to cells that enter
 * it. Initialize loads the JSON map, appends the optional fake-fog, belong-bottom and dense-fog
 * layers, unpacks every layer's tile ids into shared 32-bit words holding four layers each, and
 * builds per-layer UV tables and layer roots. EnterWorldMap then places the camera and builds the
 * first view, and afterwards Update redraws only while SetMapDirty has raised mapIsDirty. The same
 * component also tweens the camera, highlights tapped tiles and feeds union sight ranges to the
 * effect system.
 */
using DG.Tweening;
using Framework;
using LitJson;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Scene component whose Awake stores it in the static instance that Instance, the nested classes
/// and Grid.SetColor read, so the last one to wake is the one all of them use.
/// </summary>
public class ATiledMap : MonoBehaviour
{
    /// <summary>
    /// Margin passed as both extensions to MapTool.GetMainCameraCorners in UpdateVisibleGrid,
    /// widening the camera area so cells just off screen also get chunks.
    /// </summary>
    public const float MapGridBuffExtend = 0.1f;
    public const float MapObjectBuffExtend = 0.3f;
    public const string tiledShaderKey = "TiledShader";
    /// <summary>
    /// Image and tileset names given to the added fog layers and the belong-bottom layer;
    /// ParseMapData pairs layers with tilesets by matching these names.
    /// </summary>
    public const string denseFogImageName = "fogtiled";
    public const string belongBottomImageName = "belongBottom";

    /// <summary>
    /// Extra tiles of margin CheckOutBounds keeps between the look-at tile and the lower x and y
    /// map edges only.
    /// </summary>
    public static int bufferDistance = 0;
    protected static Shader defaultShader;
    protected static ATiledMap instance;
    /// <summary>
    /// Marker coordinate passed to ExchangeOrCreateEachLayerGrid when no out-of-view cell is left
    /// whose chunks could be recycled.
    /// </summary>
    private Vector2 VALUE_NONE = new Vector2(-1, -1);
    /// <summary>
    /// World-space corners of the widened viewport, refilled by ReCalculateCorners; IsInViewport
    /// treats index 0 as the minimum and index 3 as the maximum.
    /// </summary>
    public static Vector3[] cCorners = new Vector3[] { new Vector3(), new Vector3(), new Vector3(), new Vector3() };

    private Shader vertexColorPlus50;
    /// <summary>
    /// Layer indices of the added layers; the Add...Layer methods overwrite them with the real
    /// index when the matching effect is enabled, and ParseMapData and the draw code compare layer
    /// numbers against them.
    /// </summary>
    private int BelongBottomLayerIndex = 3;
    private int FakeFogLayerIndex = 4;
    private int DenseFogLayerIndex = 5;
    public bool debugPhysic = false;
    /// <summary>
    /// Gates Update, UpdatePhysicDebugDraw and UpdateEffectDraw; SetMapDirty raises it and Update
    /// clears it after one full redraw.
    /// </summary>
    bool mapIsDirty = false;

    /// <summary>
    /// Camera position and travel accumulated since SetGridClean, read by IsUpdateGrid.
    /// </summary>
    private Vector3 lastCameraPos;
    private float cameraMovedDistance;

    private List<Grid> cacheMeshList = new List<Grid>();
    /// <summary>
    /// Queue of packed grid-key-and-layer values from MapTool.MakeDirtyGirdValue whose UVs must be
    /// rebuilt; UpdateEffectDraw drains and clears it while the map is dirty.
    /// </summary>
    private List<long> dirtyGridList = new List<long>();

    /// <summary>
    /// Maps each layer index to the index of the first tileset whose name equals that layer's
    /// imageName; filled in ParseMapData and emptied by Clear.
    /// </summary>
    protected Dictionary<int, int> layerIndex2ImageIndex = new Dictionary<int, int>();
    /// <summary>
    /// One parent object per layer, indexed like worldMap.layers and built by SetWorldMapScene;
    /// CreateGrid parents chunks under them.
    /// </summary>
    protected List<GameObject> layerRoots = new List<GameObject>();
    protected ATiledMap() { }

    public WorldMap worldMap;
    protected Boundary boundary;
    protected BlackLand blackLand;

    [HideInInspector]
    public GameObject tileMapRoot;
    [HideInInspector]
    public GameObject mapLayerRoot;
    [HideInInspector]
    public GameObject resourceFieldRoot;
    [HideInInspector]
    public GameObject buildingRoot;
    public GameObject[] SelectedTile;
    public GameObject selectedArrow;
    protected Vector3[] corners = new Vector3[4];


    /// <summary>
    /// preVisibleGridKeys holds the keys of the last pass plus older keys whose chunks were not yet
    /// recycled; visibleGridKeys is the current view; toBeAddedKeys are visible keys missing from
    /// preVisibleGridKeys.
    /// </summary>
    protected List<long> preVisibleGridKeys = new List<long>();
    protected List<long> visibleGridKeys = new List<long>();
    protected List<long> toBeAddedKeys = new List<long>();
    /// <summary>
    /// Grid key to the chunks of that cell, one per layer in reverse layer order: entry 0 is the
    /// last layer and entry Count - 1 - layerIndex is layer layerIndex, because layers are created
    /// from the highest index down.
    /// </summary>
    protected Dictionary<long, List<Grid>> gridDic = new Dictionary<long, List<Grid>>();

    public static ATiledMap Instance
    {
        get { return instance; }
    }

    private Transform _worldCameraxFrom;
    /// <summary>
    /// Caches the main world camera transform on first read; Unity's null test on a destroyed
    /// object makes it fetch the transform again.
    /// </summary>
    public Transform WorldCameraxFrom
    {
        get
        {
            if (_worldCameraxFrom == null)
            {
                _worldCameraxFrom = ASceneManager.Instance.MainWorldCamera.transform;
            }
            return _worldCameraxFrom;
        }
    }

    private static GameObject _chuansong1;
    /// <summary>
    /// Instantiates the effect prefab on first read and caches it in a static field shared by every
    /// instance; it is created again if the cached object has been destroyed.
    /// </summary>
    public static GameObject Chuansong1
    {
        get
        {
            if (_chuansong1 == null)
            {
                _chuansong1 = Tools.InActiveInstantiate(AResource.Load<GameObject>("default/Game/Effects/TX_chuansong1"));
            }
            return _chuansong1;
        }
    }

    private static GameObject _chuansong2;
    /// <summary>
    /// Same lazy, shared creation as Chuansong1 for the second effect prefab.
    /// </summary>
    public static GameObject Chuansong2
    {
        get
        {
            if (_chuansong2 == null)
            {
                _chuansong2 = Tools.InActiveInstantiate(AResource.Load<GameObject>("default/Game/Effects/TX_chuansong2"));
            }
            return _chuansong2;
        }
    }

    public void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Subscribes to union updates and forwards enable to every pooled chunk so their recorded
    /// textures are loaded again; OnDisable undoes both, so one subscription exists per enable.
    /// </summary>
    public void OnEnable()
    {
        UnionInfo.OnUserUnionInfoDataUpdate += OnUnionInfoUpdate;
        var tor = gridDic.GetEnumerator();
        while (tor.MoveNext())
        {
            tor.Current.Value.ForEach((grid) =>
            {
                grid.OnEnable();
            });
        }
    }

    public void OnDisable()
    {
        UnionInfo.OnUserUnionInfoDataUpdate -= OnUnionInfoUpdate;
        var tor = gridDic.GetEnumerator();
        while (tor.MoveNext())
        {
            tor.Current.Value.ForEach((grid) =>
            {
                grid.OnDisable();
            });
        }
    }

    /// <summary>
    /// Redraws the union sight ranges whenever union data changes.
    /// </summary>
    private void OnUnionInfoUpdate()
    {
        UpdateUnionRange();
    }


    /// <summary>
    /// Replaces worldMap with an empty instance and drops the layer-to-tileset map; pooled chunks,
    /// layer roots and key lists are left as they are.
    /// </summary>
    public void Clear()
    {
        worldMap = new WorldMap();
        layerIndex2ImageIndex.Clear();
    }

    /// <summary>
    /// Order matters: the extra layers are appended before ParseMapData so they get packed slots, a
    /// tileset mapping and UV tables; MapTool is configured only after ParseMapData has parsed
    /// gridRow and gridCol and divided the tile size by factor; SetWorldMapScene reads
    /// layerIndex2ImageIndex for texture names.
    /// </summary>
    public void Initialize()
    {
        AMapResource.Instance.InitMapResourceData();
        LoadMapData();
        // Appending order fixes the indices: fake fog, then belong-bottom, then dense fog, each
        // taking the layer count at the moment it is added.
        AddFakeFogLayer();
        AddBelongBottomLayer();
        AddFogLayer();
        ParseMapData();


        InitializeMathTool(worldMap);

        SetWorldMapScene();
        // Called with the default sizes of zero, so no chunks are made here and UpdateVisibleGrid
        // creates them on demand.
        InitializeGridCache();
        InitializeArrow();
    }

    /// <summary>
    /// Creates the coordinate marker once under the world UI root, first among its siblings, and
    /// leaves it hidden until SwitchOnArrow.
    /// </summary>
    public void InitializeArrow()
    {
        if (selectedArrow == null)
        {
            selectedArrow = Tools.InActiveInstantiate(AResource.Load<GameObject>("default/Game/Prefabs/UIView/coordinateTag"));
            selectedArrow.layer = ALayerMask.UI;
            selectedArrow.transform.SetParent(AWorldMapLogic.instance.worldUIRoot);
            selectedArrow.transform.SetAsFirstSibling();
        }

        selectedArrow.SetActive(false);
    }

    /// <summary>
    /// Pre-builds a cacheSizeX by cacheSizeY block of chunks from grid (0,0) for every layer, going
    /// from the last layer down so each list keeps gridDic's reverse order; dense-fog chunks get
    /// the vertex-color shader.
    /// </summary>
    private void InitializeGridCache(int cacheSizeX = 0, int cacheSizeY = 0)
    {
        for (int layerIndex = worldMap.layers.Count - 1; layerIndex >= 0; layerIndex--)
        {
            for (int gridX = 0; gridX < cacheSizeX; gridX++)
            {
                for (int y = 0; y < cacheSizeY; y++)
                {
                    if (DenseFogLayerIndex == layerIndex)
                    {
                        CreateGrid(layerIndex, new Vector2(gridX, y), vertexColorPlus50);
                    }
                    else
                    {
                        CreateGrid(layerIndex, new Vector2(gridX, y));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Instantiates one Submesh chunk under the layer's root, textures it, positions it from its
    /// grid coordinate, fills UVs from the packed tile ids, appends it to that cell's list and
    /// hides it until SetGirdsVisible. Because chunks are appended, layers must be added from the
    /// highest index down for UpdateGirdUV's index arithmetic to hold.
    /// </summary>
    protected virtual void CreateGrid(int layerIndex, Vector2 gridCoord, Shader newShader = null)
    {
        if (newShader == null)
        {
            newShader = defaultShader;
        }

        WorldMapLayer layer = worldMap.layers[layerIndex];

        GameObject go = GameObject.Instantiate<GameObject>(AResource.Load<GameObject>("default/Game/Prefabs/WorldMap/Submesh"));
        go.transform.SetParent(layerRoots[layerIndex].transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        Grid grid = new Grid(gridCoord, go.transform);


        grid.SetMaterial(layer, newShader);
        grid.SetWorldPosition();
        grid.UpdateUV(layerIndex, worldMap);

        long key = MapTool.MakeKey(gridCoord.x, gridCoord.y);
        if (gridDic.ContainsKey(key))
        {
            gridDic[key].Add(grid);
        }
        else
        {
            var list = new List<Grid>();
            list.Add(grid);
            gridDic.Add(key, list);
        }

        grid.SetVisible(false);
    }

    /// <summary>
    /// Builds a standalone chunk for Boundary that is not stored in gridDic; it uses layer 0's
    /// textures and Grid.SetUV's repeating 3x3 tile pattern instead of map data.
    /// </summary>
    private Grid CreateSingleGrid(Transform parent, Vector2 gridCoord, Shader newShader = null)
    {
        GameObject go = GameObject.Instantiate<GameObject>(AResource.Load<GameObject>("default/Game/Prefabs/WorldMap/Submesh"));
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        Grid grid = new Grid(gridCoord, go.transform);

        // A null shader falls back to defaultShader, which is what boundary chunks get while
        // Boundary.boundaryShader has not been loaded.
        if (newShader != null)
        {
            grid.meshRender.material.shader = newShader;
        }
        else
        {
            grid.meshRender.material.shader = defaultShader;
        }
        grid.SetMaterialTexture("_MainTex", this.worldMap.layers[0].layerTextureName);
        grid.SetMaterialTexture("_AlphaTex", this.worldMap.layers[0].layerAlphaTextureName);
        grid.SetWorldPosition();
        Vector2[] uv = new Vector2[4] { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
        uv[0] = worldMap.layers[0].tileID2UV[4];
        uv[1] = worldMap.layers[0].tileID2UV[5];
        uv[2] = worldMap.layers[0].tileID2UV[6];
        uv[3] = worldMap.layers[0].tileID2UV[7];
        grid.SetUV(worldMap);

        return grid;
    }

    public void AddNewLayer(int layerIndex)
    {

    }

    /// <summary>
    /// Marks the map dirty first because UpdatePhysicDebugDraw does nothing otherwise; Update then
    /// redraws everything on the next frame. Turning debug off repaints the visible chunks white.
    /// </summary>
    public void SetPhysicDraw(bool debug)
    {
        debugPhysic = debug;
        mapIsDirty = true;
        UpdatePhysicDebugDraw();
    }

    /// <summary>
    /// Only changes the packed tile id; the chunk keeps its old UVs until its key and layer are
    /// queued with AddDirtyGrid and a dirty redraw reaches UpdateEffectDraw.
    /// </summary>
    public void SetUV(int layerIndex, int tPosX, int tPosY, uint tileId)
    {
        worldMap.SetUV(layerIndex, tPosX, tPosY, tileId);
    }
    /// <summary>
    /// Rebuilds one layer's chunk at a grid key, picking entry Count - layerIndex - 1 because
    /// gridDic lists are in reverse layer order; with 6 layers, layer 5 is entry 0. A key without
    /// chunks is ignored.
    /// </summary>
    public virtual void UpdateGirdUV(long girdKey, int layerIndex)
    {
        if (gridDic.ContainsKey(girdKey))
        {
            var arr = gridDic[girdKey];
            Grid grid = arr[arr.Count - layerIndex - 1];
            grid.UpdateUV(layerIndex, worldMap);
        }
    }


    /// <summary>
    /// 检测缩小建筑范围,建筑靠近边界的时候
    /// 包括外边框
    /// sizeX 建筑宽度,自增
    /// sizeY 建筑高度,自增
    /// </summary>
    /// <returns></returns>
    public bool CheckOutBounds(int sizeX = 1, int sizeY = 1)
    {
        Vector3 cameraCenter = AWorldMapLogic.instance.GetCameraCenterPos();
        // The camera's displacement from the point it looks at, kept so that after clamping the
        // look-at tile the camera is moved by the same amount and its tilt is preserved.
        Vector3 offset = WorldCameraxFrom.position - cameraCenter;
        Vector2 tile = MapTool.World2Tilef(cameraCenter);
        bool fixPos = false;

        int tileW = Instance.worldMap.calcWidth;
        int tileH = Instance.worldMap.calcHeight;

        // Integer division happens before the float conversion: size 3 gives 1 and size 2 gives 0,
        // so even sizes add no margin.
        float fx = (sizeX - 1) / 2;
        float fy = (sizeY - 1) / 2;
        // Lower edges clamp to half the size plus bufferDistance; upper edges clamp to the calc
        // size plus 2 minus half the size. With calcWidth 801, size 1 and bufferDistance 0, tile.x
        // stays within 0 to 803.
        if (tile.x < fx + bufferDistance)
        {
            fixPos = true;
            tile.x = fx + bufferDistance;
        }
        if (tile.y < fy + bufferDistance)
        {
            fixPos = true;
            tile.y = fy + bufferDistance;
        }
        if (tile.x > tileW + 2 - fx - 0)
        {
            fixPos = true;
            tile.x = tileW + 2 - fx - 0;
        }
        if (tile.y > tileH + 2 - fy - 0)
        {
            fixPos = true;
            tile.y = tileH + 2 - fy - 0;
        }

        // The camera moves only when a clamp happened, with its z left unchanged; the return value
        // tells the caller whether it moved.
        if (fixPos)
        {
            Vector3 pos = MapTool.Tile2World(tile);
            pos += offset;
            pos.z = WorldCameraxFrom.position.z;
            WorldCameraxFrom.position = pos;
        }
        return fixPos;
    }

    /// <summary>
    /// Tests x and y only, against the box between cCorners[0] and cCorners[3], so the result is as
    /// current as the last ReCalculateCorners call.
    /// </summary>
    public static bool IsInViewport(Vector3 point)
    {
        if (point.x >= ATiledMap.cCorners[0].x
            && point.x <= ATiledMap.cCorners[3].x
              && point.y >= ATiledMap.cCorners[0].y
                  && point.y <= ATiledMap.cCorners[3].y)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the SelectedTile entry matching the occupant's footprint and owner at the tile's world
    /// position, slightly forward at z -0.011. Earlier highlights are not hidden here, unlike the
    /// Vector3 overload. An empty tile uses entry 4.
    /// </summary>
    public void HighlightSelectedTile(Vector2 coordinate)
    {
        int index = 0;
        GameObject go = null;
        Vector2 offset = Vector2.zero;
        long key = MapTool.MakeKey(coordinate);
        Vector2 pos = MapTool.Tile2World(coordinate);
        if (AWorldMapLogic.instance.tileInfoDic.ContainsKey(key))
        {
            TileInfo tile = AWorldMapLogic.instance.tileInfoDic[key];
            WorldBaseObject.WorldObjectBelong belong = tile.worldObject.GetBelong();
            Vector2 area = tile.worldObject.GetArea();
            // Footprint and owner choose the index: 1x1 enemy 0, ally 8, otherwise 4; 2x2 enemy 1,
            // ally 9, mine 5, otherwise 4; 3x3 enemy 2, ally 8, natural 11, otherwise 6; 5x5 enemy
            // 3, ally 11, natural 15, otherwise 7. Other footprints keep index 0 and no offset.
            // Index 15 means SelectedTile needs at least 16 entries.
            if (area == Vector2.one)
            {
                if (belong == WorldBaseObject.WorldObjectBelong.emeny)
                {
                    index = 0;
                }
                else if (belong == WorldBaseObject.WorldObjectBelong.allys)
                {
                    index = 8;
                }
                else if (belong == WorldBaseObject.WorldObjectBelong.natural)
                {
                    index = 4;
                }
                else
                {
                    index = 4;
                }
            }
            else if (area == Vector2.one * 2)
            {
                if (belong == WorldBaseObject.WorldObjectBelong.emeny)
                {
                    index = 1;
                }
                else if (belong == WorldBaseObject.WorldObjectBelong.allys)
                {
                    index = 9;
                }
                else if (belong == WorldBaseObject.WorldObjectBelong.mine)
                {
                    index = 5;
                }
                else
                {
                    index = 4;
                }
                // Multi-tile markers are shifted down, by a full tile height for 2x2 and by half a
                // tile height for 3x3 and 5x5.
                offset.y = -(float)worldMap.tileheight;
            }
            else if (area == Vector2.one * 3)
            {
                if (belong == WorldBaseObject.WorldObjectBelong.emeny)
                {
                    index = 2;
                }
                else if (belong == WorldBaseObject.WorldObjectBelong.allys)
                {
                    index = 8;
                }
                else if (belong == WorldBaseObject.WorldObjectBelong.natural)
                {
                    index = 11;
                }
                else
                {
                    index = 6;
                }
                offset.y = -(float)worldMap.tileheight / 2;
            }
            else if (area == Vector2.one * 5)
            {
                if (belong == WorldBaseObject.WorldObjectBelong.emeny)
                {
                    index = 3;
                }
                else if (belong == WorldBaseObject.WorldObjectBelong.allys)
                {
                    index = 11;
                }
                else if (belong == WorldBaseObject.WorldObjectBelong.natural)
                {
                    index = 15;
                }
                else
                {
                    index = 7;
                }
                offset.y = -(float)worldMap.tileheight / 2;
            }
        }
        else
        {
            index = 4;
        }

        go = SelectedTile[index];
        // A null slot in SelectedTile is skipped without showing anything.
        if (go != null)
        {
            go.SetActive(true);
            go.transform.position = new Vector3(pos.x + offset.x, pos.y + offset.y, -0.011f);
        }
    }

    /// <summary>
    /// Clears every highlight first, then converts the tap point to a tile coordinate for the
    /// Vector2 overload.
    /// </summary>
    public void HighlightSelectedTile(Vector3 tapPoint)
    {
        CancelHighlight();

        Vector2 coordinate = MapTool.World2Tile(new Vector2(tapPoint.x, tapPoint.y));
        HighlightSelectedTile(coordinate);
    }

    public void CancelHighlight()
    {
        for (int i = 0; i < SelectedTile.Length; i++)
        {
            if (SelectedTile[i] != null)
            {
                SelectedTile[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Places the UI marker at the UI position of the tile's world point; does nothing before
    /// InitializeArrow has created the marker.
    /// </summary>
    public void SwitchOnArrow(Vector2 tile)
    {
        if (selectedArrow != null)
        {
            Vector2 pos = MapTool.Tile2World(tile);
            Vector3 posv3 = new Vector3(pos.x, pos.y, 0);
            selectedArrow.transform.position = ZaldeVexTools.WorldToUI(posv3, 0f);
            selectedArrow.SetActive(true);
        }
    }

    public void CancelArrow()
    {
        selectedArrow.SetActive(false);
    }

    /// <summary>
    /// Tweens the camera transform toward dest with an InOutSine ease. UI-layer targets are
    /// converted to world space and used as they are; world targets are shifted 8 units in x when
    /// offset is set, and their y is always reduced by camera distance times the tangent of the
    /// camera's x rotation.
    /// </summary>
    public void FocusOn(Transform dest, float duration, bool offset = true, TweenCallback callback = null)
    {
        Vector3 pos;
        if (dest.gameObject.layer == ALayerMask.UI)
        {
            pos = ZaldeVexTools.UIToWorld(dest.position);
            pos.z = WorldCameraxFrom.position.z;
        }
        else
        {
            pos = dest.position;
            pos.z = WorldCameraxFrom.position.z;
            float height = AWorldMapLogic.instance.GetCameraDistance();
            if (offset)
            {
                pos.x = pos.x + 8;
            }
            else
            {

            }
            pos.y = pos.y - height * Mathf.Tan(ZaldeVexTools.GetRotationX());
        }
        WorldCameraxFrom.DOMove(pos, duration).SetEase(Ease.InOutSine).OnComplete(callback);
    }
    /// <summary>
    /// Unlike the Transform overload, the y tilt correction is applied only together with the
    /// 8-unit x shift when offset is true. AWorldMapLogic.cameraIsMoving stays true from the start
    /// of the tween until its completion, where it is cleared before the optional callback runs.
    /// </summary>
    public void FocusOn(Vector3 pos, float duration, Ease transition, bool offset = true, bool inUI = false, TweenCallback callback = null)
    {
        if (inUI)
        {
            pos = ZaldeVexTools.UIToWorld(pos);
            pos.z = WorldCameraxFrom.position.z;
        }
        else
        {
            pos.z = WorldCameraxFrom.position.z;
            float height = AWorldMapLogic.instance.GetCameraDistance();
            if (offset)
            {
                pos.y = pos.y - height * Mathf.Tan(ZaldeVexTools.GetRotationX());
                pos.x = pos.x + 8;
            }
            else
            {

            }
        }
        AWorldMapLogic.cameraIsMoving = true;
        WorldCameraxFrom.DOMove(pos, duration).SetEase(transition).OnComplete(() =>
        {
            AWorldMapLogic.cameraIsMoving = false;
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Finds the grid cells inside the widened camera area and gives each of them chunks, recycling
    /// the chunks of cells that left the view before creating new ones, then shows them and runs
    /// the physics and effect passes, which act only while the map is dirty.
    /// </summary>
    private void UpdateVisibleGrid()
    {
        SetGridClean();

        // Corners are widened by MapGridBuffExtend and then turned into grid coordinates; their
        // axis-aligned box bounds the visible cells.
        MapTool.GetMainCameraCorners(ref corners, MapGridBuffExtend, MapGridBuffExtend, 0f);
        for (int i = 0; i < corners.Length; i++)
        {
            corners[i] = MapTool.World2Grid(corners[i]);
        }

        float minX = float.MaxValue;
        float maxX = float.MinValue;
        float minY = float.MaxValue;
        float maxY = float.MinValue;
        for (int i = 0; i < 4; i++)
        {
            if (minX > corners[i].x)
            {
                minX = corners[i].x;
            }
            if (maxX < corners[i].x)
            {
                maxX = corners[i].x;
            }
            if (minY > corners[i].y)
            {
                minY = corners[i].y;
            }
            if (maxY < corners[i].y)
            {
                maxY = corners[i].y;
            }
        }
        // Rounding the minimum up and the maximum down keeps only cells whose integer coordinate
        // lies inside the box: x from 2.3 to 5.8 gives cells 3, 4 and 5.
        int iMinX = (int)Math.Ceiling(minX);
        int iMaxX = (int)Math.Floor(maxX);
        int iMinY = (int)Math.Ceiling(minY);
        int iMaxY = (int)Math.Floor(maxY);

        toBeAddedKeys.Clear();
        visibleGridKeys.Clear();
        for (int x = iMinX; x <= iMaxX; x++)
        {
            for (int y = iMinY; y <= iMaxY; y++)
            {
                long key = MapTool.MakeKey(x, y);
                visibleGridKeys.Add(key);
                // Remove returns true for a key already visible in the last pass, which keeps its
                // chunks; after this loop preVisibleGridKeys holds only keys no longer in view.
                if (!preVisibleGridKeys.Remove(key))
                {
                    toBeAddedKeys.Add(key);
                }
            }
        }
        // Each new key takes the chunks of one stale key, oldest first; once stale keys run out,
        // VALUE_NONE is passed and fresh chunks are created. Moving one column with 5 rows visible
        // yields 5 new and 5 stale keys, so all 5 are recycled and nothing is instantiated.
        for (int i = 0; i < toBeAddedKeys.Count; i++)
        {
            Vector2 newGrid = MapTool.GetKey(toBeAddedKeys[i]);
            Vector2 originalGrid = VALUE_NONE;
            if (preVisibleGridKeys.Count > 0)
            {
                originalGrid = MapTool.GetKey(preVisibleGridKeys[0]);
                preVisibleGridKeys.Remove(preVisibleGridKeys[0]);
            }

            ExchangeOrCreateEachLayerGrid(originalGrid, newGrid);
        }
        // Stale keys that were not recycled stay in the list ahead of the visible ones and are
        // offered first in the next pass.
        preVisibleGridKeys.AddRange(visibleGridKeys);
        // Every visible key has a gridDic entry by now, since each case of
        // ExchangeOrCreateEachLayerGrid either moves, creates or finds chunks for the new key.
        SetGirdsVisible(true);
        if (debugPhysic)
        {
            UpdatePhysicDebugDraw();
        }

        UpdateEffectDraw();
    }

    /// <summary>
    /// While dirty, paints every visible chunk's vertex colors from physics data: type 0 white, 1
    /// red, 2 cyan, 3 yellow, other types and missing data white; with debugPhysic off all tiles
    /// become white. Each tile gets four equal colors, one per quad corner.
    /// </summary>
    private void UpdatePhysicDebugDraw()
    {
        if (mapIsDirty)
        {
            for (int i = 0; i < visibleGridKeys.Count; i++)
            {
                long key = visibleGridKeys[i];
                Vector2 gridCoord = MapTool.GetKey(visibleGridKeys[i]);
                Vector2 tileXY = MapTool.Grid2Tile(gridCoord);

                if (gridDic.ContainsKey(key))
                {
                    List<Grid> gridArr = gridDic[key];
                    for (int idx = 0; idx < gridArr.Count; idx++)
                    {
                        Grid g = gridArr[idx];
                        // One color per vertex: gridCol times gridRow tiles with four vertices
                        // each, so an 8 by 8 chunk needs 256 entries.
                        Color32[] colors = new Color32[worldMap.gridCol * worldMap.gridRow * 4];

                        int tilePosX = (int)tileXY.x;
                        int tilePosY = (int)tileXY.y;
                        int darta = 0;

                        // Rows run over gridCol from the tile y and columns over gridRow from the
                        // tile x, the same tile order Grid.UpdateUV writes, so color entry 4k
                        // belongs to the same quad as UV entry 4k.
                        for (int y = tilePosY, j = tilePosY; y < tilePosY + worldMap.gridCol; y++, j++)
                        {
                            for (int x = tilePosX; x < tilePosX + worldMap.gridRow; x++)
                            {
                                int tiledIndex = MapTool.Coordinate2Position(x, y);
                                Color32 c = Color.white;

                                if (debugPhysic)
                                {
                                    AMapPhysic.PhysicData data = AMapPhysic.Instance.GetDecompressData(tiledIndex);
                                    if (data != null)
                                    {
                                        int pType = data.pData;
                                        if (pType == 0)
                                        {
                                            c = Color.white;
                                        }
                                        else if (pType == 1)
                                        {
                                            c = Color.red;
                                        }
                                        else if (pType == 2)
                                        {
                                            c = Color.cyan;
                                        }
                                        else if (pType == 3)
                                        {
                                            c = Color.yellow;
                                        }
                                    }
                                }
                                c.a = 255;
                                colors[darta] = c;
                                colors[darta + 1] = c;
                                colors[darta + 2] = c;
                                colors[darta + 3] = c;

                                darta = darta + 4;
                            }
                            j++;
                        }
                        g.SetColor(colors);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Queues a packed grid-and-layer value for the next dirty redraw; unlike SetBelongToBottom it
    /// does not skip duplicates.
    /// </summary>
    public void AddDirtyGrid(long dirtyGridValue)
    {
        dirtyGridList.Add(dirtyGridValue);
    }

    /// <summary>
    /// For each resource or covered-tile object, writes an owner frame of belong + 1, at least 1,
    /// into the belong-bottom layer at its tile and queues that chunk once; a belong value of 2
    /// writes tile id 3. Nothing reaches the meshes until the map is marked dirty.
    /// </summary>
    public void SetBelongToBottom()
    {
        if (AMapEffect.Instance.openBelongBottom)
        {
            foreach (var item in AWorldMapLogic.instance.worldObejctDic)
            {
                WorldBaseObject wbo = item.Value;
                if (wbo.objectType == WorldObjectType.MAP_CELL_TYPE_RESOURCE || wbo.objectType == WorldObjectType.MAP_CELL_TYPE_COVERED_TILE)
                {
                    int tilePosX = (int)wbo.linkedTile.tilePos.x;
                    int tilePosY = (int)wbo.linkedTile.tilePos.y;
                    WorldBaseObject.WorldObjectBelong belong = wbo.GetBelong();
                    int belongFrame = (int)belong + 1;
                    belongFrame = Math.Max(belongFrame, 1);
                    SetUV(BelongBottomLayerIndex, tilePosX, tilePosY, (uint)belongFrame);
                    long key = MapTool.MakeKey(MapTool.Tile2Grid(wbo.linkedTile.tilePos));
                    long value = MapTool.MakeDirtyGirdValue(key, BelongBottomLayerIndex);
                    if (!dirtyGridList.Contains(value))
                    {
                        dirtyGridList.Add(value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs only while dirty, in three steps: refresh dense-fog tile ids for visible cells, rebuild
    /// the UVs of every queued chunk and empty the queue, then, if any effect is active, tint the
    /// chunks by their effect cells.
    /// </summary>
    private void UpdateEffectDraw()
    {
        if (mapIsDirty)
        {
            if (AMapEffect.Instance.openFog)
            {
                for (int i = 0; i < visibleGridKeys.Count; i++)
                {
                    long key = visibleGridKeys[i];
                    Vector2 gridCoord = MapTool.GetKey(visibleGridKeys[i]);
                    Vector2 tileXY = MapTool.Grid2Tile(gridCoord);

                    if (gridDic.ContainsKey(key))
                    {
                        // Queues this cell's dense-fog chunk so the tile ids written below reach
                        // its mesh in the next step.
                        dirtyGridList.Add(MapTool.MakeDirtyGirdValue(key, DenseFogLayerIndex));
                        int tilePosX = (int)tileXY.x;
                        int tilePosY = (int)tileXY.y;

                        for (int y = tilePosY, j = tilePosY; y < tilePosY + worldMap.gridCol; y++, j++)
                        {
                            for (int x = tilePosX; x < tilePosX + worldMap.gridRow; x++)
                            {
                                long tiledIndex = MapTool.MakeKey(x, y);
                                var effectCells = AMapEffect.Instance.sightsCellDic;
                                // Cells in sight take the cell's changeTiledId, with -1 keeping
                                // the current id; cells out of sight return to tile 13, the id
                                // ParseMapData seeds the fog layer with.
                                if (effectCells.ContainsKey(tiledIndex))
                                {
                                    EffectCell cell = effectCells[tiledIndex];
                                    int cId = cell.changeTiledId;
                                    if (cId != -1)
                                    {
                                        SetUV(DenseFogLayerIndex, x, y, (uint)cId);
                                    }
                                }
                                else
                                {
                                    SetUV(DenseFogLayerIndex, x, y, 13);
                                }
                            }
                        }
                    }
                }
            }
            // Each entry unpacks into a grid key and a layer; keys without chunks are ignored by
            // UpdateGirdUV and still dropped by the Clear below.
            for (int i = 0; i < dirtyGridList.Count; i++)
            {
                long dirtyGridKey = dirtyGridList[i];
                int key = MapTool.GetDirtyGirdKey(dirtyGridKey);
                int layer = MapTool.GetDirtyGirdLayerID(dirtyGridKey);
                UpdateGirdUV(key, layer);
            }
            dirtyGridList.Clear();

            // With no active effect the tint pass is skipped and chunk colors are left as they
            // were.
            if (!AMapEffect.Instance.IsHaveEffect())
            {
                return;
            }

            for (int i = 0; i < visibleGridKeys.Count; i++)
            {
                long key = visibleGridKeys[i];
                Vector2 gridCoord = MapTool.GetKey(visibleGridKeys[i]);
                Vector2 tileXY = MapTool.Grid2Tile(gridCoord);

                if (gridDic.ContainsKey(key))
                {
                    var gridArr = gridDic[key];
                    for (int idx = 0; idx < gridArr.Count; idx++)
                    {
                        if (gridArr.Count - DenseFogLayerIndex - 1 == DenseFogLayerIndex)
                        {
                            continue;
                        }
                        Grid g = gridArr[idx];
                        Color32[] colors = new Color32[worldMap.gridCol * worldMap.gridRow * 4];

                        int tilePosX = (int)tileXY.x;
                        int tilePosY = (int)tileXY.y;
                        int darta = 0;

                        for (int y = tilePosY, j = tilePosY; y < tilePosY + worldMap.gridCol; y++, j++)
                        {
                            for (int x = tilePosX; x < tilePosX + worldMap.gridRow; x++)
                            {
                                long tiledIndex = MapTool.MakeKey(x, y);
                                Color32 c = Color.white;
                                var effectCells = AMapEffect.Instance.effectCellDic;
                                if (effectCells.ContainsKey(tiledIndex))
                                {
                                    EffectCell cell = effectCells[tiledIndex];
                                    if (cell.type == AMapEffect.EffectType.Nuclear)
                                    {
                                        // Nuclear cells fade from white toward green as param
                                        // grows: d = 1 - param sets red and blue while green stays
                                        // 255. Param 0.25 gives d 0.75 and red and blue 191; param
                                        // 1 gives pure green. Other cells stay white.
                                        float d = (1 - (float)cell.param);
                                        c = Color.green;
                                        c.r = (byte)(byte.MaxValue * d);
                                        c.b = (byte)(byte.MaxValue * d);

                                        c.a = 255;
                                    }
                                }
                                colors[darta] = c;
                                colors[darta + 1] = c;
                                colors[darta + 2] = c;
                                colors[darta + 3] = c;
                                darta = darta + 4;
                            }
                            j++;
                        }
                        g.SetColor(colors);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Projects the viewport widened by 0.3 on every side, from -0.3 to 1.3, at the distance
    /// between the camera's z and the world map root's z, storing the bottom-left, bottom-right,
    /// top-left and top-right viewport corners in cCorners. Reads Camera.main, so a main camera
    /// must exist.
    /// </summary>
    public static void ReCalculateCorners()
    {
        Camera camera = Camera.main;
        float width = Mathf.Abs(camera.transform.position.z - ASceneManager.Instance.WorldMapRoot.transform.position.z);
        ATiledMap.cCorners[0].Set(-0.3f, -0.3f, width);
        ATiledMap.cCorners[1].Set(1.3f, -0.3f, width);
        ATiledMap.cCorners[2].Set(-0.3f, 1.3f, width);
        ATiledMap.cCorners[3].Set(1.3f, 1.3f, width);
        for (int i = 0; i < ATiledMap.cCorners.Length; i++)
        {
            ATiledMap.cCorners[i] = camera.ViewportToWorldPoint(ATiledMap.cCorners[i]);
        }
    }

    /// <summary>
    /// Virtual so a subclass can load the map differently; LitJson fills WorldMap's public fields
    /// from JSON keys with matching names. defaultShader is set here and used wherever no shader is
    /// passed.
    /// </summary>
    protected virtual void LoadMapData()
    {
        defaultShader = Shader.Find("Unlit/ETC/TransparentBuilding");

        string jsonString = TextReadUtils.LoadText("default/Game/Data/WorldMap", ".json");
        this.worldMap = JsonMapper.ToObject<WorldMap>(jsonString);
    }

    /// <summary>
    /// When fog is on, appends a dense-fog layer copied from the current last layer plus a matching
    /// tileset with a 1024x512 image, 16 tiles and firstgid 0, records its index in
    /// DenseFogLayerIndex and loads the vertex-color shader its chunks use.
    /// </summary>
    protected void AddFogLayer()
    {
        string realName = "UnlitETCTransparentFogVertexColored(Plus50)";
        if (AMapEffect.Instance.openFog)
        {
            DenseFogLayerIndex = worldMap.layers.Count;
            WorldMapLayer layer = worldMap.layers[worldMap.layers.Count - 1].CopyConfig();
            layer.properties.imageName = denseFogImageName;
            layer.name = "fogLayer";
            worldMap.layers.Add(layer);


            // The copied tileset keeps the source's tile size, margin and spacing, so
            // GenerateLayerUV derives the fog tile layout from those together with the new image
            // size.
            WorldMapTileSet ts = worldMap.tilesets[worldMap.tilesets.Count - 1].Copy();
            ts.image = denseFogImageName;
            ts.name = denseFogImageName;
            ts.imageheight = 512;
            ts.imagewidth = 1024;
            ts.tilecount = 16;
            ts.firstgid = 0;
            worldMap.tilesets.Add(ts);

            vertexColorPlus50 = AResource.Load<Shader>(realName);
        }
    }

    /// <summary>
    /// 添加一个只有雪花图层,激光卫星攻击或核弹攻击会有替换此图层
    /// </summary>
    protected void AddFakeFogLayer()
    {
        // Same copy as AddFogLayer into FakeFogLayerIndex, without a shader; ParseMapData leaves
        // this layer's tile ids at 0, so it starts empty.
        if (AMapEffect.Instance.openFog)
        {
            FakeFogLayerIndex = worldMap.layers.Count;
            WorldMapLayer layer = worldMap.layers[worldMap.layers.Count - 1].CopyConfig();
            layer.properties.imageName = denseFogImageName;
            layer.name = "fakeFogLayer";
            worldMap.layers.Add(layer);
            WorldMapTileSet ts = worldMap.tilesets[worldMap.tilesets.Count - 1].Copy();
            ts.image = denseFogImageName;
            ts.name = denseFogImageName;
            ts.imageheight = 512;
            ts.imagewidth = 1024;
            ts.tilecount = 16;
            ts.firstgid = 0;
            worldMap.tilesets.Add(ts);
        }
    }

    protected void AddBelongBottomLayer()
    {
        // Appends the owner-marker layer and its tileset, a 1024x128 image with 4 tiles, when
        // belong markers are on; ParseMapData seeds every cell with tile id 1 and
        // SetBelongToBottom overwrites owned cells.
        if (AMapEffect.Instance.openBelongBottom)
        {
            BelongBottomLayerIndex = worldMap.layers.Count;
            WorldMapLayer layer = worldMap.layers[worldMap.layers.Count - 1].CopyConfig();
            layer.properties.imageName = belongBottomImageName;
            layer.name = "belongBottomLayer";
            worldMap.layers.Add(layer);

            WorldMapTileSet ts = worldMap.tilesets[worldMap.tilesets.Count - 1].Copy();
            ts.image = belongBottomImageName;
            ts.name = belongBottomImageName;
            ts.imageheight = 128;
            ts.imagewidth = 1024;
            ts.tilecount = 4;
            ts.firstgid = 0;
            worldMap.tilesets.Add(ts);
        }
    }

    protected void ParseMapData()
    {
        // Grid dimensions and scale arrive as strings in the map properties. Dividing the tile
        // size by factor turns it into world units: a tile width of 256 with factor 100 becomes
        // 2.56.
        worldMap.gridRow = int.Parse(worldMap.properties.gridRow);
        worldMap.gridCol = int.Parse(worldMap.properties.gridCol);
        worldMap.factor = float.Parse(worldMap.properties.factor);

        worldMap.tilewidth = worldMap.tilewidth / worldMap.factor;
        worldMap.tileheight = worldMap.tileheight / worldMap.factor;

        // Four layers share each uint, eight bits apiece, so 6 layers need (6 - 1) / 4 + 1 = 2
        // arrays with layers 4 and 5 in the second. Each array has one word per map cell for tile
        // ids and one for flip flags.
        int cullLayerCount = (worldMap.layers.Count - 1) / 4 + 1;
        worldMap.compressLayerUVTileIDArr = new CompressLayerUVTileID[cullLayerCount];
        for (int i = 0; i < cullLayerCount; i++)
        {
            worldMap.compressLayerUVTileIDArr[i] = new CompressLayerUVTileID();
            worldMap.compressLayerUVTileIDArr[i].layerUVTileID = new uint[worldMap.width * worldMap.height];
            worldMap.compressLayerUVTileIDArr[i].layerUVFlag = new uint[worldMap.width * worldMap.height];
        }

        // Every layer needs a tileset named like its imageName; a layer without one gets no entry
        // here and the later layerIndex2ImageIndex[i] lookups for it throw.
        for (int i = 0; i < worldMap.layers.Count; i++)
        {
            string imageName = worldMap.layers[i].properties.imageName;
            for (int j = 0; j < worldMap.tilesets.Count; j++)
            {
                if (worldMap.tilesets[j].name == imageName)
                {
                    layerIndex2ImageIndex.Add(i, j);
                    break;
                }
            }
        }

        for (int i = 0; i < worldMap.layers.Count; i++)
        {
            // The added layers have no encoded data, so their byte in every cell is seeded with a
            // constant: 0 for fake fog, 13 for dense fog, 1 for belong-bottom. Layer 5's byte, for
            // instance, is bits 8 to 15 of array 1.
            if (FakeFogLayerIndex == i)
            {
                int cullLayerIndex = i / 4;
                int oneMapIndex = 8 * (i % 4);

                uint[] IDArr = worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVTileID;
                for (int j = 0; j < IDArr.Length; j++)
                {
                    int a = j;
                    worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVTileID[a] = worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVTileID[a] + (0u << oneMapIndex);
                }

                GenerateLayerUV(worldMap.layers[i], worldMap.tilesets[layerIndex2ImageIndex[i]]);
            }
            else if (DenseFogLayerIndex == i)
            {
                int cullLayerIndex = i / 4;
                int oneMapIndex = 8 * (i % 4);

                uint[] IDArr = worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVTileID;
                for (int j = 0; j < IDArr.Length; j++)
                {
                    int a = j;
                    worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVTileID[a] = worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVTileID[a] + (((uint)13) << oneMapIndex);
                }

                GenerateLayerUV(worldMap.layers[i], worldMap.tilesets[layerIndex2ImageIndex[i]]);
            }
            else if (BelongBottomLayerIndex == i)
            {
                int cullLayerIndex = i / 4;
                int oneMapIndex = 8 * (i % 4);

                uint[] IDArr = worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVTileID;
                for (int j = 0; j < IDArr.Length; j++)
                {
                    int a = j;
                    worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVTileID[a] = worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVTileID[a] + (((uint)1) << oneMapIndex);
                }

                GenerateLayerUV(worldMap.layers[i], worldMap.tilesets[layerIndex2ImageIndex[i]]);
            }
            else
            {
                // Tile data is base64 text of zlib-compressed little-endian 32-bit ids, four bytes
                // per cell; the text is dropped once decoded.
                byte[] data = SVZip.StringFromBase64ThenZlib(worldMap.layers[i].data);
                worldMap.layers[i].data = null;
                for (int j = 0; j < data.Length; j += 4)
                {
                    int tileIndex = ((int)data[j]) + (((int)data[j + 1]) << 8) + (((int)data[j + 2]) << 16) + (((int)data[j + 3]) << 24);
                    uint temp = 0;
                    // Id 0 stays 0, meaning no tile; other ids become one-based relative to the
                    // tileset's firstgid, so firstgid 1 and raw id 1 give 1.
                    if (tileIndex != 0)
                    {
                        temp = (uint)(tileIndex - worldMap.tilesets[layerIndex2ImageIndex[i]].firstgid + 1);
                    }

                    // Only the low 8 bits of the id are kept, and the top four bits become the
                    // flag nibble Grid.UpdateUV reads as 8 for a horizontal and 4 for a vertical
                    // flip: raw 0x80000005 with firstgid 1 stores id 5 and flag 8.
                    uint temp1 = temp & 255;
                    uint tempFlag = temp >> 28;

                    int cullLayerIndex = i / 4;
                    int oneMapIndex = j / 4;
                    int oneMapSpeed = 8 * (i % 4);
                    // Addition acts as a bitwise or here because each cell's byte for this layer
                    // is written once into a word that starts at zero.
                    worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVTileID[oneMapIndex] = worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVTileID[oneMapIndex] + (temp1 << oneMapSpeed);
                    worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVFlag[oneMapIndex] = worldMap.compressLayerUVTileIDArr[cullLayerIndex].layerUVFlag[oneMapIndex] + (tempFlag << oneMapSpeed);

                }
                GenerateLayerUV(worldMap.layers[i], worldMap.tilesets[layerIndex2ImageIndex[i]]);

                data = null;
            }

        }

        // Half of a chunk's world width and height, used by Grid.SetWorldPosition to lay chunks
        // out.
        Grid.gridWidthHalf = (float)(worldMap.gridRow * worldMap.tilewidth / 2);
        Grid.gridHeightHalf = (float)(worldMap.gridCol * worldMap.tileheight / 2);

        for (int i = 0; i < worldMap.layers.Count; i++)
        {
            worldMap.layers[i].data = null;
        }
    }

    /// <summary>
    /// 初始化数学工具
    /// </summary>
    /// <param name="worldMap"></param>
    private void InitializeMathTool(WorldMap worldMap)
    {
        // circleWidth is the margin between the stored map and the calc area on each side: width
        // 821 with calcWidth 801 gives 10, which WorldMap.SetUV adds to incoming tile positions.
        MapTool.worldMapWidth = worldMap.width;
        MapTool.worldMapHeight = worldMap.height;
        MapTool.worldMapCalcWidth = worldMap.calcWidth;
        MapTool.worldMapCalcHeight = worldMap.calcHeight;
        MapTool.gridRowCount = worldMap.gridRow;
        MapTool.gridColCount = worldMap.gridCol;
        MapTool.tileWidth = worldMap.tilewidth;
        MapTool.tileHeight = worldMap.tileheight;
        MapTool.circleWidth = (MapTool.worldMapWidth - MapTool.worldMapCalcWidth) / 2;
    }

    private void SetWorldMapScene()
    {
        // Expects LayerRoot, ResourceFieldRoot and BuildingRoot children on this object; FindChild
        // gives null for a missing child and the .gameObject access then throws.
        tileMapRoot = gameObject;
        layerRoots.Clear();

        mapLayerRoot = tileMapRoot.transform.FindChild("LayerRoot").gameObject;
        for (int i = 0; i < worldMap.layers.Count; i++)
        {
            WorldMapLayer layer = worldMap.layers[i];
            GameObject go = new GameObject();
            go.name = layer.name;
            go.transform.SetParent(mapLayerRoot.transform);
            // Each layer sits 0.01 deeper than the next: with 6 layers, layer 0 is at z 0.05 and
            // layer 5 at z 0.
            go.transform.localPosition = new Vector3(0, 0, 0.01f * (worldMap.layers.Count - i - 1));

            layerRoots.Add(go);

            // Texture names come from the tileset image file name without its extension, and the
            // alpha texture appends _alpha, so tiles.png gives tiles and tiles_alpha.
            string n = System.IO.Path.GetFileNameWithoutExtension(worldMap.tilesets[layerIndex2ImageIndex[i]].image);
            layer.layerTextureName = n;
            layer.layerAlphaTextureName = n + "_alpha";
        }

        GameObject boundRoot = new GameObject();
        boundRoot.name = "OutBound";
        boundRoot.transform.SetParent(mapLayerRoot.transform);
        // The boundary root lies 0.01 behind the deepest layer and is moved first among its
        // siblings.
        boundRoot.transform.localPosition = new Vector3(0, 0, 0.01f * worldMap.layers.Count);
        boundRoot.transform.SetAsFirstSibling();
        boundary = new Boundary(boundRoot);

        resourceFieldRoot = tileMapRoot.transform.FindChild("ResourceFieldRoot").gameObject;
        // Resource fields and buildings sit at z -0.1, in front of every map layer.
        resourceFieldRoot.transform.position = new Vector3(0, 0, -0.1f);
        buildingRoot = tileMapRoot.transform.FindChild("BuildingRoot").gameObject;
        buildingRoot.transform.position = new Vector3(0, 0, -0.1f);
    }


    /// <summary>
    /// If the original cell has chunks and the new one has none, the list moves to the new key and
    /// its chunks are repositioned and re-UVed, returning true; if neither has chunks, a full set
    /// is created; if the new cell already has chunks, nothing changes. Only the move returns true.
    /// </summary>
    private bool ExchangeOrCreateEachLayerGrid(Vector2 originalGrid, Vector2 newGrid)
    {
        long originalKey = MapTool.MakeKey(originalGrid);
        long newKey = MapTool.MakeKey(newGrid);
        if (gridDic.ContainsKey(originalKey))
        {
            if (!gridDic.ContainsKey(newKey))
            {
                List<Grid> gridArr = gridDic[originalKey];
                SetEachLayerGridData(gridArr, newGrid);
                gridDic.Add(newKey, gridArr);
                gridDic.Remove(originalKey);
                return true;
            }
        }
        else
        {
            if (!gridDic.ContainsKey(newKey))
            {
                CreateEachLayerGrid(newGrid);
            }
        }
        return false;
    }

    private void CreateEachLayerGrid(Vector2 grid)
    {
        /// layers内容,排序应该为从地下到地上
        for (int layerIndex = worldMap.layers.Count - 1; layerIndex >= 0; layerIndex--)
        {
            // Dense-fog chunks get the vertex-color shader loaded in AddFogLayer; every other
            // layer gets defaultShader through CreateGrid.
            if (DenseFogLayerIndex == layerIndex)
            {
                CreateGrid(layerIndex, grid, vertexColorPlus50);
            }
            else
            {
                CreateGrid(layerIndex, grid);
            }
        }
    }

    /// <summary>
    /// Walks the list from its end so that i equals the layer index, then moves each chunk to the
    /// new cell and rebuilds its UVs for that layer.
    /// </summary>
    protected virtual void SetEachLayerGridData(List<Grid> gridList, Vector2 newGrid)
    {
        for (int i = 0; i < gridList.Count; i++)
        {
            Grid grid = gridList[gridList.Count - i - 1];
            grid.UpdateNewData(newGrid);
            grid.SetWorldPosition();
            grid.UpdateUV(i, worldMap);
        }
    }

    /// <summary>
    /// Same update for a single layer, found at the reversed index Count - layerIndex - 1.
    /// </summary>
    private void SetLayerGridData(List<Grid> gridList, int layerIndex, Vector2 newGrid)
    {
        Grid grid = gridList[gridList.Count - layerIndex - 1];
        grid.UpdateNewData(newGrid);
        grid.SetWorldPosition();
        grid.UpdateUV(layerIndex, worldMap);
    }

    /// <summary>
    /// Shows or hides every chunk of the keys in visibleGridKeys.
    /// </summary>
    private void SetGirdsVisible(bool visible)
    {
        for (int i = 0; i < visibleGridKeys.Count; i++)
        {
            long key = visibleGridKeys[i];
            List<Grid> gridList = gridDic[key];
            for (int j = 0; j < gridList.Count; j++)
            {
                gridList[j].SetVisible(visible);
            }
        }
    }
    /// <summary>
    /// 进入世界地图时,镜头的初始位置
    /// </summary>

    private void InitCameraPosition()
    {
        // With server id 0 the camera centres on the current city's tile, otherwise on tile (600,
        // 600); the gesture entry offset is added afterwards.
        int cityPos = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position;
        Vector2 cameraCenterPos;
        if (ANetModulesDataAtlas.currentServerId == 0)
        {
            cameraCenterPos = MapTool.Tile2World(MapTool.Position2Coordinate(cityPos));
        }
        else
        { // 服务器
            cameraCenterPos = MapTool.Tile2World(new Vector2(600, 600));
        }
        cameraCenterPos = cameraCenterPos + CameraGestureEvent.Instance.enterOffest;
        // y is lowered by half a tile height and z comes from aniScope.x; the next lines raise y
        // by aniScope.y times the tangent of the camera's x rotation.
        WorldCameraxFrom.position = new Vector3(cameraCenterPos.x, cameraCenterPos.y + -(float)((worldMap.tileheight / 2)), CameraGestureEvent.Instance.aniScope.x);
        float offsetY = CameraGestureEvent.Instance.aniScope.y;
        float offsetYY = offsetY * Mathf.Tan(ZaldeVexTools.GetRotationX());
        WorldCameraxFrom.position += new Vector3(0, offsetYY, 0);
    }

    /// <summary>
    /// Builds four UVs per tile id in row-major order, top-left, bottom-left, bottom-right,
    /// top-right, with v measured down from the image top. A 1024-wide image with 256-wide tiles
    /// and no margin or spacing has 4 columns, so tile 5 is row 1, column 1, spanning u 0.25 to
    /// 0.5.
    /// </summary>
    private void GenerateLayerUV(WorldMapLayer layer, WorldMapTileSet tileset)
    {
        layer.tileID2UV = new Vector2[tileset.tilecount * 4];
        Vector2 uvBase = new Vector2((float)(tileset.margin / tileset.imagewidth), (float)((tileset.margin + tileset.spacing) / tileset.imageheight));
        int layerTileIndex = 0;
        int xtileCount = Mathf.FloorToInt((float)(tileset.imagewidth - tileset.margin) / (float)(tileset.spacing + tileset.tilewidth));
        // A tilecount not divisible by the column count drops the last partial row, and those ids
        // keep zero UVs.
        int ytileCount = tileset.tilecount / xtileCount;

        for (int i = 0; i < ytileCount; i++)
        {
            for (int j = 0; j < xtileCount; j++)
            {
                float uvWidth = (float)tileset.tilewidth;
                float uvHeight = (float)tileset.tileheight;
                layer.tileID2UV[layerTileIndex++] = new Vector2((float)(uvBase.x + j * (uvWidth + tileset.spacing) / tileset.imagewidth),
                    (float)(1 - uvBase.y - i * (uvHeight + tileset.spacing) / tileset.imageheight));
                layer.tileID2UV[layerTileIndex++] = new Vector2((float)(uvBase.x + j * (uvWidth + tileset.spacing) / tileset.imagewidth),
                    (float)(1 - uvBase.y - (i * (uvHeight + tileset.spacing) + uvHeight) / tileset.imageheight));
                layer.tileID2UV[layerTileIndex++] = new Vector2((float)(uvBase.x + (j * (uvWidth + tileset.spacing) + uvWidth) / tileset.imagewidth),
                    (float)(1 - uvBase.y - (i * (uvHeight + tileset.spacing) + uvHeight) / tileset.imageheight));
                layer.tileID2UV[layerTileIndex++] = new Vector2((float)(uvBase.x + (j * (uvWidth + tileset.spacing) + uvWidth) / tileset.imagewidth),
                    (float)(1 - uvBase.y - i * (uvHeight + tileset.spacing) / tileset.imageheight));
            }
        }
    }

    /// <summary>
    /// Camera placement comes first because the corners and visible cells are computed from it;
    /// effect and physics colors are redrawn here only if mapIsDirty is already set, otherwise the
    /// next dirty Update does it.
    /// </summary>
    public void EnterWorldMap()
    {
        InitCameraPosition();
        ReCalculateCorners();
        UpdateVisibleGrid();
        AWorldMapLogic.instance.UpdateVisibleBuilding();
        UpdateUnionRange();
    }

    /// <summary>
    /// InitializeArrow must have run, since the marker is used without a null test.
    /// </summary>
    public void ExitWorldMap()
    {
        selectedArrow.SetActive(false);
    }

    /// <summary>
    /// For each city the user's union holds, collects the map positions of a (2rx+1) by (2ry+1)
    /// block around it, with rx:ry parsed from the city's viewrange, and passes each city's list to
    /// SetWorldSights separately. Range 1:2 at (10,10) covers x 9 to 11 and y 8 to 12, 15 cells.
    /// Nothing happens when unionId is 0.
    /// </summary>
    public void UpdateUnionRange()
    {
        if (ANetModulesDataAtlas.userInfo.unionId != 0)
        {
            for (int i = 0; i < UnionInfo.UserUnion.occupiedCitys.Count; i++)
            {
                KeyValuePair<string, int> city = UnionInfo.UserUnion.occupiedCitys[i];
                Vector2 center = MapTool.Position2Coordinate(city.Value);
                Npccity npccity = ADataAtlasManager.GetDataWithTypeById<Npccity>(city.Key);
                string[] rArr = npccity.viewrange.Split(':');
                int rangeX = int.Parse(rArr[0]);
                int rangeY = int.Parse(rArr[1]);
                List<int> sights = new List<int>();
                Vector2 start = new Vector2(center.x - rangeX, center.y - rangeY);
                for (int y = 0; y < 2 * rangeY + 1; y++)
                {
                    for (int x = 0; x < 2 * rangeX + 1; x++)
                    {
                        Vector2 coord = new Vector2((int)start.x + x, (int)start.y + y);
                        int position = MapTool.Coordinate2Position(coord);
                        sights.Add(position);
                    }
                }
                AMapEffect.Instance.SetWorldSights(sights);
            }
        }
    }

    /// <summary>
    /// SetMapClean runs last because the physics and effect passes inside UpdateVisibleGrid check
    /// mapIsDirty; one redraw happens per SetMapDirty, not every frame.
    /// </summary>
    private void Update()
    {
        if (mapIsDirty)
        {
            ReCalculateCorners();
            AWorldMapLogic.instance.UpdateVisibleBuilding();
            UpdateVisibleGrid();
            SetMapClean();
        }
    }

    public void SetMapDirty()
    {
        mapIsDirty = true;
    }

    public void SetMapClean()
    {
        mapIsDirty = false;
    }

    /// <summary>
    /// Accumulates camera travel since SetGridClean and reports true once it exceeds 2.5 tile
    /// widths, which is 5 world units for a 2-unit tile.
    /// </summary>
    private bool IsUpdateGrid()
    {
        Vector3 cameraPos = WorldCameraxFrom.position;
        cameraMovedDistance += (lastCameraPos - cameraPos).magnitude;
        lastCameraPos = cameraPos;
        return cameraMovedDistance > worldMap.tilewidth * 2.5;
    }

    private void SetGridClean()
    {
        lastCameraPos = WorldCameraxFrom.position;
        cameraMovedDistance = 0f;
    }

    /// <summary>
    /// Places one textured overlay per NPC city from the Npccity table; its shader and textures are
    /// static and loaded by the first instance only.
    /// </summary>
    public class BlackLand
    {
        private List<BlackLandGrid> grids = new List<BlackLandGrid>();
        private GameObject rootGameObject;
        private static Shader blackLandShader;
        private static Texture blackLandTexture;
        private static Texture blackLandAlphaTexture;

        public BlackLand(GameObject blackLandRoot)
        {
            rootGameObject = blackLandRoot;

            if (blackLandShader == null)
            {
                blackLandShader = Shader.Find("Unlit/ETC/UnlitETCTransparentBuilding(Plus1)");
            }

            if (blackLandTexture == null)
            {
                Texture tex = AResource.Load<Texture>("default/Game/WorldMap/blackland");
                blackLandTexture = tex;

                Texture alphaTex = AResource.Load<Texture>("default/Game/WorldMap/blackland_alpha");
                blackLandAlphaTexture = alphaTex;
            }
        }

        public void Init()
        {
            Dictionary<string, Npccity> dic = ADataAtlasManager.GetDataWithType<Npccity>();
            foreach (Npccity npccity in dic.Values)
            {
                // Coordinates and view ranges are "x:y" strings; a malformed entry throws from
                // int.Parse.
                string[] cArr = npccity.coordinate.Split(':');
                string[] rArr = npccity.viewrange.Split(':');

                Vector2 center = new Vector2(int.Parse(cArr[0]), int.Parse(cArr[1]));
                Vector2 radius = new Vector2(int.Parse(rArr[0]), int.Parse(rArr[1]));
                CreateSingleGrid(center, radius);
            }
        }

        private void CreateSingleGrid(Vector2 center, Vector2 radius)
        {
            GameObject go;
            // The prefab is chosen by side length 2 times radius.x plus 1, so radius 2 loads
            // blackland5X5; its vertex count has to match the UV array BlackLandGrid.SetUV builds.
            int side = ((int)radius.x * 2 + 1);
            string goName = string.Format("{0}blackland{1}X{2}", "default/Game/Prefabs/WorldMap/", side, side);

            go = GameObject.Instantiate<GameObject>(AResource.Load<GameObject>(goName));
            go.transform.SetParent(rootGameObject.transform);
            go.transform.localPosition = Vector3.zero;
            BlackLandGrid blackGrid = new BlackLandGrid(center, radius, go.transform);

            if (blackLandShader != null)
            {
                blackGrid.transform.GetComponent<MeshRenderer>().material.shader = blackLandShader;
            }
            else
            {
                // Falls back to the map's defaultShader when Shader.Find returned null for the
                // overlay shader.
                blackGrid.transform.GetComponent<MeshRenderer>().material.shader = defaultShader;
            }
            blackGrid.transform.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", blackLandTexture);
            blackGrid.transform.GetComponent<MeshRenderer>().material.SetTexture("_AlphaTex", blackLandAlphaTexture);
            blackGrid.SetWorldPosition();
            blackGrid.SetUV(instance.worldMap);

            grids.Add(blackGrid);
        }

        internal class BlackLandGrid
        {
            public Vector2 center;
            public Vector2 radius;
            public Transform transform;

            public BlackLandGrid(Vector2 gridCenter, Vector2 gridRadius, Transform gridTransform)
            {
                center = gridCenter;
                radius = gridRadius;
                transform = gridTransform;
            }

            public void SetWorldPosition()
            {
                // Anchors the mesh at the tile that lies radius cells below the centre on both
                // axes.
                Vector2 floor = new Vector2(center.x - radius.x, center.y - radius.y);

                Vector3 worldPos = MapTool.Tile2World(floor);
                worldPos.z = 0;
                transform.localPosition = worldPos;
            }

            public void SetUV(WorldMap worldMap)
            {
                // Builds nine frames: eight from the top half of the texture, each an eighth wide,
                // and a ninth from the bottom-left eighth of the lower half.
                Vector2[] blackLandUV = new Vector2[9 * 4];
                int i = 0;
                for (; i < 8; i++)
                {
                    int offset = 4 * i;
                    blackLandUV[offset + 0] = new Vector2(i * 0.125f, 1f);
                    blackLandUV[offset + 1] = new Vector2(i * 0.125f, 0.5f);
                    blackLandUV[offset + 2] = new Vector2((i + 1) * 0.125f, 0.5f);
                    blackLandUV[offset + 3] = new Vector2((i + 1) * 0.125f, 1f);
                }

                blackLandUV[32 + 0] = new Vector2(0, 0.5f);
                blackLandUV[32 + 1] = new Vector2(0, 0);
                blackLandUV[32 + 2] = new Vector2(0.125f, 0f);
                blackLandUV[32 + 3] = new Vector2(0.125f, 0.5f);

                int gridSizeX = (int)radius.x * 2 + 1;
                int gridSizeY = (int)radius.y * 2 + 1;
                Vector2[] uv = new Vector2[gridSizeX * gridSizeY * 4];
                int arrIndex = 0;
                i = 0;
                for (; i < gridSizeX; i++)
                {
                    int j = 0;
                    for (; j < gridSizeY; j++)
                    {

                        // Each cell starts with frame 4; first or last i gives 5 or 3, first or
                        // last j gives 1 or 7 and wins over the i edges, and the four corners take
                        // 2, 0, 8 and 6. Radius 1 gives a 3x3 block whose centre is frame 4.
                        uv[0 + arrIndex] = blackLandUV[0 + 4 * 4];
                        uv[1 + arrIndex] = blackLandUV[1 + 4 * 4];
                        uv[2 + arrIndex] = blackLandUV[2 + 4 * 4];
                        uv[3 + arrIndex] = blackLandUV[3 + 4 * 4];

                        if (i == 0)
                        {
                            uv[0 + arrIndex] = blackLandUV[0 + 4 * 5];
                            uv[1 + arrIndex] = blackLandUV[1 + 4 * 5];
                            uv[2 + arrIndex] = blackLandUV[2 + 4 * 5];
                            uv[3 + arrIndex] = blackLandUV[3 + 4 * 5];
                        }

                        if (i == gridSizeX - 1)
                        {
                            uv[0 + arrIndex] = blackLandUV[0 + 4 * 3];
                            uv[1 + arrIndex] = blackLandUV[1 + 4 * 3];
                            uv[2 + arrIndex] = blackLandUV[2 + 4 * 3];
                            uv[3 + arrIndex] = blackLandUV[3 + 4 * 3];
                        }

                        if (j == 0)
                        {
                            uv[0 + arrIndex] = blackLandUV[0 + 4 * 1];
                            uv[1 + arrIndex] = blackLandUV[1 + 4 * 1];
                            uv[2 + arrIndex] = blackLandUV[2 + 4 * 1];
                            uv[3 + arrIndex] = blackLandUV[3 + 4 * 1];
                        }

                        if (j == gridSizeY - 1)
                        {
                            uv[0 + arrIndex] = blackLandUV[0 + 4 * 7];
                            uv[1 + arrIndex] = blackLandUV[1 + 4 * 7];
                            uv[2 + arrIndex] = blackLandUV[2 + 4 * 7];
                            uv[3 + arrIndex] = blackLandUV[3 + 4 * 7];
                        }

                        if (i == 0 && j == 0)
                        {
                            uv[0 + arrIndex] = blackLandUV[0 + 4 * 2];
                            uv[1 + arrIndex] = blackLandUV[1 + 4 * 2];
                            uv[2 + arrIndex] = blackLandUV[2 + 4 * 2];
                            uv[3 + arrIndex] = blackLandUV[3 + 4 * 2];
                        }

                        else if (i == gridSizeX - 1 && j == 0)
                        {
                            uv[0 + arrIndex] = blackLandUV[0 + 4 * 0];
                            uv[1 + arrIndex] = blackLandUV[1 + 4 * 0];
                            uv[2 + arrIndex] = blackLandUV[2 + 4 * 0];
                            uv[3 + arrIndex] = blackLandUV[3 + 4 * 0];
                        }

                        else if (i == 0 && j == gridSizeY - 1)
                        {
                            uv[0 + arrIndex] = blackLandUV[0 + 4 * 8];
                            uv[1 + arrIndex] = blackLandUV[1 + 4 * 8];
                            uv[2 + arrIndex] = blackLandUV[2 + 4 * 8];
                            uv[3 + arrIndex] = blackLandUV[3 + 4 * 8];
                        }

                        else if (i == gridSizeX - 1 && j == gridSizeY - 1)
                        {
                            uv[0 + arrIndex] = blackLandUV[0 + 4 * 6];
                            uv[1 + arrIndex] = blackLandUV[1 + 4 * 6];
                            uv[2 + arrIndex] = blackLandUV[2 + 4 * 6];
                            uv[3 + arrIndex] = blackLandUV[3 + 4 * 6];
                        }

                        arrIndex += 4;
                    }
                }


                // The UV count, side times side times 4, must equal the prefab mesh's vertex count
                // for Unity to accept it.
                transform.GetComponent<MeshFilter>().mesh.uv = uv;
            }
        }
    }

    /// <summary>
    /// Keeps a growing pool of chunks that cover grid cells outside the map while they fall inside
    /// the view.
    /// </summary>
    public class Boundary
    {
        public static Shader boundaryShader;

        public GameObject rootGameObject;
        public List<Grid> gridBufferList = new List<Grid>();

        public Boundary()
        {
            if (boundaryShader == null)
            {
                boundaryShader = Shader.Find("Unlit/ETC/UnlitETCTransparentBuilding(Minus10)");
            }
        }

        /// <summary>
        /// Only the parameterless constructor loads boundaryShader; while it is null,
        /// CreateSingleGrid uses defaultShader.
        /// </summary>
        public Boundary(GameObject root)
        {
            rootGameObject = root;
        }

        /// <summary>
        /// Does nothing unless some corner, in grid coordinates, is out of bounds; then it lists
        /// every out-of-bounds cell in the floored corner box, frees pooled chunks whose cell left
        /// that list, and gives each listed cell without a pooled chunk one.
        /// </summary>
        public void Update(WorldMap worldMap, Vector3[] corners)
        {
            bool isShouldUpdateBound = false;

            for (int i = 0; i < 4; i++)
            {
                if (MapTool.IsGridOutOfBound(corners[i]))
                {
                    isShouldUpdateBound = true;
                    break;
                }
            }

            if (isShouldUpdateBound)
            {
                float minX = float.MaxValue;
                float maxX = float.MinValue;
                float minY = float.MaxValue;
                float maxY = float.MinValue;
                for (int i = 0; i < corners.Length; i++)
                {
                    if (minX > corners[i].x)
                    {
                        minX = corners[i].x;
                    }
                    if (maxX < corners[i].x)
                    {
                        maxX = corners[i].x;
                    }
                    if (minY > corners[i].y)
                    {
                        minY = corners[i].y;
                    }
                    if (maxY < corners[i].y)
                    {
                        maxY = corners[i].y;
                    }
                }


                // Flooring both ends includes partly covered cells at the edges, unlike the
                // ceiling and floor pair in UpdateVisibleGrid.
                int iMinX = (int)Math.Floor(minX);
                int iMaxX = (int)Math.Floor(maxX);
                int iMinY = (int)Math.Floor(minY);
                int iMaxY = (int)Math.Floor(maxY);

                List<string> outBoundGridList = new List<string>();
                List<string> innerBoundGridList = new List<string>();
                for (int x = iMinX; x <= iMaxX; x++)
                {
                    for (int y = iMinY; y <= iMaxY; y++)
                    {
                        Vector2 gridCoord = new Vector2(x, y);
                        if (MapTool.IsGridOutOfBound(gridCoord))
                        {
                            string key = MapTool.MakeServerKey(gridCoord);
                            outBoundGridList.Add(key);
                        }
                    }
                }

                foreach (Grid gridItem in gridBufferList)
                {
                    string bufferKey = MapTool.MakeServerKey(gridItem.gridCoordinate);
                    if (!outBoundGridList.Contains(bufferKey))
                    {
                        innerBoundGridList.Add(bufferKey);
                        gridItem.isChangeable = true;
                    }
                    else
                    {
                        gridItem.isChangeable = false;
                    }
                }

                for (int i = 0; i < outBoundGridList.Count; i++)
                {
                    // isNeedCreateNewGrid is set when a pooled chunk already has this key; only
                    // when it stays false is CreateOrExchangeGrid called.
                    bool isNeedCreateNewGrid = false;
                    for (int j = 0; j < gridBufferList.Count; j++)
                    {
                        string key = MapTool.MakeServerKey(gridBufferList[j].gridCoordinate);
                        if (key == outBoundGridList[i])
                        {
                            isNeedCreateNewGrid = true;
                            break;
                        }
                    }
                    if (isNeedCreateNewGrid == false)
                    {
                        CreateOrExchangeGrid(outBoundGridList[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the first free pooled chunk to the cell and marks it taken; when none is free,
        /// builds a new visible chunk and adds it to the pool, so the pool never shrinks.
        /// </summary>
        private void CreateOrExchangeGrid(string key)
        {
            Vector2 coord = MapTool.GetServerKey(key);
            bool changeSuccess = false;
            for (int i = 0; i < gridBufferList.Count; i++)
            {
                if (gridBufferList[i].isChangeable)
                {
                    gridBufferList[i].UpdateNewData(coord);
                    gridBufferList[i].SetWorldPosition();
                    gridBufferList[i].isChangeable = false;
                    changeSuccess = true;
                    break;
                }
            }
            if (!changeSuccess)
            {
                Grid g = instance.CreateSingleGrid(rootGameObject.transform, coord, boundaryShader);
                g.SetWorldPosition();
                g.SetVisible(true);
                gridBufferList.Add(g);
            }
        }
    }

    #region åé¨ç±»

    /// <summary>
    /// One mesh chunk covering gridRow by gridCol tiles with four vertices per tile; it records the
    /// texture names it sets so OnDisable and OnEnable can drop and reload them.
    /// </summary>
    public class Grid
    {
        public Vector2 gridCoordinate;
        public Transform transform;
        public MeshRenderer meshRender;
        public MeshFilter meshFilter;

        public static float gridWidthHalf;
        public static float gridHeightHalf;

        public bool isChangeable = false;

        public Grid(Vector2 gridCoord, Transform trans)
        {
            gridCoordinate.x = gridCoord.x;
            gridCoordinate.y = gridCoord.y;
            this.transform = trans;
            meshRender = trans.GetComponent<MeshRenderer>();
            meshFilter = trans.GetComponent<MeshFilter>();
        }

        /// <summary>
        /// ç¢ç½çæ¹å¡å¯ä»¥éæ°ä½¿ç¨
        /// </summary>
        /// <param name="gridCoord"></param>
        public void UpdateNewData(Vector2 gridCoord)
        {
            this.gridCoordinate.x = gridCoord.x;
            this.gridCoordinate.y = gridCoord.y;
        }

        public void SetVisible(bool visible)
        {
            transform.gameObject.SetActive(visible);
        }

        /// <summary>
        /// Diamond layout: x = (gx - gy) times gridWidthHalf and y = -(gx + gy) times
        /// gridHeightHalf, so grid (1,0) lands at (wHalf, -hHalf) and grid (0,1) at (-wHalf,
        /// -hHalf).
        /// </summary>
        public void SetWorldPosition()
        {
            Vector3 worldPos = Vector3.zero;
            worldPos.x = -gridCoordinate.y * gridWidthHalf + gridCoordinate.x * gridWidthHalf;
            worldPos.y = -gridCoordinate.x * gridHeightHalf - gridCoordinate.y * gridHeightHalf;
            transform.localPosition = worldPos;
        }

        /// <summary>
        /// Fills the chunk with a repeating 3x3 block made of layer 0 tile ids 0, 1, 2, 4, 5, 6, 8,
        /// 9 and 10. With gridRow and gridCol both 9 that is 3 by 3 blocks covering all 81 tiles;
        /// sizes not divisible by 3 leave the remaining tiles with zero UVs.
        /// </summary>
        public void SetUV(WorldMap worldMap)
        {
            Vector2[] uvArray = new Vector2[4 * 9];
            int[] arrIdxArr = new int[] { 0, 1, 2, 4, 5, 6, 8, 9, 10 };

            for (int i = 0; i < arrIdxArr.Length; i++)
            {
                int arrIdx = arrIdxArr[i];
                int start = 4 * i;
                uvArray[start] = worldMap.layers[0].tileID2UV[arrIdx * 4];
                uvArray[start + 1] = worldMap.layers[0].tileID2UV[1 + arrIdx * 4];
                uvArray[start + 2] = worldMap.layers[0].tileID2UV[2 + arrIdx * 4];
                uvArray[start + 3] = worldMap.layers[0].tileID2UV[3 + arrIdx * 4];


            }
            Vector2[] uv = new Vector2[worldMap.gridRow * worldMap.gridCol * 4];
            int arrIndex = 0;
            int cellCountX = worldMap.gridCol / 3;
            int cellCountY = worldMap.gridRow / 3;

            for (int i = 0; i < cellCountX; i++)
            {
                for (int j = 0; j < cellCountY; j++)
                {
                    uv[arrIndex] = uvArray[0];
                    uv[arrIndex + 1] = uvArray[1];
                    uv[arrIndex + 2] = uvArray[2];
                    uv[arrIndex + 3] = uvArray[3];
                    arrIndex += 4;
                    uv[arrIndex] = uvArray[4];
                    uv[arrIndex + 1] = uvArray[5];
                    uv[arrIndex + 2] = uvArray[6];
                    uv[arrIndex + 3] = uvArray[7];
                    arrIndex += 4;
                    uv[arrIndex] = uvArray[8];
                    uv[arrIndex + 1] = uvArray[9];
                    uv[arrIndex + 2] = uvArray[10];
                    uv[arrIndex + 3] = uvArray[11];
                    arrIndex += 4;
                }
                for (int j = 0; j < cellCountY; j++)
                {
                    uv[arrIndex] = uvArray[12];
                    uv[arrIndex + 1] = uvArray[13];
                    uv[arrIndex + 2] = uvArray[14];
                    uv[arrIndex + 3] = uvArray[15];
                    arrIndex += 4;
                    uv[arrIndex] = uvArray[16];
                    uv[arrIndex + 1] = uvArray[17];
                    uv[arrIndex + 2] = uvArray[18];
                    uv[arrIndex + 3] = uvArray[19];
                    arrIndex += 4;
                    uv[arrIndex] = uvArray[20];
                    uv[arrIndex + 1] = uvArray[21];
                    uv[arrIndex + 2] = uvArray[22];
                    uv[arrIndex + 3] = uvArray[23];
                    arrIndex += 4;
                }
                for (int j = 0; j < cellCountY; j++)
                {
                    uv[arrIndex] = uvArray[24];
                    uv[arrIndex + 1] = uvArray[25];
                    uv[arrIndex + 2] = uvArray[26];
                    uv[arrIndex + 3] = uvArray[27];
                    arrIndex += 4;
                    uv[arrIndex] = uvArray[28];
                    uv[arrIndex + 1] = uvArray[29];
                    uv[arrIndex + 2] = uvArray[30];
                    uv[arrIndex + 3] = uvArray[31];
                    arrIndex += 4;
                    uv[arrIndex] = uvArray[32];
                    uv[arrIndex + 1] = uvArray[33];
                    uv[arrIndex + 2] = uvArray[34];
                    uv[arrIndex + 3] = uvArray[35];
                    arrIndex += 4;
                }
            }
            meshFilter.mesh.uv = uv;
        }

        /// <summary>
        /// Gives every tile of the chunk the same first four UVs of inUVArray.
        /// </summary>
        public void SetUV(Vector2[] inUVArray, WorldMap worldMap)
        {
            Vector2[] uv = new Vector2[worldMap.gridRow * worldMap.gridCol * 4];

            Vector2 tipos = MapTool.Grid2Tile(this.gridCoordinate);
            int y = (int)tipos.x;
            int x = (int)tipos.y;

            int arrIndex = 0;
            int i = x;
            for (int ix = x; ix < x + worldMap.gridCol; ix++)
            {
                int mapIndex = y + i * worldMap.height;
                for (int iy = y; iy < y + worldMap.gridRow; iy++)
                {
                    uv[arrIndex] = inUVArray[0];
                    uv[arrIndex + 1] = inUVArray[1];
                    uv[arrIndex + 2] = inUVArray[2];
                    uv[arrIndex + 3] = inUVArray[3];
                    arrIndex += 4;
                    mapIndex++;
                }
                i++;
            }
            meshFilter.mesh.uv = uv;
        }

        /// <summary>
        /// Reads one layer's packed id and flags for each tile and writes four UVs per tile, with
        /// mapIndex = iy + ix times height. Cells outside the stored map, id 0, or an id past the
        /// tileset's tilecount get zero UVs, so those tiles show nothing.
        /// </summary>
        public void UpdateUV(int layerIndex, WorldMap worldMap)
        {
            Vector2[] uv = new Vector2[worldMap.gridRow * worldMap.gridCol * 4];

            Vector2 tipos = MapTool.Grid2Tile(this.gridCoordinate);
            int y = (int)tipos.x;
            int x = (int)tipos.y;

            int arrIndex = 0;
            int i = x;
            for (int ix = x; ix < x + worldMap.gridCol; ix++)
            {
                int mapIndex = y + i * worldMap.height;
                for (int iy = y; iy < y + worldMap.gridRow; iy++)
                {
                    if (iy < 0 || ix < 0 || iy >= worldMap.height || ix >= worldMap.width || mapIndex < 0 || mapIndex >= worldMap.height * worldMap.width)
                    {
                        uv[arrIndex] = new Vector2(0, 0);
                        uv[arrIndex + 1] = new Vector2(0, 0);
                        uv[arrIndex + 2] = new Vector2(0, 0);
                        uv[arrIndex + 3] = new Vector2(0, 0);
                    }
                    else
                    {

                        int cullLayerIndex = layerIndex / 4;
                        uint tileid = worldMap.compressLayerUVTileIDArr[cullLayerIndex].GetRealTiledID(layerIndex, mapIndex);
                        if (tileid == 0)
                        {
                            uv[arrIndex] = new Vector2(0, 0);
                            uv[arrIndex + 1] = new Vector2(0, 0);
                            uv[arrIndex + 2] = new Vector2(0, 0);
                            uv[arrIndex + 3] = new Vector2(0, 0);
                        }
                        else
                        {
                            uint idx = tileid - 1;

                            uint flag = worldMap.compressLayerUVTileIDArr[cullLayerIndex].GetRealUVFlag(layerIndex, mapIndex);
                            uint flipH = flag & 8;
                            uint flipV = flag & 4;
                            // The limit is the tilecount of tilesets[layerIndex % tilesets.Count].
                            if (idx >= worldMap.tilesets[layerIndex % worldMap.tilesets.Count].tilecount)
                            {
                                uv[arrIndex] = new Vector2(0, 0);
                                uv[arrIndex + 1] = new Vector2(0, 0);
                                uv[arrIndex + 2] = new Vector2(0, 0);
                                uv[arrIndex + 3] = new Vector2(0, 0);
                            }
                            else
                            {
                                Vector2 uvItem0 = worldMap.layers[layerIndex].tileID2UV[idx * 4];
                                Vector2 uvItem1 = worldMap.layers[layerIndex].tileID2UV[1 + idx * 4];
                                Vector2 uvItem2 = worldMap.layers[layerIndex].tileID2UV[2 + idx * 4];
                                Vector2 uvItem3 = worldMap.layers[layerIndex].tileID2UV[3 + idx * 4];
                                // Flips reorder the four stored corners, top-left, bottom-left,
                                // bottom-right, top-right: horizontal swaps left and right,
                                // vertical swaps top and bottom, and both together turn the tile
                                // half a turn.
                                if (flipH == 0 && flipV == 0)
                                {
                                    uv[arrIndex] = uvItem0;
                                    uv[arrIndex + 1] = uvItem1;
                                    uv[arrIndex + 2] = uvItem2;
                                    uv[arrIndex + 3] = uvItem3;
                                }
                                else if (flipH != 0 && flipV == 0)
                                {
                                    uv[arrIndex] = uvItem3;
                                    uv[arrIndex + 1] = uvItem2;
                                    uv[arrIndex + 2] = uvItem1;
                                    uv[arrIndex + 3] = uvItem0;
                                }
                                else if (flipV != 0 && flipH == 0)
                                {
                                    uv[arrIndex] = uvItem1;
                                    uv[arrIndex + 1] = uvItem0;
                                    uv[arrIndex + 2] = uvItem3;
                                    uv[arrIndex + 3] = uvItem2;
                                }
                                else if (flipV != 0 && flipH != 0)
                                {
                                    uv[arrIndex] = uvItem2;
                                    uv[arrIndex + 1] = uvItem3;
                                    uv[arrIndex + 2] = uvItem0;
                                    uv[arrIndex + 3] = uvItem1;
                                }

                            }

                        }
                    }
                    arrIndex += 4;
                    mapIndex++;
                }
                i++;
            }
            meshFilter.mesh.uv = uv;
        }

        /// <summary>
        /// Same per-tile UVs as UpdateUV, written to the mesh channel chosen by textureIndex: 0 uv,
        /// 1 uv2, 2 uv3, 3 uv4; any other value writes nothing.
        /// </summary>
        public void UpdateUVMutiTexture(int layerIndex, WorldMap worldMap, int textureIndex)
        {
            Vector2[] uv = new Vector2[worldMap.gridRow * worldMap.gridCol * 4];

            Vector2 tipos = MapTool.Grid2Tile(this.gridCoordinate);
            int y = (int)tipos.x;
            int x = (int)tipos.y;

            int arrIndex = 0;
            int i = x;
            for (int ix = x; ix < x + worldMap.gridCol; ix++)
            {
                int mapIndex = y + i * worldMap.height;
                for (int iy = y; iy < y + worldMap.gridRow; iy++)
                {
                    if (iy < 0 || ix < 0 || iy >= worldMap.height || ix >= worldMap.width || mapIndex < 0 || mapIndex >= worldMap.height * worldMap.width)
                    {
                        uv[arrIndex] = new Vector2(0, 0);
                        uv[arrIndex + 1] = new Vector2(0, 0);
                        uv[arrIndex + 2] = new Vector2(0, 0);
                        uv[arrIndex + 3] = new Vector2(0, 0);
                    }
                    else
                    {

                        int cullLayerIndex = layerIndex / 4;
                        uint tileid = worldMap.compressLayerUVTileIDArr[cullLayerIndex].GetRealTiledID(layerIndex, mapIndex);
                        if (tileid == 0)
                        {
                            uv[arrIndex] = new Vector2(0, 0);
                            uv[arrIndex + 1] = new Vector2(0, 0);
                            uv[arrIndex + 2] = new Vector2(0, 0);
                            uv[arrIndex + 3] = new Vector2(0, 0);
                        }
                        else
                        {
                            uint idx = tileid - 1;

                            uint flag = worldMap.compressLayerUVTileIDArr[cullLayerIndex].GetRealUVFlag(layerIndex, mapIndex);
                            uint flipH = flag & 8;
                            uint flipV = flag & 4;
                            if (idx >= worldMap.tilesets[layerIndex % worldMap.tilesets.Count].tilecount)
                            {
                                uv[arrIndex] = new Vector2(0, 0);
                                uv[arrIndex + 1] = new Vector2(0, 0);
                                uv[arrIndex + 2] = new Vector2(0, 0);
                                uv[arrIndex + 3] = new Vector2(0, 0);
                            }
                            else
                            {
                                Vector2 uvItem0 = worldMap.layers[layerIndex].tileID2UV[idx * 4];
                                Vector2 uvItem1 = worldMap.layers[layerIndex].tileID2UV[1 + idx * 4];
                                Vector2 uvItem2 = worldMap.layers[layerIndex].tileID2UV[2 + idx * 4];
                                Vector2 uvItem3 = worldMap.layers[layerIndex].tileID2UV[3 + idx * 4];
                                if (flipH == 0 && flipV == 0)
                                {
                                    uv[arrIndex] = uvItem0;
                                    uv[arrIndex + 1] = uvItem1;
                                    uv[arrIndex + 2] = uvItem2;
                                    uv[arrIndex + 3] = uvItem3;
                                }
                                else if (flipH != 0 && flipV == 0)
                                {
                                    uv[arrIndex] = uvItem3;
                                    uv[arrIndex + 1] = uvItem2;
                                    uv[arrIndex + 2] = uvItem1;
                                    uv[arrIndex + 3] = uvItem0;
                                }
                                else if (flipV != 0 && flipH == 0)
                                {
                                    uv[arrIndex] = uvItem1;
                                    uv[arrIndex + 1] = uvItem0;
                                    uv[arrIndex + 2] = uvItem3;
                                    uv[arrIndex + 3] = uvItem2;
                                }
                                else if (flipV != 0 && flipH != 0)
                                {
                                    uv[arrIndex] = uvItem2;
                                    uv[arrIndex + 1] = uvItem3;
                                    uv[arrIndex + 2] = uvItem0;
                                    uv[arrIndex + 3] = uvItem1;
                                }

                            }

                        }
                    }
                    arrIndex += 4;
                    mapIndex++;
                }
                i++;
            }
            if (textureIndex == 0)
            {
                meshFilter.mesh.uv = uv;
            }
            if (textureIndex == 1)
            {
                meshFilter.mesh.uv2 = uv;
            }
            else if (textureIndex == 2)
            {
                meshFilter.mesh.uv3 = uv;
            }
            else if (textureIndex == 3)
            {
                meshFilter.mesh.uv4 = uv;
            }
        }


        /// <summary>
        /// colors needs one entry per mesh vertex; the shader is replaced only when one is given.
        /// </summary>
        public void SetColor(Color32[] colors, Shader newShader = null)
        {
            if (newShader != null)
            {
                meshRender.material.shader = newShader;
            }
            meshFilter.mesh.colors32 = colors;
        }

        /// <summary>
        /// Fills every vertex with one opaque color, sized from ATiledMap.Instance, so the map
        /// instance must exist.
        /// </summary>
        public void SetColor(Color32 tiledColor, Shader newShader = null)
        {
            if (newShader != null)
            {
                meshRender.material.shader = newShader;
            }
            tiledColor.a = 255;
            Color32[] colors = new Color32[ATiledMap.Instance.worldMap.gridCol * ATiledMap.Instance.worldMap.gridRow * 4];

            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = tiledColor;
            }
            meshFilter.mesh.colors32 = colors;
        }

        /// <summary>
        /// Changes the shader only when one is given, then loads both textures by the layer's
        /// recorded names.
        /// </summary>
        public void SetMaterial(WorldMapLayer layer, Shader newShader)
        {
            if (newShader != null)
            {
                meshRender.material.shader = newShader;
            }
            SetMaterialTexture("_MainTex", layer.layerTextureName);
            SetMaterialTexture("_AlphaTex", layer.layerAlphaTextureName);
        }

        Dictionary<string, string> _LoadedSharedMatTextureMap = new Dictionary<string, string>();
        /// <summary>
        /// Writes to sharedMaterial, which every renderer using that material sees, and records the
        /// name for OnEnable.
        /// </summary>
        public void SetSharedMaterialTexture(string propertyName, string textureName)
        {
            _LoadedSharedMatTextureMap[propertyName] = textureName;
            Texture tex = AResource.WeakLoad<Texture>("default/Game/WorldMap/" + textureName);
            transform.GetComponent<MeshRenderer>().sharedMaterial.SetTexture(propertyName, tex);
        }

        Dictionary<string, string> _LoadedMatTextureMap = new Dictionary<string, string>();
        /// <summary>
        /// Writes to the renderer's own material instance, which Unity creates on first access, and
        /// records the name for OnEnable.
        /// </summary>
        public void SetMaterialTexture(string propertyName, string textureName)
        {
            _LoadedMatTextureMap[propertyName] = textureName;
            Texture tex = AResource.WeakLoad<Texture>("default/Game/WorldMap/" + textureName);
            transform.GetComponent<MeshRenderer>().material.SetTexture(propertyName, tex);
        }

        /// <summary>
        /// Reloads every recorded texture by name from default/Game/WorldMap/ into both materials;
        /// a property set twice keeps only its latest name.
        /// </summary>
        public void OnEnable()
        {
            var mat1 = transform.GetComponent<MeshRenderer>().sharedMaterial;
            {
                var tor = _LoadedSharedMatTextureMap.GetEnumerator();
                while (tor.MoveNext())
                {
                    mat1.SetTexture(tor.Current.Key, AResource.WeakLoad<Texture>("default/Game/WorldMap/" + tor.Current.Value));
                }
            }
            var mat2 = transform.GetComponent<MeshRenderer>().material;
            {
                var tor = _LoadedMatTextureMap.GetEnumerator();
                while (tor.MoveNext())
                {
                    mat2.SetTexture(tor.Current.Key, AResource.WeakLoad<Texture>("default/Game/WorldMap/" + tor.Current.Value));
                }
            }
        }

        /// <summary>
        /// Sets every recorded texture slot to null; the names stay recorded for the next OnEnable.
        /// </summary>
        public void OnDisable()
        {
            var mat1 = transform.GetComponent<MeshRenderer>().sharedMaterial;
            {
                var tor = _LoadedSharedMatTextureMap.GetEnumerator();
                while (tor.MoveNext())
                {
                    mat1.SetTexture(tor.Current.Key, null);
                }
            }
            var mat2 = transform.GetComponent<MeshRenderer>().material;
            {
                var tor = _LoadedMatTextureMap.GetEnumerator();
                while (tor.MoveNext())
                {
                    mat2.SetTexture(tor.Current.Key, null);
                }
            }
        }


    }
    #endregion


    #region Map Data

    /// <summary>
    /// Map data filled by LitJson from matching JSON names; gridRow, gridCol, factor and
    /// compressLayerUVTileIDArr are set afterwards by ParseMapData, and calcWidth and calcHeight
    /// stay 801 unless the JSON sets them.
    /// </summary>
    public class WorldMap
    {
        public int height;
        public int width;
        public List<WorldMapLayer> layers;
        public float tileheight;
        public float tilewidth;
        public List<WorldMapTileSet> tilesets;
        public int gridRow;
        public int gridCol;
        public float factor;
        public WorldMapProperty properties;
        public int calcHeight = 801;
        public int calcWidth = 801;

        internal CompressLayerUVTileID[] compressLayerUVTileIDArr;
        /// <summary>
        /// Shifts the tile position by circleWidth into stored-map cells, ignores anything outside
        /// width by height, and writes the id into this layer's byte. With circleWidth 10, tile
        /// (3,4) on an 821-high map goes to cell 14 times 821 plus 13. The id must fit in 8 bits.
        /// </summary>
        public void SetUV(int layerIndex, int tPosX, int tPosY, uint newUVId)
        {
            int tempX = tPosX + MapTool.circleWidth;
            int tempY = tPosY + MapTool.circleWidth;
            if (tempX >= 0 && tempX < width && tempY >= 0 && tempY < height )
            {
                int cullLayerIndex = layerIndex / 4;
                int realPos = tempY * height + tempX;
                compressLayerUVTileIDArr[cullLayerIndex].SetRealTiledID(layerIndex, realPos, newUVId);
            }
        }
    }

    /// <summary>
    /// Grid row, column and scale factor as strings, parsed into WorldMap by ParseMapData.
    /// </summary>
    public class WorldMapProperty
    {
        public string gridRow;
        public string gridCol;
        public string factor;
    }

    public class WorldMapLayer
    {
        public string data;
        public double height;
        public double width;
        public string name;
        public double opacity;
        public bool visible;
        public int x;
        public int y;
        /// <summary>
        /// 名称表示 当前层的类型
        ///  
        ///   底图
        /// </summary>
        public string type;

        // 以下数据为生成tiledmap时使用，只会生成一次,不会发生变化的数据
        public Grid[] grids;
        // 必须的每层tileset图片，也非从数据中加载的
        public string layerTextureName; // 名字
        public string layerAlphaTextureName;
        public WorldMapLayerProperty properties;
        //存放当前地图切片的UV，用于判应该显示什么图片
        public Vector2[] tileID2UV;

        /// <summary>
        /// Copies the settings, clears data and every runtime field, and copies properties so the
        /// caller can change imageName without touching the source layer.
        /// </summary>
        public WorldMapLayer CopyConfig()
        {
            WorldMapLayer tempLayer = new WorldMapLayer()
            {
                data = null,
                height = height,
                width = width,
                name = name,
                opacity = opacity,
                visible = visible,
                x = x,
                y = y,
                type = type,
                grids = null,
                layerTextureName = null,
                layerAlphaTextureName = null,
                properties = properties.Copy(),
                tileID2UV = null,
            };
            return tempLayer;
        }

    }

    /// <summary>
    /// One word per map cell for tile ids and one for flags, each holding four layers: layer L uses
    /// bits 8 times (L % 4) up to 7 bits above that in array L / 4.
    /// </summary>
    public class CompressLayerUVTileID
    {
        public uint[] layerUVTileID;
        public uint[] layerUVFlag;

        /// <summary>
        /// Keeps the other three bytes and replaces this layer's byte with newUVId. The new value
        /// is not masked, so anything above 255 carries into higher bytes, and in the top byte its
        /// excess bits are shifted out.
        /// </summary>
        public void SetRealTiledID(int layerIndex, int tiledId, uint newUVId)
        {
            //quint 对应的8位
            int cullLayerIndex = (layerIndex % 4) * 8;
            uint layerUVTileIDItem = layerUVTileID[tiledId];
            switch (cullLayerIndex)
            {
                case 0:
                    {
                        layerUVTileIDItem = (layerUVTileIDItem & 0xff000000) + (layerUVTileIDItem & 0x00ff0000) + (layerUVTileIDItem & 0x0000ff00) + newUVId;
                        break;
                    }
                case 8:
                    {
                        layerUVTileIDItem = (layerUVTileIDItem & 0xff000000) + (layerUVTileIDItem & 0x00ff0000) + (newUVId << 8) + (layerUVTileIDItem & 0x000000ff);
                        break;
                    }
                case 16:
                    {
                        layerUVTileIDItem = (layerUVTileIDItem & 0xff000000) + ((newUVId << 16)) + (layerUVTileIDItem & 0x0000ff00) + (layerUVTileIDItem & 0x000000ff);
                        break;
                    }
                case 24:
                    {
                        layerUVTileIDItem = ((newUVId << 24)) + (layerUVTileIDItem & 0x00ff0000) + (layerUVTileIDItem & 0x0000ff00) + (layerUVTileIDItem & 0x000000ff);
                        break;
                    }
                default:
                    break;
            }
            layerUVTileID[tiledId] = layerUVTileIDItem;
        }

        /// <summary>
        /// Same byte replacement as SetRealTiledID, applied to the flag word, with the same 8-bit
        /// limit on newFlag.
        /// </summary>
        public void SetRealUVFlag(int layerIndex, int tiledId, uint newFlag)
        {
            //quint 对应的8位
            int cullLayerIndex = (layerIndex % 4) * 8;
            uint layerUVFlagItem = layerUVFlag[tiledId];
            switch (cullLayerIndex)
            {
                case 0:
                    {
                        layerUVFlagItem = (layerUVFlagItem & 0xff000000) + (layerUVFlagItem & 0x00ff0000) + (layerUVFlagItem & 0x0000ff00) + newFlag;
                        break;
                    }
                case 8:
                    {
                        layerUVFlagItem = (layerUVFlagItem & 0xff000000) + (layerUVFlagItem & 0x00ff0000) + (newFlag << 8) + (layerUVFlagItem & 0x000000ff);
                        break;
                    }
                case 16:
                    {
                        layerUVFlagItem = (layerUVFlagItem & 0xff000000) + ((newFlag << 16)) + (layerUVFlagItem & 0x0000ff00) + (layerUVFlagItem & 0x000000ff);
                        break;
                    }
                case 24:
                    {
                        layerUVFlagItem = ((newFlag << 24)) + (layerUVFlagItem & 0x00ff0000) + (layerUVFlagItem & 0x0000ff00) + (layerUVFlagItem & 0x000000ff);
                        break;
                    }
                default:
                    break;
            }

            layerUVFlag[tiledId] = layerUVFlagItem;
        }

        /// <summary>
        /// Shifts right by the layer's byte offset and keeps 8 bits: the word 0x0D000100 gives 0
        /// for layer 0, 1 for layer 1 and 13 for layer 3.
        /// </summary>
        public uint GetRealTiledID(int layerIndex, int tiledId)
        {
            int cullLayerIndex = (layerIndex % 4) * 8;
            uint layerUVTileIDItem = layerUVTileID[tiledId];
            uint realTiledId = (layerUVTileIDItem >> cullLayerIndex) & 0x000000ff;
            return realTiledId;
        }

        /// <summary>
        /// Same extraction for flags; an all-zero word returns 0 early, the same result the shift
        /// would give.
        /// </summary>
        public uint GetRealUVFlag(int layerIndex, int tiledId)
        {
            int cullLayerIndex = (layerIndex % 4) * 8;
            uint layerUVFlagItem = layerUVFlag[tiledId];
            if (layerUVFlagItem != 0)
            {

                uint real = (layerUVFlagItem >> cullLayerIndex) & 0x000000ff;
                return real;
            }
            return 0;
        }
    }

    public class WorldMapLayerProperty
    {
        public string imageName;

        public WorldMapLayerProperty Copy()
        {
            WorldMapLayerProperty temp = new WorldMapLayerProperty()
            {
                imageName = imageName
            };
            return temp;
        }
    }

    public class WorldMapTileSet
    {
        public string image;

        public string name;

        public double imageheight;

        public double imagewidth;

        public double margin;

        public double spacing;

        public int tilecount;

        public int firstgid;

        public double tileheight;

        public double tilewidth;

        /// <summary>
        /// Field-by-field copy, used by the Add...Layer methods before they override image, name,
        /// size, count and firstgid.
        /// </summary>
        public WorldMapTileSet Copy()
        {
            WorldMapTileSet temp = new WorldMapTileSet()
            {
                image = image,
                name = name,
                imageheight = imageheight,
                imagewidth = imagewidth,
                margin = margin,
                spacing = spacing,
                tilecount = tilecount,
                firstgid = firstgid,
                tileheight = tileheight,
                tilewidth = tilewidth,
            };
            return temp;
        }
    }

    #endregion
}
