/*
 * Holds the world map's sizes as static fields and converts between flat array positions, tile
 * coordinates, grids of gridRowCount by gridColCount tiles, and isometric world positions. It also
 * packs coordinates into long and string keys and offers camera and rotation helpers. The static
 * fields must be set before any conversion, since several methods divide by them.
 */
using Framework;
using System;
using System.Linq;
using UnityEngine;
public static class MapTool
{
    public static int worldMapWidth;
    public static int worldMapHeight;
    public static int worldMapCalcWidth;
    public static int worldMapCalcHeight;
    public static int circleWidth;
    public static int gridRowCount;
    public static int gridColCount;
    public static double tileHeight;
    public static double tileWidth;

    #region Key, Position and Coordinate
    public static long MakeKey(Vector2 v)
    {
        // Packs x into bit 16 and up and y into the low 16 bits. The shift is done in int, and
        // GetKey only inverts it for y in 0..65535. Example: (3,5) gives 196613.
        return (((int)v.x) << 16) + ((int)v.y);
    }

    public static long MakeKey(float x, float y)
    {
        return (((int)x) << 16) + ((int)y);
    }

    public static long MakeKey(int x, int y)
    {
        return (x << 16) + y;
    }

    /// <summary>
    /// 只根据x和y生成唯一的key值
    /// </summary>
    public static long MakeDirtyGirdValue(long x, int y)
    {
        // Puts the grid key in the high 32 bits and the layer index in the low 32; GetDirtyGirdKey
        // and GetDirtyGirdLayerID split it back. Example: key 196613 with layer 2 gives 196613 *
        // 2^32 + 2.
        return (x << 32) + y;
    }

    // 取dirty grid value中griy global x,z 坐标
    public static int GetDirtyGirdKey(long key)
    {
        return (int)(key >> 32);
    }

    // 取dirty grid value中griy layer index值
    public static int GetDirtyGirdLayerID(long key)
    {
        return (int)(key & 0xffffffff);
    }

    public static Vector2 GetKey(long keyValue)
    {
        Vector2 v;

        // Inverse of MakeKey: 196613 >> 16 = 3 and 196613 & 0xffff = 5.
        v.x = (int)(keyValue >> 16);
        v.y = (int)(keyValue & 0xffff);

        return v;
    }
    public static string MakeServerKey(Vector2 vec)
    {
        int x = (int)vec.x;
        int y = (int)vec.y;
        // Server keys are "x+y" text with fractions truncated, so (3.7, 5) becomes "3+5".
        return string.Format("{0}+{1}", x, y);
    }

    public static string MakeServerKey(float x, float y)
    {
        return string.Format("{0}+{1}", (int)x, (int)y);
    }

    public static string MakeServerKey(int x, int y)
    {
        return string.Format("{0}+{1}", x, y);
    }

    public static Vector2 GetServerKey(string keyValue)
    {
        // "3+-2" parses to (3,-2); text that is not two integers around a '+' throws.
        var v = keyValue.Split('+');
        int x = int.Parse(v[0]);
        int y = int.Parse(v[1]);
        return new Vector2(x, y);
    }
    /// <summary>
    /// 通过一维中的位置计算二位坐标
    /// 把最小单位流改成一格
    /// </summary>
    public static Vector2 Position2Coordinate(int position)
    {
        Vector2 coordinate = Vector2.one;
        // Uses row-major order with worldMapCalcWidth columns: with width 100, position 250 gives
        // (50, 2). A width of 0 throws.
        coordinate.x = position % worldMapCalcWidth;
        coordinate.y = position / worldMapCalcWidth;
        return coordinate;
    }
    /// <summary>
    ///  通过当前坐标计算出在一维数组中的位置
    /// 把最小单位流改成一格
    /// </summary>
    public static int Coordinate2Position(Vector2 coordinate)
    {
        return (int)(coordinate.x + coordinate.y * worldMapCalcWidth);
    }

    /// <summary>
    ///  通过当前坐标计算出在一维数组中的位置
    /// 把最小单位流改成一格
    /// </summary>
    public static int Coordinate2Position(int x, int y)
    {
        // Inverse of Position2Coordinate: (50, 2) with width 100 gives 250.
        return x + y * worldMapCalcWidth;
    }
    /// <summary>
    /// 越界
    /// </summary>
    public static bool IsTileOutOfBound(Vector2 tileCoordinate)
    {
        // 注意这里的worldMapCalcWidth 和 Game.worldMapWidth区别，当年程序员不知道为什么用这个，但是根据worldMap实际的大小确实是可以用worldMapWidth/(2*circleWidth=2)来计算
        int tileX = (int)tileCoordinate.x;
        int tileY = (int)tileCoordinate.y;

        // Tile bounds use the calculated size, not worldMapWidth or worldMapHeight.
        if (tileX < 0 || tileX >= worldMapCalcWidth)
        {
            return true;
        }

        if (tileY < 0 || tileY >= worldMapCalcHeight)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 越界
    /// </summary>
    public static bool IsGridOutOfBound(Vector2 gridCoordinate)
    {
        // 注意这里的worldMapCalcWidth 和 Game.worldMapWidth区别，当年程序员不知道为什么用这个，但是根据worldMap实际的大小确实是可以用worldMapWidth/(2*circleWidth=2)来计算
        float x = gridCoordinate.x;
        float y = gridCoordinate.y;

        // The limit is an integer division, so width 96 with gridRowCount 8 allows x below 12.
        if (x < 0 || x >= worldMapWidth / gridRowCount)
        {
            return true;
        }

        if (y < 0 || y >= worldMapHeight / gridColCount)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 这里应该传gridRowCount（8X6重复的数），因为地图可以平铺出去
    /// </summary>
    public static Vector2 Tile2Grid(Vector2 tileCoordinate)
    {
        Vector2 gridCoordinate = Vector2.zero;
        // Float division keeps the fraction: tile (10,7) with an 8 by 6 grid gives (1.25, 1.1667),
        // while the int overload below truncates to (1,1).
        gridCoordinate.x = (tileCoordinate.x / gridRowCount);
        gridCoordinate.y = (tileCoordinate.y / gridColCount);
        return gridCoordinate;
    }

    public static Vector2 Tile2Grid(int tileX, int tileY)
    {
        Vector2 gridCoordinate = Vector2.zero;
        gridCoordinate.x = (tileX / gridRowCount);
        gridCoordinate.y = (tileY / gridColCount);
        return gridCoordinate;
    }

    public static Vector2 Grid2Tile(Vector2 gridCoordinate)
    {
        Vector2 tileCoordinate = Vector2.zero;
        tileCoordinate.x = (gridCoordinate.x * gridRowCount);
        tileCoordinate.y = (gridCoordinate.y * gridColCount);
        return tileCoordinate;
    }

    #endregion

    #region 坐标变换

    /// <summary>
    /// tile到world的坐标变换
    /// </summary>
    /// <param name="tileCoordinate">Tile coordinate.</param>
    public static Vector2 Tile2World(Vector2 tileCoordinate)
    {
        // Offsets by circleWidth, then projects onto an isometric diamond: world x follows tile x
        // minus tile y, and world y falls as their sum grows. Example: with tileWidth 2,
        // tileHeight 1 and circleWidth 2, tile (0,0) gives (0,-2).
        tileCoordinate.x += circleWidth;
        tileCoordinate.y += circleWidth;
        Vector2 worldPos = Vector2.zero;
        worldPos.x = (tileCoordinate.x - tileCoordinate.y) * (float)tileWidth / 2;
        worldPos.y = -(tileCoordinate.x + tileCoordinate.y) * (float)tileHeight / 2;
        return worldPos;
    }

    // world到tile的坐标变换，注意！返回的坐标y值是负数的
    public static Vector2 World2Tile(Vector2 worldPoint2D)
    {
        Vector2 tileTile = Vector2.zero;
        float fTileWidth = (float)tileWidth;
        float fTileHeight = (float)tileHeight;
        // Inverse of Tile2World: (0,-2) gives (2,2), then (0,0) after removing circleWidth. The
        // int casts truncate toward zero, not down.
        tileTile.x = (int)(worldPoint2D.x / fTileWidth - worldPoint2D.y / fTileHeight);
        tileTile.y = -(int)(worldPoint2D.x / fTileWidth + worldPoint2D.y / fTileHeight);
        tileTile.x -= circleWidth;
        tileTile.y -= circleWidth;
        return tileTile;
    }

    public static Vector2 World2Tilef(Vector2 worldPoint2D)
    {
        Vector2 tileTile = Vector2.zero;
        float fTileWidth = (float)tileWidth;
        float fTileHeight = (float)tileHeight;
        // Same as World2Tile without truncation, giving fractional tile positions.
        tileTile.x = (worldPoint2D.x / fTileWidth - worldPoint2D.y / fTileHeight);
        tileTile.y = -(worldPoint2D.x / fTileWidth + worldPoint2D.y / fTileHeight);
        tileTile.x -= circleWidth;
        tileTile.y -= circleWidth;
        return tileTile;
    }

    /// 这里应该传gridRowCount（每次Grid8X6重复多少个tile），因为地图可以平铺出去
    public static Vector2 Grid2World(Vector2 gridCoordinate)
    {
        // The circleWidth offset is scaled by gridRowCount on both axes. The same diamond
        // projection is then applied with the half grid sizes from ATiledMap.Grid.
        gridCoordinate.x += (float)circleWidth / (float)gridRowCount;
        gridCoordinate.y += (float)circleWidth / (float)gridRowCount;

        Vector2 worldPos = Vector2.zero;
        worldPos.x = (gridCoordinate.x - gridCoordinate.y)*ATiledMap.Grid.gridWidthHalf;
        worldPos.y = -(gridCoordinate.x + gridCoordinate.y) * ATiledMap.Grid.gridHeightHalf;
        return worldPos;
    }

    // world到grid的坐标变换，注意！返回的坐标y值是负数的
    public static Vector2 World2Grid(Vector2 worldPoint2D)
    {
        Vector2 tileTile = Vector2.zero;
        // Reuses the tile inverse with cells gridRowCount tiles wide and gridColCount tiles tall;
        // unlike World2Tile, no circleWidth offset is removed.
        float fTileWidth = (float)tileWidth * gridRowCount;
        float fTileHeight = (float)tileHeight * gridColCount;
        tileTile.x = (int)(worldPoint2D.x / fTileWidth - worldPoint2D.y / fTileHeight);
        tileTile.y = -(int)(worldPoint2D.x / fTileWidth + worldPoint2D.y / fTileHeight);
        return tileTile;
    }

    public static Vector2 World2Gridf(Vector2 worldPoint2D)
    {
        Vector2 tileTile = Vector2.zero;
        float fTileWidth = (float)tileWidth * gridRowCount;
        float fTileHeight = (float)tileHeight * gridColCount;
        tileTile.x = (worldPoint2D.x / fTileWidth - worldPoint2D.y / fTileHeight);
        tileTile.y = -(worldPoint2D.x / fTileWidth + worldPoint2D.y / fTileHeight);
        return tileTile;
    }

    public static float Tile2WorldDistance(Vector2 tileda, Vector2 tiledb)
    {
        // Measures distance in tile units without projecting; Tile2WorldDistance2 projects both
        // points first.
        return Vector2.Distance(tileda, tiledb);
    }


    public static float Tile2WorldDistance2(Vector2 tileda, Vector2 tiledb)
    {
        Vector2 p1 = Tile2World(tileda);
        Vector2 p2 = Tile2World(tiledb);
        return Vector2.Distance(p1, p2);
    }

    #endregion

    /// <summary>
    /// 设置transform的朝向. 2D 本地坐标
    /// @根据游戏资源配置规则, 不用乘以或除以90, 已经调整好了箭头方向
    /// </summary>
    public static float SetDirection(this Transform transform, Vector2 direction)
    {
        // Cosine of the angle to +x; a zero vector divides by zero and yields NaN.
        float tempX = Vector2.Dot(direction, Vector2.right) / direction.magnitude;
        float radian = Mathf.Acos(tempX);
        float tempAngle = radian * 180 / Mathf.PI;
        // Acos covers only 0..180 degrees, so downward vectors are mirrored: (0,-1) gives 90, then
        // 270.
        if (direction.y < 0)
        {
            tempAngle = 360 - tempAngle;
        }

        transform.localEulerAngles = new Vector3(0, 0, tempAngle);
        // Returns the acos result in radians (0..π), not the final degree angle.
        return radian;
    }

    public static bool IsCoordInRange(Vector2 coord, Vector2 center, int radiusX, int radiusY)
    {
        // Compares flat array positions. Each of the 2*radiusY+1 rows below the top-left corner
        // contributes a run of 2*radiusX+1 positions. Example: with width 100, center (10,10) and
        // radii 1, rows start at 909, 1009 and 1109; (11,10) is 1011, inside 1009..1011, so the
        // result is true.
        var position = Coordinate2Position(coord);
        var topCoord = center - new Vector2(radiusX, radiusY);
        for (int i = 0; i <= 2 * radiusY; i++)
        {
            var headPosition = topCoord + new Vector2(0, i);
            var headPosition2 = Coordinate2Position(headPosition);
            if (Enumerable.Range(headPosition2, 2 * radiusX + 1).Contains(position))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Scratch buffer for the four viewport corners, reused by every call.
    /// </summary>
    static Vector3[] tempV3Arr = new Vector3[4];
    public static void GetMainCameraCorners(ref Vector3[] corners, float extendsx = 0f, float extendsy = 0f, float z = 0f)
    {
        Camera cam = Camera.main;
        Vector3 pos = cam.transform.position;
        float near = cam.nearClipPlane;
        // Viewport corners at the near plane, pushed outward by the extends, in the order
        // bottom-left, bottom-right, top-left, top-right; corners needs at least four elements.
        tempV3Arr[0].Set(-extendsx, -extendsy, near);
        tempV3Arr[1].Set(1f + extendsx, -extendsy, near);
        tempV3Arr[2].Set(-extendsx, 1f + extendsy, near);
        tempV3Arr[3].Set(1f + extendsx, 1f + extendsy, near);

        for (int n = 0; n < tempV3Arr.Length; n++)
        {
            tempV3Arr[n] = cam.ViewportToWorldPoint(tempV3Arr[n]);
            Vector3 dir = tempV3Arr[n] - pos;
            // Extends the ray from the camera through each corner to the plane at z: t = (z -
            // pos.z) / dir.z and point = pos + dir * t.
            corners[n].x = (z - pos.z) * dir.x / dir.z + pos.x;
            corners[n].y = (z - pos.z) * dir.y / dir.z + pos.y;
            corners[n].z = z;

        }
    }

}
