/*
 * Base class for an activity's details. It holds the detail screen's cells and a name. ReadFromNet
 * is empty here and reads nothing, so a subclass must override it to decode anything.
 */
using System.Collections.Generic;
using Framework;

/// <summary>
/// 一个活动的详情（按活动类型各有子类），activityCellList 是详情界面的各格
/// </summary>
public class ActivityDetailInfo
{
    public List<ActivityCell> activityCellList = new List<ActivityCell>();
    //  活动名称（活动详情回复里随类型一起发来）
    public string name;

    public virtual void ReadFromNet(NetStream reader)
    {
    }
}
