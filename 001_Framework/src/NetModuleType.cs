/// <summary>
/// The game channel (Game) and the two phases of a message (ModuleUnknown reads it, ModuleIdReward updates the screens).
/// </summary>
public enum NetModuleType
{
    Game = 0,
    ModuleUnknown = 0,
    ModuleIdReward = 1
}
