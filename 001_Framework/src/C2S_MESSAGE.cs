/// <summary>
/// Client request ids.
/// </summary>
public enum C2S_MESSAGE
{
    REDEEM_CODE = 308
}
