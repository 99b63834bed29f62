/*
 * Drives the dialog for sending a red packet. The player sets a gold amount, a share count and a
 * greeting. Each input field's onEndEdit listener clamps its value into a private count. The plus
 * and minus buttons write new text and then invoke onEndEdit, so they go through the same checks.
 * StartEnd fills in defaults for the current AChatManager.channel. SendRedPacket writes message
 * 159 with the counts. Later, SendRedPacketHandler stores the server's result byte, and
 * SendRedPacketEvent closes the dialogs when that result is 0.
 */
using Framework;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ViewRedPacketSendLogic : UIViewDataBind
{
	const int GOLDMIN = 100;//最小金钱数值
	const int SHAREWORLDMIN = 10;//最小世界分享次数
	const int SHAREUNIONMIN = 10;//最小联盟分享次数

	/// <summary>
	/// Set in StartBegin and OnSpawn and cleared in OnDeSpawn. SendRedPacket reads its counts
	/// through this field.
	/// </summary>
	public static ViewRedPacketSendLogic instance = null;

	public  InputField  goldNum;
	public  InputField  shareNum;
	public  Text  nameOnPacket;
	public  Text  nameLabel;
	public  InputField  desc;//祝词
	public  Text   numLimit;
	public static string itemId; // 刷新时用到的参数
	private static int result; //服务器指示：发包成功or战绩满了失败
	private string descStr = "";
	/// <summary>
	/// Holds the last accepted value. The text in goldNum can differ until onEndEdit runs.
	/// </summary>
	private int goldCount = GOLDMIN;//当前选择世界聊天时选择的奖励数
	private int shareCount = SHAREWORLDMIN;//当前选择世界聊天时选择的分享次数
	private int currentMin = 0;//当前选择的聊天频道对应的分享次数最小值

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key) {
		// A step changes the text and then runs validation. For example, with gold at 100, the
		// minus button gives 90, which is below GOLDMIN, so the field resets to 100.
		case "btn_add1":
			dataBind.GetComponent<Button> ().onClick.AddListener (delegate {
				if (goldNum != null) {
					goldNum.text = (goldCount+10).ToString ();
					goldNum.onEndEdit.Invoke(goldNum.text);
				}
			});
			break;
		case "btn_add2":
			dataBind.GetComponent<Button> ().onClick.AddListener (delegate{
				if (shareNum != null) {
					shareNum.text = (shareCount + 1).ToString();
					shareNum.onEndEdit.Invoke(shareNum.text);
				}
			});
			break;
		case "btn_subtract1":
			dataBind.GetComponent<Button> ().onClick.AddListener (delegate{
				if (goldNum != null) {
					goldNum.text = (goldCount - 10).ToString ();
					goldNum.onEndEdit.Invoke(goldNum.text);
				}
			});
			break;
		case "btn_subtract2":
			dataBind.GetComponent<Button> ().onClick.AddListener (delegate{
				if (shareNum != null) {
					shareNum.text = (shareCount - 1).ToString();
					shareNum.onEndEdit.Invoke(shareNum.text);
				}
			});
			break;
		case "input1":
			goldNum = dataBind.GetComponent<InputField>();
			goldNum.onEndEdit.AddListener((string str)=>{
				int temp;
				if(int.TryParse(str,out temp) && temp >= GOLDMIN )
				{
					goldCount = temp;
				}else{
					goldCount = GOLDMIN;
					goldNum.text = goldCount.ToString();
				}
			});
			break;
		case "input2":
			shareNum = dataBind.GetComponent<InputField>();
			shareNum.onEndEdit.AddListener((string str)=>{
				int temp;
				// A share count is valid only if it is at least currentMin and below goldCount. On
				// the world channel with 100 gold, that means 10 to 99. Anything else falls back
				// to currentMin. Before StartEnd runs, currentMin is 0.
				if(int.TryParse(str,out temp) && temp >= currentMin && temp < goldCount )
				{
					shareCount = temp;
				}else
				{
					shareCount = currentMin;
					shareNum.text = shareCount.ToString();
				}
			});
			break;
		case "inputyouidea":
			desc = dataBind.GetComponent<InputField>();
			// Length comes from ZaldeVexTools.GetStringLength. Going past 30 puts the text back to
			// the last accepted greeting, and the counter only updates on accepted text.
			desc.onValueChanged.AddListener ((string str) => {
				int length = ZaldeVexTools.GetStringLength(str);
				if(length > 30)
				{
					desc.text = descStr;
				}else{
					descStr = desc.text;
					numLimit.text = length.ToString() + "/30";
				}
			});
			desc.text = descStr;
			break;
		case "numlimit":
			numLimit = dataBind.GetComponent<Text> ();
			break;
		case "redpacketname":
			nameOnPacket = dataBind.GetComponent<Text> ();
			break;
		}
		yield break;
	}

	public override void StartBegin ()
	{
		instance = this;
		ANetModulesDataAtlas.currentBuilding = null;
		// Fetched by key here, not in Bind. StartEnd then uses its current text as a format
		// string.
		nameLabel = GetDataBind ("redpacketname2").GetComponent<Text> ();
	}

	public override void StartEnd ()
	{
		Item item = ADataAtlasManager.GetDataWithTypeById<Item> (itemId);
		nameOnPacket.text = ZaldeVexTools.GetStringContentFormat (item.itemName);
		// Fills {0} with the packet name and {1} with "world" for channel 1, or "union" for any
		// other channel.
		nameLabel.text = string.Format (nameLabel.text, nameOnPacket.text, AChatManager.channel == 1 ? ZaldeVexTools.GetStringContentFormat ("world") : ZaldeVexTools.GetStringContentFormat ("union"));
		goldNum.text = GOLDMIN.ToString ();
		shareNum.text = AChatManager.channel == 1 ? SHAREWORLDMIN.ToString () : SHAREUNIONMIN.ToString ();
		currentMin = AChatManager.channel == 1 ? SHAREWORLDMIN : SHAREUNIONMIN;
		desc.text = ZaldeVexTools.GetStringContentFormat (item.itemDescription);
		// Must run after currentMin is set on the line above. Otherwise the default share count
		// would be checked against the old minimum.
		shareNum.onEndEdit.Invoke(shareNum.text);
	}

	public void SendRedPacket()
	{
		// An empty greeting only shows a tip, and nothing is sent.
		if( instance.descStr == "" )
		{
			ACommonDialogUtils.Instance.ShowInternationalTip("RedpackageGreetings_tishiyu", null, null, "");
		}else{
			// Message layout in order: id 159, itemId, channel byte, a zero int64, gold, share
			// count, then the greeting.
			ANetManager.SocketGameSend((NetStream writer) => {
				writer.WriteInt32(159);
				writer.WriteString16(itemId);
				writer.WriteByte(AChatManager.channel);
				writer.WriteInt64(0L);
				writer.WriteInt32(instance.goldCount);
				writer.WriteInt32(instance.shareCount);
				writer.WriteString16(instance.descStr);
			}, delegate(){
				ADebug.Log("SEND_REDPACKET message request has been sent");
			});
		}
	}

	[Net(CallerThread.MainThread,SpaceType.WorldSpace,159)]
	public static void SendRedPacketHandler(NetStream reader)
	{
		// Only stores the result. SendRedPacketEvent acts on it.
		result = (int)reader.ReadByte();
	}

	[Net(CallerThread.MainThread,SpaceType.AllianceSpace,159)]
	public static void SendRedPacketEvent()
	{
		if( result == 0 )
		{
			AUIManager.CloseDialog("chat_emojiView");
			AUIManager.CloseDialog("chat_redpacketSendView");
		}
	}

	public override void OnSpawn ()
	{
		instance = this;
		base.OnSpawn ();
	}

	public override void OnDeSpawn ()
	{
		base.OnDeSpawn ();
		instance = null;
	}
}
