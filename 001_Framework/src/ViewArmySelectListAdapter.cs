/*
 * Supplies the army-selection list with the user's armies, sorted so the army in the clicked troop
 * slot comes first. SetClickData must run before Initialize for that ordering, because the sort
 * reads the static clickCard that SetClickData sets. FillItemData pushes each card into its cell's
 * mapper, and OnDestroy clears clickCard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using UnityEngine;

public class ViewArmySelectListAdapter : ListViewAdapter
{
	private List<Cards> armys = new List<Cards>();

	private static Cards clickCard;

	private static byte clickTroopId;

	private static byte clickTroopSlotId;

	public static void SetClickData(byte troopId, byte troopSlotId)
	{
		ViewArmySelectListAdapter.clickTroopId = troopId;
		ViewArmySelectListAdapter.clickTroopSlotId = troopSlotId;
		// If the troop or the slot is missing, clickCard keeps whatever it held before.
		if (ANetModulesDataAtlas.userTroops.ContainsKey(troopId) && ANetModulesDataAtlas.userTroops[troopId].TroopSlotDict.ContainsKey((int)troopSlotId))
		{
			ViewArmySelectListAdapter.clickCard = CardsManager.GetArmyWithId(ANetModulesDataAtlas.userTroops[troopId].TroopSlotDict[(int)troopSlotId].ArmyId);
		}
	}

	public override int GetCount()
	{
		return this.armys.Count;
	}

	public override void FillItemData(GameObject item, int cellindex)
	{
		ViewArmySelectListCellMapper component = item.GetComponent<ViewArmySelectListCellMapper>();
		Cards cards = this.armys[cellindex];
		component.uiMapper.armyMapper.FillCardUIMapper(cards);
		component.uiMapper.ShowState(cards, component.OnClose);
		// Only cells whose card is in a troop show the name tag.
		if (cards.isInTroop == 1)
		{
			component.troopNamePanel.SetActive(true);
			component.troopName.text = ZaldeVexTools.GetStringContentFormat("");
		}
		else
		{
			component.troopNamePanel.SetActive(false);
		}
	}

	public override void Initialize()
	{
		this.armys = ANetModulesDataAtlas.userArmys.Values.ToList<Cards>();
		// Sorts in descending order by four keys: the isSelf value, then isInTroop, then army
		// rank, then card rank. For example, when the earlier keys are equal, army ranks 3 and 5
		// give a result of 2, which places the rank 5 card first.
		this.armys.Sort(delegate(Cards c1, Cards c2)
		{
			string selfCardId = string.Empty;
			if (ViewArmySelectListAdapter.clickCard != null)
			{
				selfCardId = ViewArmySelectListAdapter.clickCard.cardId;
			}
			int result;
			if (c2.isSelf(selfCardId) == c1.isSelf(selfCardId))
			{
				if (c2.isInTroop == c1.isInTroop)
				{
					if (c2.army.rank == c1.army.rank)
					{
						result = c2.cardRank - c1.cardRank;
					}
					else
					{
						result = c2.army.rank - c1.army.rank;
					}
				}
				else
				{
					result = (int)(c2.isInTroop - c1.isInTroop);
				}
			}
			else
			{
				result = (int)(c2.isSelf(selfCardId) - c1.isSelf(selfCardId));
			}
			return result;
		});
	}

	private void OnDestroy()
	{
		ViewArmySelectListAdapter.clickCard = null;
	}
}
