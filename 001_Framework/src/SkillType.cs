/// <summary>
/// The kinds of hero skill points (as TransportStructLib.TransSkillType).
/// </summary>
public enum SkillType
{
    army = 5,
    city = 6
}
