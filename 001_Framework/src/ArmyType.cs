/// <summary>
/// The army types a skill can be limited to (Skill.armsTypeLimit: "0" = all), as the skill screens show them.
/// (Not ZaldeVexConst.ArmyType, which names the barracks buildings.)
/// </summary>
public enum ArmyType
{
    MatchAll = 0,
    Soldier = 1,
    Light = 2,
    Heavy = 3,
    Air = 4,
    ShowTotal = 5
}
