/// <summary>
/// The kind of bubble that ATargetPickManager puts over a building or a city object.
/// </summary>
public enum PickType
{
    normal = 0,
    onlineReward = 1
}
