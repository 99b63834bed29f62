/// <summary>
/// 部队状态（服务器以 Byte 下发）
/// </summary>
public enum TroopState
{
    Free = 0,          //空闲
    Marching = 1,      //行军
    GoBack = 2,        //返回
    Garrison = 3,      //驻防
    Collect = 4,       //采集
    Training = 5,      //训练
    Conscripting = 6,  //征兵中
    Injured = 7,       //受伤
    InBattle = 8,      //战斗中
    Fatigue = 9,       //疲劳
}
