/// <summary>
/// 引导要带玩家去的地方
/// </summary>
public enum MapHandlerType
{
    gotoArmyDetail,
    gotoArmyLvlUp,
    gotoArmyPartLvlUp,
    gotoCityCenter,
    gotoSourceBuilding,
    gotoWelfareCenter,
}
