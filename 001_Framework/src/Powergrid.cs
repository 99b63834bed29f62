using Framework;
using LitJson;
using UnityEngine;

/// <summary>
/// 电网表
/// </summary>
public class Powergrid : DataBase
{
    public string id;           //id
    /// <summary>
    /// Cap and rate are plain ints, and the table sets their units.
    /// </summary>
    public int powerMax;        //能量上限
    public int pergridpower;    //收益速度
}
