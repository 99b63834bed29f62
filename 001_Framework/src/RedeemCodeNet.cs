/*
 * Turns the server's redeem-code result into a localized tip. The phase-0 handler stores the
 * result byte, and the phase-1 handler shows the matching tip.
 */
using Framework;

/// <summary>
/// 兑换码（308）的回复：Byte 结果（0 已兑换，礼物随物品推送到背包；1 无效；2 已用过），以提示显示
/// </summary>
public static class RedeemCodeNet
{
    /// <summary>
    /// Indexed by the result byte: 0 gives code_redeemed, 1 gives code_unknown, 2 gives code_used.
    /// </summary>
    static string[] tips = { "code_redeemed", "code_unknown", "code_used" };
    /// <summary>
    /// Shared between the two handlers, so the read must run before the display for each message.
    /// </summary>
    static byte result;

    [Net(0, 0, (int)C2S_MESSAGE.REDEEM_CODE)]
    static void ReadRedeemCode(NetStream reader)
    {
        result = reader.ReadByte();
    }

    [Net(0, 1, (int)C2S_MESSAGE.REDEEM_CODE)]
    static void OnRedeemCode()
    {
        ACommonDialogUtils.Instance.ShowInternationalTip(tips[result]);
    }
}
