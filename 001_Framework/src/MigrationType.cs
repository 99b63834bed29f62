/// <summary>
/// How the city is moved: to a picked place (normal) or with the superb migration item.
/// </summary>
public enum MigrationType
{
    Normal = 0,
    Superb = 1
}
