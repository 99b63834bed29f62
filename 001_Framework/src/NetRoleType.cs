/// <summary>
/// The two phases of a message: Self reads it, Other updates the screens.
/// </summary>
public enum NetRoleType
{
    Self = 0,
    Other = 1
}
