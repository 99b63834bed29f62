/*
 * Handles a redeem-code input view. The use button starts grey and switches to normal or grey
 * whenever editing ends, depending on whether the field is empty. SendCode writes the code to the
 * game socket. StartBegin assigns btn, and the end-edit listener added in Bind reads it only when
 * it fires, so StartBegin must have run before the user finishes editing.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewCodeInputLogic : UIViewDataBind
{
    public static ViewCodeInputLogic instance;
    public InputField inputText;
    public Button btn;
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "name_input":
                inputText = dataBind.GetComponent<InputField>();

                // onEndEdit fires when editing finishes rather than on each keystroke, so the
                // button state updates only after the user leaves the field.
                inputText.onEndEdit.AddListener(str => {
                    if (str != "")
                    {
                        btn.MakeButtonNormal();
                    }
                    else
                    {
                        btn.MakeButtonGrey();
                    }
                });

                break;
            default:
                break;
        }
        // Nothing here needs to wait, so the enumerator ends on its first step.
        yield break;
    }
    public override void StartBegin()
    {
        instance = this;
        btn = GetDataBind("btn_use").GetComponent<Button>();
        btn.MakeButtonGrey();
    }
    /// <summary>
    /// Static, so it can be sent without an open view. Message layout: int32 REDEEM_CODE id, one
    /// byte type, then the code as a 16-bit-prefixed string. The second callback only logs.
    /// </summary>
    public static void SendCode(string code,byte type)
    {
        ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32((int)C2S_MESSAGE.REDEEM_CODE);
            writer.WriteByte(type);
            writer.WriteString16(code);
        }, () =>
        {
            ADebug.Log("code has been send");
        });
    }
    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
