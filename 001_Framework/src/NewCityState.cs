/// <summary>
/// The state of a union (NPC) city, as the server sends it.
/// </summary>
public enum NewCityState
{
    Locked = 0,
    Open = 1,
    Fighting = 2,
    Occupied = 3
}
