using Framework;

/// <summary>
/// 联盟邀请邮件：同意或拒绝当前打开的邀请（邮件正文 JSON 里有 unionId）
/// </summary>
public class ViewAllianceInviteLogic : UIViewDataBind
{
    // CS_UNION_UI sub-command "answer an invitation" (UnionInfo's reply handler already passes 25 through);
    // GameProtocol names none for it.
    public const byte UNION_UI_ANSWER_INVITE = 25;

    /// <summary>
    /// answer：0 同意，1 拒绝。写：Int32 CS_UNION_UI, Byte 25, Byte answer, Int64 unionId
    /// </summary>
    public static void SendAgreeToJoinAlliance(int answer)
    {
        ChatInfo.Chat mail;
        if (!ViewMailLogic.reportsDict.TryGetValue(AChatManager.currentReportId, out mail))
        {
            return;
        }
        SimpleMyJson.JsonNodeObject invitation = SimpleMyJson.Parse(mail.msgText) as SimpleMyJson.JsonNodeObject;
        long unionId;
        if (invitation == null || !invitation.asDict().ContainsKey("unionId") || !long.TryParse(invitation.asDict()["unionId"].AsString(), out unionId))
        {
            return;
        }
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(GameProtocol.CS_UNION_UI);
            writer.WriteByte(UNION_UI_ANSWER_INVITE);
            writer.WriteByte((byte)answer);
            writer.WriteInt64(unionId);
        });
    }
}
