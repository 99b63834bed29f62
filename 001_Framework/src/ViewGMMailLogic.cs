/*
 * Sends the typed text as a GM mail over the game socket as message 152, and shows a confirmation
 * when the server reports success. The input listener keeps the shared static content within 200
 * by GetStringLength. SendMessageToGM reads that value and refuses to send when it is empty. The
 * two [Net] handlers split the reply: the first stores the result byte, and the second acts on it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewGMMailLogic : UIViewDataBind
{
	static int SendGmMailResult;
	public static string content = "";

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
			case "InputField_content":
				InputField content = dataBind.GetComponent<InputField>();
				content.onValueChanged.AddListener(delegate (string str)
				{
					if (str.GetStringLength() <= 200)
					{
						ViewGMMailLogic.content = str;
					}
					else
					{
						// Over the limit, the text box is reset to the last accepted value, so the
						// stored content never exceeds 200.
						content.text = ViewGMMailLogic.content;
					}
				});
				break;
			case "InputField_name":
				break;

		}
		yield break;
	}

	public override void StartBegin()
	{
		content = "";
	}

	public static void SendMessageToGM()
	{
		if (content == "")
		{
			AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
			ViewGeneralTipsLogic.Instance.textContent.text = RedAlertTools.GetStringContentSafe("gm_mail_zishubugou");
		}
		else
		{
			ANetManager.SocketGameSend((writer) =>
			{
				writer.WriteInt32(152);
				writer.WriteString16(content);
				writer.WriteString16("andriod_game_hjlm");
			},
			() =>
			{
				ADebug.Log("SendMessageToGM has been send");
			});
		}
    }
	
	[Net(0, 0, 152)]
	public static void SendMessageHandler(NetStream reader)
	{
		ADebug.Log("[GM mail responsed]");
		SendGmMailResult = reader.ReadByte();
	}

	[Net(0, 1, 152)]
	public static void SendMessageHandlerEvent()
	{
		if (SendGmMailResult == 0)
		{
			ACustomExpression.ShowNormalSecondConfirmView(new string[]
			{
				"secondConfirmation_normal",
				"b_close_interface",
				"msg_accept_your_feedback"
			}
			);
		}
    }
}
