/// <summary>
/// World request ids (the reply has the id of the request).
/// </summary>
public enum WorldMessageID
{
    SC_WORLD_CITY_ResetBlock = 64
}
