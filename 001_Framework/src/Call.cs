/// <summary>
/// Request ids of the block list.
/// </summary>
public enum Call
{
    BLACK_SHIELD_CANCEL = 310,
    BLACK_SHIELD_ADD = 311
}
