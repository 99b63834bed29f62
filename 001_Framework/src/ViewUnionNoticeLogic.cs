/*
 * Lets the player write a union-wide mail with a title and a body, and sends it to the server.
 * Bind picks up the two InputFields. SendUnionNotice reads them through the static instance and
 * writes the message id followed by both strings. The two net handlers for that id share the
 * static sendResult: one stores the reply byte, and the other closes the dialog when that byte was
 * 0.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;

/// <summary>
/// 联盟群发邮件（联盟公告）：标题与正文，发给全体成员（成员收到 reportType 2 的邮件，正文为 UnionNotice 的 JSON）
/// </summary>
public class ViewUnionNoticeLogic : UIViewDataBind
{
    // Message id of the alliance mail; the tree names none, the server stand-in uses the same number.
    public const int CS_UNION_NOTICE = 735;

    /// <summary>
    /// Set in Awake and cleared in Destroy; SendUnionNotice does nothing while it is null.
    /// </summary>
    public static ViewUnionNoticeLogic instance;

    private InputField titleInput;
    private InputField contentInput;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "input_title":
                titleInput = dataBind.GetComponent<InputField>();
                break;
            case "input_content":
                contentInput = dataBind.GetComponent<InputField>();
                break;
        }
        yield break;
    }

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void Destroy()
    {
        instance = null;
    }

    /// <summary>
    /// 写：Int32 id, String16 标题, String16 正文；回复：Byte 结果（0 已发出）
    /// </summary>
    public static void SendUnionNotice()
    {
        if (instance == null || instance.titleInput == null || instance.contentInput == null)
        {
            return;
        }
        string title = instance.titleInput.text;
        string content = instance.contentInput.text;
        // An empty title or body sends nothing, and the player is given no message.
        if (string.IsNullOrEmpty(title) || string.IsNullOrEmpty(content))
        {
            return;
        }
        // The lambda captures the two texts read above, so it writes them as they were when this
        // call was made.
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_UNION_NOTICE);
            writer.WriteString16(title);
            writer.WriteString16(content);
        });
    }

    /// <summary>
    /// Shared state between the two handlers: UnionNoticeDoEvent acts on the value
    /// UnionNoticeHandler last stored here.
    /// </summary>
    static byte sendResult;

    [Net(0, NetRoleType.Self, CS_UNION_NOTICE)]
    static void UnionNoticeHandler(NetStream reader)
    {
        sendResult = reader.ReadByte();
    }

    [Net(0, NetRoleType.Other, CS_UNION_NOTICE)]
    static void UnionNoticeDoEvent(NetStream reader)
    {
        // Any non-zero result leaves the dialog open.
        if (sendResult == 0 && instance != null && instance.dialog != null)
        {
            AUIManager.CloseDialog(instance.dialog);
        }
    }
}
