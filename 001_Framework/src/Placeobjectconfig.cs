/*
 * Data-table row for a placeable object: id, name, type, X/Y range, needed count, and paired
 * distribution and probability string lists.
 */
using System.Collections.Generic;
using Framework;
using LitJson;
using Framework;

/// <summary>
/// 摆放物件
/// </summary>
public class Placeobjectconfig : DataBase
{
    public string id;
    public string name;                    //名称
    public int nType;
    public int rangeX;
    public int rangeY;
    public int needCount;
    public List<string> needDistribution;
    public List<string> needProbavility;
}
