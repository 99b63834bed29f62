/// <summary>
/// The buff an item gives when used: the values of Item.buffList.
/// </summary>
public enum EItemBuff
{
    TYPE_RS_BONUS = 1,
    TYPE_ACTION_CARD_COUNT = 2,
    TYPE_COMMOND_BATTLE_ACTION_ADD = 3,
    TYPE_CD_REDUCE = 4,
    TYPE_UPGRADE_BUILDING_CD_REDUCED = 5,
    TYPE_VIP_DAY = 6,
    TYPE_VIP_POINT = 7,
    TYPE_UPDATE_CENTER_CD_REDUCE = 8,
    TYPE_TECHNOLOGY_CENTER_CD_REDUCE = 9,
    TYPE_STAMINA = 10,
    TYPE_COST_GEM = 11,
    TYPE_ZOMBIE_PERCENT = 12
}
