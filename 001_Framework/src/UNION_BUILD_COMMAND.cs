/// <summary>
/// Sub-commands of the alliance building request (written as a byte).
/// </summary>
public enum UNION_BUILD_COMMAND
{
    UNION_BUILD_CREATE = 0,
    UNION_BUILD_LEVEL_UP = 1,
    UNION_BUILD_REMOVE = 2,
    UNION_BUILD_CANCEL_REMOVE = 3
}
