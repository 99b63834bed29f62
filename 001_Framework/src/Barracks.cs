/*
 * Data-table row for a camp: identity, type, a center point with X/Y range, a count, and paired
 * distribution and probability string lists.
 */
using System.Collections.Generic;
using Framework;
using LitJson;
using Framework;

/// <summary>
/// 营寨类
/// </summary>
public class Barracks : DataBase
{
    public string name;                    //名称
    public string id;
    public int type;
    public int centerX;
    public int centerY;
    public int rangeX;
    public int rangeY;
    public int count;
    public List<string> needDistribution;
    public List<string> needProbavility;
}
