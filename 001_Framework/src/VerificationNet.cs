/*
 * Both messages share one handler pair. The first pass decodes a Verification and stores it under
 * its bindType, replacing any earlier entry for that type. The second pass refreshes the
 * certification view if one is open.
 */
using Framework;

/// <summary>
/// 发验证码（313）和校验（314）的回复：服务器发来该认证的状态（Verification.ReadFromNet，登录时也带上各认证），认证界面随之刷新
/// </summary>
public static class VerificationNet
{
    [Net(0, 0, (int)NetMessageGame.NET_WEBSITE_SIGN_PERWRD)]
    [Net(0, 0, (int)NetMessageGame.NET_WEBSITE_WEIXIN_SIGN)]
    public static void ReadVerification(NetStream reader)
    {
        Verification verification = new Verification();
        verification.ReadFromNet(reader);
        // One entry is kept per bindType, so a new status overwrites the old one.
        ANetModulesDataAtlas.vertifications[verification.bindType] = verification;
    }

    [Net(0, 1, (int)NetMessageGame.NET_WEBSITE_SIGN_PERWRD)]
    [Net(0, 1, (int)NetMessageGame.NET_WEBSITE_WEIXIN_SIGN)]
    static void OnVerification()
    {
        if (ViewCertificationLogic.instance != null)
        {
            ViewCertificationLogic.instance.RefreshView();
        }
    }
}
