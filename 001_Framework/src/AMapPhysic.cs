using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// What stands on each tile of the world map: the map's fixed blocks (hills, trees, water, pyramids, slow ground)
/// from the data file WorldPhysic.json, and the tiles the server's objects cover (AddObstruction), each with the object's tile.
/// Tiles are keyed by MapTool.Coordinate2Position.
/// </summary>
public class AMapPhysic
{
    public const string PHYSIC_DATA_PATH = "default/Game/Data/WorldPhysic";

    public enum BLOCK_INFO
    {
        None = 0,
        Hill = 1,
        Tree = 2,
        Water = 3,
        Pyramid = 4,
        //passable ground where troops march at half speed
        ReSpeed = 5
    }

    /// <summary>
    /// One tile of the physic data: its position and its BLOCK_INFO.
    /// </summary>
    public class PhysicData
    {
        public int position;
        public int pData;
    }

    private static AMapPhysic instance;

    public static AMapPhysic Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AMapPhysic();
            }
            return instance;
        }
    }

    private Dictionary<int, PhysicData> physicDic;
    private Dictionary<int, Vector2> serverBlockDic = new Dictionary<int, Vector2>();

    /// <summary>
    /// Reads the map's fixed blocks (a JSON list of {position, pData}); a missing file means open ground everywhere.
    /// </summary>
    public void LoadPhysicData()
    {
        physicDic = new Dictionary<int, PhysicData>();
        string text = TextReadUtils.LoadText(PHYSIC_DATA_PATH, ".json");
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        List<PhysicData> list = JsonMapper.ToObject<List<PhysicData>>(text);
        for (int i = 0; i < list.Count; i++)
        {
            physicDic[list[i].position] = list[i];
        }
    }

    public PhysicData GetDecompressData(int tiledIndex)
    {
        if (physicDic == null)
        {
            LoadPhysicData();
        }
        PhysicData data;
        physicDic.TryGetValue(tiledIndex, out data);
        return data;
    }

    public BLOCK_INFO GetPhysicType(int x, int y)
    {
        PhysicData data = GetDecompressData(MapTool.Coordinate2Position(x, y));
        return data == null ? BLOCK_INFO.None : (BLOCK_INFO)data.pData;
    }

    /// <summary>
    /// A fixed block (not slow ground) stands on the tile.
    /// </summary>
    public bool isObstruction(int x, int y)
    {
        BLOCK_INFO type = GetPhysicType(x, y);
        return type != BLOCK_INFO.None && type != BLOCK_INFO.ReSpeed;
    }

    public bool isObstruction(Vector2 coordinate)
    {
        return isObstruction((int)coordinate.x, (int)coordinate.y);
    }

    public bool isReSpeed(int x, int y)
    {
        return GetPhysicType(x, y) == BLOCK_INFO.ReSpeed;
    }

    /// <summary>
    /// Nothing stands on the tile: no fixed block and no server object.
    /// </summary>
    public bool IsNonePhysic(int x, int y)
    {
        return !isObstruction(x, y) && !serverBlockDic.ContainsKey(MapTool.Coordinate2Position(x, y));
    }

    /// <summary>
    /// The tile of the server object whose area covers the tile (the tile itself when none does).
    /// </summary>
    public Vector2 GetObjectTile(Vector2 coordinate)
    {
        Vector2 tilePos;
        return serverBlockDic.TryGetValue(MapTool.Coordinate2Position(coordinate), out tilePos) ? tilePos : coordinate;
    }

    /// <summary>
    /// Marks the tiles that a server object of the given area (tiles) centred on tilePos covers.
    /// </summary>
    public void AddObstruction(Vector2 tilePos, Vector2 area)
    {
        SetObstruction(tilePos, area, true);
    }

    /// <summary>
    /// Frees the tiles of a server object that left.
    /// </summary>
    public void RemoveObstruction(Vector2 tilePos, Vector2 area)
    {
        SetObstruction(tilePos, area, false);
    }

    private void SetObstruction(Vector2 tilePos, Vector2 area, bool blocked)
    {
        int sizeX = Mathf.Max(1, (int)area.x);
        int sizeY = Mathf.Max(1, (int)area.y);
        int xfrom = (int)tilePos.x - (sizeX - 1) / 2;
        int yfrom = (int)tilePos.y - (sizeY - 1) / 2;
        for (int x = xfrom; x < xfrom + sizeX; x++)
        {
            for (int y = yfrom; y < yfrom + sizeY; y++)
            {
                int position = MapTool.Coordinate2Position(x, y);
                if (blocked)
                {
                    serverBlockDic[position] = tilePos;
                }
                else
                {
                    serverBlockDic.Remove(position);
                }
            }
        }
    }

    public void ClearServerBlock()
    {
        serverBlockDic.Clear();
    }
}
