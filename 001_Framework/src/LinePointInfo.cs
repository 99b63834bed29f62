/*
 * Holds a route point in tile coordinates together with its world position, which both
 * constructors compute through MapTool.Tile2World.
 */
using UnityEngine;
using Framework;

public class LinePointInfo
{
    public Vector2 point;
    public Vector2 worldPoint;
    /// <summary>
    /// 表示世界地图上的直线距离
    /// </summary>
    public float gridDistance;
    /// <summary>
    /// 表示世界坐标系上的距离
    /// </summary>
    public float worldDistance;

    public bool isReSpeed;

    public float useTime;

    public float timeTick;


    public LinePointInfo(Vector2 v2)
    {
        point = v2;
        worldPoint = MapTool.Tile2World(point);
    }

    public LinePointInfo(float x, float y)
    {
        point = new Vector2(x, y);
        worldPoint = MapTool.Tile2World(point);
    }

    public static float operator -(LinePointInfo linea, LinePointInfo lineb)
    {
        // Subtracting two points gives a distance in tile units, not a vector: (0,0) minus (3,4)
        // is 5.
        float subDistance = Vector2.Distance(linea.point, lineb.point);

        return subDistance;

    }

    public static Vector2 GetCenter(LinePointInfo linea, LinePointInfo lineb)
    {
        // This is the midpoint in tile coordinates; for example, (0,0) and (2,4) give (1,2).
        Vector2 center = (linea.point + lineb.point) / 2;

        return center;

    }

    public override string ToString()
    {
        return point.ToString();
    }

}
