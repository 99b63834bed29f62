/// <summary>
/// Message ids of the account services.
/// </summary>
public enum ENetworkMessage8000
{
    READ_EXTERNAL_ARRCOUNTS = 8001
}
