/// <summary>
/// Which props the use-props dialog (ViewUsePropsAdapter) lists: the values of ANetModulesDataAtlas.propType
/// that the buttons opening it set (1-2 act on the selected troop, 3-11 on the player).
/// </summary>
public enum EPropType
{
    COMMOND_BATTLE = 1,
    MILKWOOD_COLLECTION = 2,
    REALIZE_CONSTRUCTION = 3,
    ADVANCE_CONSTRUCTION = 4,
    TOOL_VIP_TIME = 5,
    TOOL_VIP_EXPERIENCE = 6,
    UPDATE_CENTER = 7,
    SCIENCE_CENTER = 8,
    COST_COPPER = 9,
    COST_GEM = 10,
    ZOMBIE = 11
}
