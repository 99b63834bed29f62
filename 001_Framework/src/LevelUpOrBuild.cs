/// <summary>
/// Whether the level-up dialog upgrades a building or builds a new one.
/// </summary>
public enum LevelUpOrBuild
{
    level_up = 0,
    build = 1
}
