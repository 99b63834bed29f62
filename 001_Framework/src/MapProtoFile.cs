/// <summary>
/// Ids of the map pushes (channel 1).
/// </summary>
public enum MapProtoFile
{
    NPCCity = 10101
}
