/// <summary>
/// 技能状态（服务器以 Byte 下发，同 TransportStructLib.TransSkillState）
/// </summary>
public enum SkillState
{
    normal = 0,     //可用
    CDing = 1,      //冷却中
    effecting = 2,  //生效中
}
