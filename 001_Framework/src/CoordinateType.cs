/// <summary>
/// 收藏坐标的类型（与服务器以 Byte 交换）
/// </summary>
public enum CoordinateType
{
    NONE = 0,
    SIGN = 1,     //标记
    FRIEND = 2,   //朋友
    ENEMY = 3,    //敌人
    OWNER = 4,    //自己的基地/驻地
}
