/// <summary>
/// Ids of the activity pushes (channel 1).
/// </summary>
public enum ProtocoalType
{
    ProC_ActivityRedHintInfo = 10102
}
