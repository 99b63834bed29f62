/// <summary>
/// 成员领取联盟礼物的状态：打开了 / 没打开就清除了
/// </summary>
public enum UnionGiftState : byte
{
    Opened = 0,
    Cleared = 1
}
