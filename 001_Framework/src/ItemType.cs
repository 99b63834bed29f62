/// <summary>
/// Item.itemType values of the items that the general use dialog (ViewGeneraUseLogic) treats apart.
/// (Not ZaldeVexConst.ItemType, which is the kind of a bag item: props, equipment, material, fragment.)
/// </summary>
public enum ItemType
{
    add_resource = 1,
    add_enlargebasechapters = 2,
    add_build_task = 3,
    add_present = 4,
    add_vip_experience = 5,
    add_enlarge_set_queue_capacity = 6,
    add_enlarge_research_queue_capacity = 7,
    add_ResourcesCapacity = 8,
    active_help_user = 9,
    decompose_equipment_again = 10
}
