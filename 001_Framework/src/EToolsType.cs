/// <summary>
/// Item.itemType values of tool items.
/// </summary>
public enum EToolsType
{
    //nuclear fuel: speeds up the advanced building cool-down (the nuclear reactor's CONSUME timer)
    TYPE_PROPS_AFTER_ADVANCED_BUILDINGCOOL = 30
}
