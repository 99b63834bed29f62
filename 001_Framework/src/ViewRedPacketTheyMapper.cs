/*
 * Chat row for a red-packet message from another player. BindModule wires the packet button to
 * store this row's chatInfo in ViewChatLogic.clickChatInfo. It also wires the avatar button to
 * store the speaker's id in selectedJoyID, and keeps the avatar DataBind as iconBtn with its
 * MyImage as vipImage. BindOnAwake caches the alliance, icon, name and VIP fields.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewRedPacketTheyMapper : ViewChatNormalMapper
{

	public override void BindModule(DataBind dataBind, Button button)
	{
		switch (dataBind.key) {
		case "btn_redpacket":
			button.onClick.AddListener (delegate {
				ViewChatLogic.clickChatInfo = this.chatInfo;
			});
			break;
		case "they_icon_btn":
			this.iconBtn = dataBind;
			vipImage = dataBind.MyImage;
			button.onClick.AddListener (delegate {
				ANetModulesDataAtlas.selectedJoyID = this.chatInfo.speakerId;
			});
			break;
		default:
			break;
		}
	}
	
	public override void BindOnAwake(DataBind dataBind)
	{
		switch (dataBind.key) {
		case "they_allianceName":
			alliance = dataBind.GetComponent<Text>();
			break;
		case "they_icon":
			icon = dataBind.GetComponent<MyImage>();
			break;
		case "they_name":
			player_name = dataBind.GetComponent<Text>();
			break;
		case "they_vip":
			vipLv = dataBind.GetComponent<Text>();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Returning true turns on the BindOnAwake path for this row.
	/// </summary>
	protected override bool IsBindOnAwake
	{
		get { return true; }
	}
	
	protected override bool IsBindOverrited{ get { return false; } }
}
