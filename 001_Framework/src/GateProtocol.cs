/// <summary>
/// The two phases of a gateway message.
/// </summary>
public enum GateProtocol
{
    GATE_TO_CLIENT = 0,
    GATE_TO_CLIENT_RICH_LAYER = 1
}
