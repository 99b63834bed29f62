/// <summary>
/// Request ids.
/// </summary>
public enum EProtoIdKey
{
    AUTON_LOADING = 316
}
