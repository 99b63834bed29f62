/// <summary>
/// Request ids.
/// </summary>
public enum GameMsg
{
    Req_SkillOperate = 315
}
