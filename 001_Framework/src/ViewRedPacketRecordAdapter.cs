/*
 * Feeds a list view with the players who claimed the current red packet and marks the one who got
 * the most gold. Initialize copies gotRoles from ViewRedPacketRecordLogic.instance.currentRP.
 * GetCount and FillItemData then read that list, so Initialize has to run first.
 */
using Framework;
using UnityEngine;
using System.Collections.Generic;

public class ViewRedPacketRecordAdapter: ListViewAdapter
{
	List<SmallRedpacket> gotRoles = new List<SmallRedpacket>();
	long maxPlayer;
	public override int GetCount()
	{
		return gotRoles.Count;
	}

	public override void FillItemData(GameObject item,int cellindex)
	{
		ViewRedPacketRecordMapper mapper = item.GetComponent<ViewRedPacketRecordMapper>();
		mapper.userName.text = gotRoles[cellindex].name;
		mapper.goldNum.text = gotRoles[cellindex].gotGold.ToString();
		if( maxPlayer == gotRoles[cellindex].uid )
		{
			mapper.bestTag.SetActive(true);
		}else{
			mapper.bestTag.SetActive(false);
		}
	}

	public override void Initialize()
	{
		gotRoles = ViewRedPacketRecordLogic.instance.currentRP.gotRoles;

		int maxGold = 0;
		// Uses a strict greater-than, so on a tie the first claimer keeps the tag. For golds 50,
		// 80, 80, the second entry wins. If no entry beats 0, maxPlayer keeps its earlier value.
		foreach (SmallRedpacket redpacket in gotRoles) {
			if( redpacket.gotGold > maxGold )
			{
				maxGold = redpacket.gotGold;
				maxPlayer = redpacket.uid;
			}
		}
	}
}
