/// <summary>
/// The two phases of a message: WorldSpace reads it, AllianceSpace updates the screens.
/// </summary>
public enum SpaceType
{
    WorldSpace = 0,
    AllianceSpace = 1
}
