/*
 * Shows the small and big month-card tiers from ANetModulesDataAtlas.monthCardInfo and exchanges
 * messages 169 (request info), 170 (buy) and 171 (claim reward) with the server. Each reply is
 * handled in two parts. A Net(0, 0, id) method reads a result byte into a static field and, for
 * 169 and 171 when the byte is 0, reloads the card data from the stream. A Net(0, 1, id) method
 * then acts on that stored byte, so it relies on the reader having run first. A successful 169
 * reply opens this dialog, and 170 and 171 replies redraw it through the static instance.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using System.Collections.Generic;

public class ViewMonthCardInfoLogic : UIViewDataBind
{
	/// <summary>
	/// Set in Awake and OnSpawn and cleared in OnDeSpawn; RefreshDialog does nothing while it is
	/// null, so the static reply handlers can call it whether or not this view is spawned.
	/// </summary>
	public static ViewMonthCardInfoLogic instance;

	/// <summary>
	/// Null until StartBegin runs, and Bind and BindModule dereference it without a check, so
	/// StartBegin has to run before any binding.
	/// </summary>
	private MonthCardInfo monthCardInfo;

	// Use this for initialization
	public override void Awake()
	{
		instance = this;
		base.Awake();
	}

	public override void StartBegin()
	{
		//获取月卡产品信息
		monthCardInfo = ANetModulesDataAtlas.monthCardInfo;
	}

	/// <summary>
	/// Only the two claim buttons are handled here: a flag of exactly 1 shows the button normally,
	/// and any other value (0, 2, -1) greys it. Bind repeats the same rule for the same keys.
	/// </summary>
	public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button)
	{
		switch(dataBind.key)
		{
			case "Button_get1":
				if(monthCardInfo.smallCanReceive == 1)
				{
					ZaldeVexTools.MakeButtonNormal(button);
				}
				else
				{
					ZaldeVexTools.MakeButtonGrey(button);
				}
				break;
			case "Button_get2":
				if(monthCardInfo.bigCanReceive == 1)
				{
					ZaldeVexTools.MakeButtonNormal(button);
				}
				else
				{
					ZaldeVexTools.MakeButtonGrey(button);
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Every case finishes synchronously and the method ends with yield break, so the enumerator
	/// yields no values. Keys not listed, and the item_* and text_gettednum* keys, leave their
	/// element as it is.
	/// </summary>
	public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
	{
		switch(dataBind.key)
		{
			case "Button_buy1":
				var btn01 = dataBind.GetComponent<Button>();
				// Listeners are cleared first because RefreshDataBind can run Bind again;
				// otherwise each refresh would add one more handler and a click would open the
				// shop that many times.
				btn01.onClick.RemoveAllListeners();
				btn01.onClick.AddListener(delegate() 
				{
					View view = ADataAtlasManager.GetDataWithTypeById<View>("rechargeShopView");
					Dialog dialog = AUIManager.OpenDialog(view.path + view.uID);
					// Opens the recharge shop dialog and then asks the charge list to jump to the
					// small-card banner; the buy2 case does the same with the big-card banner.
					ListViewForChargesShop.GotoBanner("smallMonthCard");
				});
				break;
			case "Button_buy2":
				var btn02 = dataBind.GetComponent<Button>();
				btn02.onClick.RemoveAllListeners();
				btn02.onClick.AddListener(delegate() 
				{
					View view = ADataAtlasManager.GetDataWithTypeById<View>("rechargeShopView");
					Dialog dialog = AUIManager.OpenDialog(view.path + view.uID);
					ListViewForChargesShop.GotoBanner("bigMonthCard");
				});
				break;
			case "Button_get1":
				// The claim buttons only get their look here; no click listener is attached in
				// this method.
				var btn03 = dataBind.GetComponent<Button>();
				if(monthCardInfo.smallCanReceive == 1)
				{
					ZaldeVexTools.MakeButtonNormal(btn03);
				}
				else
				{
					ZaldeVexTools.MakeButtonGrey(btn03);
				}
				break;
			case "Button_get2":
				var btn04 = dataBind.GetComponent<Button>();
				if(monthCardInfo.bigCanReceive == 1)
				{
					ZaldeVexTools.MakeButtonNormal(btn04);
				}
				else
				{
					ZaldeVexTools.MakeButtonGrey(btn04);
				}
				break;
			case "text_btnbuyinfo1":
				dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(monthCardInfo.smallDesc, monthCardInfo.smallGold.ToString(), monthCardInfo.smallDays.ToString());
				break;
			case "text_btnbuyinfo2":
				dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(monthCardInfo.bigDesc, monthCardInfo.bigGold.ToString(), monthCardInfo.bigDays.ToString());
				break;
			case "text_monthcardname1":
				dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(monthCardInfo.smallName);
				break;
			case "text_monthcardname2":
				dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(monthCardInfo.bigName);
				break;
			case "face_value_1":
				dataBind.Text.text = monthCardInfo.smallGold.ToString();
				break;
			case "face_value_2":
				dataBind.Text.text = monthCardInfo.bigGold.ToString();
				break;
			case "item_bg_1":
				break;
			case "item_bg_2":
				break;
			case "item_icon_1":
				break;
			case "item_icon_2":
				break;
			case "item_num_1":
				break;
			case "item_num_2":
				break;
			case "item_valuable_1":
				break;
			case "item_valuable_2":
				break;
			case "panel_getting_small":
				// The getting and unget panels are exact opposites. For example, smallDays = 5
				// shows panel_getting_small and hides panel_unget_small, and smallDays = 0 does
				// the reverse.
				if(monthCardInfo.smallDays > 0)
				{
					dataBind.gameObject.SetActive(true);
				}
				else
				{
					dataBind.gameObject.SetActive(false);
				}
				break;
			case "panel_unget_small":
				if(monthCardInfo.smallDays > 0)
				{
					dataBind.gameObject.SetActive(false);
				}
				else
				{
					dataBind.gameObject.SetActive(true);
				}
				break;
			case "panel_getting_big":
				if(monthCardInfo.bigDays > 0)
				{
					dataBind.gameObject.SetActive(true);
				}
				else
				{
					dataBind.gameObject.SetActive(false);
				}
				break;
			case "panel_unget_big":
				if(monthCardInfo.bigDays > 0)
				{
					dataBind.gameObject.SetActive(false);
				}
				else
				{
					dataBind.gameObject.SetActive(true);
				}
				break;
			case "text_daynum1":
				// When the day count is 0 or less, the text is not written and keeps whatever it
				// showed before.
				if(monthCardInfo.smallDays > 0)
				{
					dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("severalday",monthCardInfo.smallDays.ToString());
				}
				break;
			case "text_daynum2":
				if(monthCardInfo.bigDays > 0)
				{
					dataBind.Text.text = ZaldeVexTools.GetStringContentFormat("severalday",monthCardInfo.bigDays.ToString());
				}
				break;
			case "text_gettednum1":
				break;
			case "text_gettednum2":
				break;
		}
		yield break;
	}

	//刷新月卡详情界面
	public static void RefreshDialog()
	{
		if(instance != null)
		{
			// StartBegin is called first so that the rebinding reads the card object currently
			// held in the atlas.
			instance.StartBegin();
			instance.RefreshDataBind();
		}
	}

	//请求月卡信息
	public static void GetMonthInfo()
	{
		// The request body is only the id 169; the second delegate just logs.
		ANetManager.SocketGameSend(
			writer => {
				writer.WriteInt32(169);
			},
			delegate()
			{
				ADebug.Log("GetMonthInfo message has been send");
			});
	}

	/// <summary>
	/// Written by GetMonthInfoHandler and read by GetMonthInfoHandlerDoEvent.
	/// </summary>
	private static byte getMonthInfoResult;
	//接受月卡信息
	[Net(0, 0, 169)]
	public static void GetMonthInfoHandler(NetStream reader)
	{
		ADebug.Log("[GetMonthInfo responsed]");
		//解析数据
		getMonthInfoResult = reader.ReadByte();
		// The card payload is read only on result 0; on any other byte the rest of the stream is
		// left unread and the atlas keeps its old data.
		if(getMonthInfoResult == 0)
		{
			ANetModulesDataAtlas.monthCardInfo.ReadFromNet(reader);
		}
	}

    /// <summary>
    ///  数据更新后触发的处理方法
    /// </summary>
	[Net(0, 1, 169)]
	public static void GetMonthInfoHandlerDoEvent(){
		byte result = getMonthInfoResult;
		switch (result) 
		{
		case (byte)0:
			{
				View view = ADataAtlasManager.GetDataWithTypeById<View>("monthCard_infoView");
				// Only a 0 result opens the month-card info view, so sending GetMonthInfo is what
				// leads to this dialog being shown.
				Dialog dialog = AUIManager.OpenDialog(view.path + view.uID);
				break;
			}
		default:
			break;
		}
	}

	/// <summary>
	/// 发送领取云卡奖励消息
	/// </summary>
	public static void ReceiveMonthCardReward(int type)
	{
		ANetManager.SocketGameSend(
			writer => {
				// The body is the id 171 followed by the caller's type as a 32-bit int.
				writer.WriteInt32(171);
				writer.WriteInt32(type);
			},
			delegate()
			{
				ADebug.Log("ReceiveMonthCardReward message has been send");
			});
	}

	private static byte receiveMonthResult;
	//接受领取云卡奖励消息
	[Net(0, 0, 171)]
	public static void ReceiveMonthCardRewardHandler(NetStream reader)
	{
		ADebug.Log("[ReceiveMonthCardReward responsed]");
		//解析数据
		receiveMonthResult = reader.ReadByte();
		if(receiveMonthResult == 0)
		{
			// As with 169, the card data is refreshed only when the result byte is 0.
			ANetModulesDataAtlas.monthCardInfo.ReadFromNet(reader);
		}
	}

    /// <summary>
    ///  数据更新后触发的处理方法
    /// </summary>
	[Net(0, 1, 171)]
	public static void ReceiveMonthCardRewardHandlerDoEvent(){
		byte result = receiveMonthResult;
		switch (result) 
		{
		case (byte)0:
			{
				// On success this redraws the month-card dialog, then the charges shop list if it
				// exists, then the recharge shop view if that dialog is reported open.
				RefreshDialog();
				if(ListViewForChargesShop.instance != null)
				{
					ListViewForChargesShop.instance.RefreshDialog();
				}

				if(AUIManager.IsDialogOpen("rechargeShopView"))
				{
					ADebug.Log("######SHOP_UI_MONEY_BUY");
                    ViewRechargeShopLogicNew.instance.RefreshDialog();
				}
                break;
			}
		default:
			break;
		}
	}

	/// <summary>
	/// 发送购买月卡消息
	/// </summary>
	public static void BuyMonthCard(int type)
	{
		ANetManager.SocketGameSend(
			writer => {
			// The body is the id 170 followed by the type.
			writer.WriteInt32(170);
			writer.WriteInt32(type);
		},
		delegate()
		{
			ADebug.Log("BuyMonthCard message has been send");
		});
	}

	private static byte buyMonthResult;
	//接受购买月卡消息
	[Net(0, 0, 170)]
	public static void BuyMonthCardHandler(NetStream reader)
	{
		ADebug.Log("[BuyMonthCard responsed]");
		//解析数据
		buyMonthResult = reader.ReadByte();
	}

    /// <summary>
    ///  数据更新后触发的处理方法
    /// </summary>
	[Net(0, 1, 170)]
	public static void BuyMonthCardHandlerDoEvent(){
		byte result = buyMonthResult;
		switch (result) 
		{
		case (byte)0:
			{
				RefreshDialog();
				break;
			}
		default:
			break;
		}
	}

	public override void OnSpawn()
	{
		// Reassigned on every spawn, and after base.OnDeSpawn it is reset to null, so the static
		// handlers do not redraw a despawned view.
		instance = this;
		base.OnSpawn();
	}

	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		instance = null;
	}
}
