/*
 * Shows the player's red-packet record: the total gold received, the total gold sent, and up to
 * four sent packets, each with its name and a button. Bind stores the text fields, panels and name
 * labels by key. BindModule gives a slot's button a click handler only if a packet exists for that
 * slot. StartEnd then fills in the totals and turns on one panel for each of the first four
 * entries in sendedRedpacket. Clicking a slot writes the chosen packet id and a look-record flag
 * into static fields on AChatManager.
 */
using Framework;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class ViewRedPSendRecordLogic :UIViewDataBind
{

	public Text getGoldNum;
	public Text sendGoldNum;
	/// <summary>
	/// Slot i matches the keys panel_redpacketN, redpacketnameN and btn_seeinfoN, where N is i+1.
	/// StartEnd never touches panels past the packet count, so they keep their scene state.
	/// </summary>
	public GameObject[] rp = new GameObject[4];
	public Text[] rpName = new Text[4];
	
	public override void BindModule (DataBind dataBind, Button button)
	{
		switch (dataBind.key) {
		case "btn_seeinfo1":
			// The count is checked when the button is bound, not when it is clicked. If the list
			// holds only one packet at bind time, buttons 2 to 4 get no handler at all. The
			// handler reads the list again at click time, using a fixed index.
			if(ANetModulesDataAtlas.userRedpacket.sendedRedpacket.Count > 0)
			{
				button.onClick.AddListener(delegate {
					AChatManager.currentRPId = ANetModulesDataAtlas.userRedpacket.sendedRedpacket[0].redpacketId;
					AChatManager.isLookRecord = true;
				});
			}
			break;
		case "btn_seeinfo2":
			if(ANetModulesDataAtlas.userRedpacket.sendedRedpacket.Count > 1)
			{
				button.onClick.AddListener(delegate {
					AChatManager.currentRPId = ANetModulesDataAtlas.userRedpacket.sendedRedpacket[1].redpacketId;
					AChatManager.isLookRecord = true;
				});
			}
			break;
		case "btn_seeinfo3":
			if(ANetModulesDataAtlas.userRedpacket.sendedRedpacket.Count > 2)
			{
				button.onClick.AddListener(delegate {
					AChatManager.currentRPId = ANetModulesDataAtlas.userRedpacket.sendedRedpacket[2].redpacketId;
					AChatManager.isLookRecord = true;
				});
			}
			break;
		case "btn_seeinfo4":
			if(ANetModulesDataAtlas.userRedpacket.sendedRedpacket.Count > 3)
			{
				button.onClick.AddListener(delegate {
					AChatManager.currentRPId = ANetModulesDataAtlas.userRedpacket.sendedRedpacket[3].redpacketId;
					AChatManager.isLookRecord = true;
				});
			}
			break;
		}
	}

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
		case "allgoldgetnum":
			getGoldNum = dataBind.GetComponent<Text>();
			break;
		case "allgoldsendnum":
			sendGoldNum = dataBind.GetComponent<Text>();
			break;
		case "panel_redpacket1":
			rp[0] = dataBind.gameObject;
			break;
		case "panel_redpacket2":
			rp[1] = dataBind.gameObject;
			break;
		case "panel_redpacket3":
			rp[2] = dataBind.gameObject;
			break;
		case "panel_redpacket4":
			rp[3] = dataBind.gameObject;
			break;
		case "redpacketname1":
			rpName[0] = dataBind.GetComponent<Text>();
			break;
		case "redpacketname2":
			rpName[1] = dataBind.GetComponent<Text>();
			break;
		case "redpacketname3":
			rpName[2] = dataBind.GetComponent<Text>();
			break;
		case "redpacketname4":
			rpName[3] = dataBind.GetComponent<Text>();
			break;
		}
		yield break;
	}

	public override void StartBegin ()
	{
		base.StartBegin ();
	}

	public override void StartEnd ()
	{
		// Assumes Bind has already set getGoldNum and sendGoldNum.
		getGoldNum.text = ANetModulesDataAtlas.userRedpacket.cumulativeGotGold.ToString ();
		sendGoldNum.text = ANetModulesDataAtlas.userRedpacket.cumulativeSendGold.ToString ();
		// The bound is min(count, 4). With 6 sent packets, slots 0 to 3 are filled. With 2
		// packets, only slots 0 and 1 are filled.
		for (int i = 0; i < (ANetModulesDataAtlas.userRedpacket.sendedRedpacket.Count < 4 ? ANetModulesDataAtlas.userRedpacket.sendedRedpacket.Count : 4); i++) {
			EasyRedpacket redpacket = ANetModulesDataAtlas.userRedpacket.sendedRedpacket[i];
			rp[i].SetActive(true);
			// Looks up the item by the packet's itemId, and the item's name passes through
			// GetStringContentFormat before it is shown.
			Item item = ADataAtlasManager.GetDataWithTypeById<Item> (redpacket.itemId);
			rpName [i].text = ZaldeVexTools.GetStringContentFormat (item.itemName);
		}
	}
}
