/// <summary>
/// The channel of the city module's replies (the game channel).
/// </summary>
public enum ModulesType
{
    Module_City = 0
}
