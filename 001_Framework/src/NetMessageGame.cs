/// <summary>
/// Request ids of the account and head messages.
/// </summary>
public enum NetMessageGame
{
    NET_IAMGE_CHANGE = 58,
    NET_WEBSITE_SIGN_PERWRD = 313,
    NET_WEBSITE_WEIXIN_SIGN = 314
}
