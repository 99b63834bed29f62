/// <summary>
/// Switches of the game's build.
/// </summary>
public static class CommonDev
{
    //changing the head picture costs a "modify_userImage" item or its gold price
    public static bool gameSetting = true;
}
