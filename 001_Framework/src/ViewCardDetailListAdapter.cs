/*
 * Feeds the card detail list one row per attribute, all built from prefab 0. Initialize copies
 * ViewCardDetailLogic.currentArmy. FillItemData fills each row's name, icon and help id from three
 * parallel lists and takes its value from that card.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class ViewCardDetailListAdapter : ListViewAdapter
{
	public Cards currentArmy;

	/// <summary>
	/// attributeName, attributeNameIcon and attributeDesc are read at the same index and must keep
	/// the same length and order; GetCount uses attributeName alone.
	/// </summary>
	public static List<string> attributeName = new List<string>
	{
		"statistic_title_arms2", "distance", "defensehp2", "defense2", "defensefire", "tactics", "NewTeamcell_1_pohuai", "NewTeamcell_1_jidong"
	};

	public static List<string> attributeNameIcon = new List<string>
	{
		"soldierAttributes_tag1", "soldierAttributes_tag5", "soldierAttributes_tag7", "soldierAttributes_tag2", "soldierAttributes_tag3", "soldierAttributes_tag8", "soldierAttributes_tag6", "soldierAttributes_tag4"
	};

	public static List<string> attributeDesc = new List<string>
	{
		"Arms_type_tips", "Arms_ATKdistance_tips", "Arms_hp_tips", "Arms_def_tips", "Arms_atk_tips", "Arms_tactics_tips", "Arms_destruction_tips", "Arms_speed_tips"
	};

	public override int GetCount()
	{
		return attributeName.Count;
	}

	public override void FillItemData(GameObject item, int cellindex)
	{
		ViewCardDetailCellMapper component = item.GetComponent<ViewCardDetailCellMapper>();
		component.desc.text = ZaldeVexTools.GetStringContentFormat(attributeName[cellindex]);
		ZaldeVexTools.SetImageSprite(component.icon, attributeNameIcon[cellindex]);
		component.helpStringId = attributeDesc[cellindex];
		// Row 0 shows the localised army type; rows 1 to 7 pick the entry for the card's rank,
		// e.g. row 1 at rank 2 reads army.range[2].
		switch (cellindex)
		{
		case 0:
			component.content.text = ZaldeVexTools.GetStringContentFormat(ZaldeVexConst.typeName[currentArmy.army.armyType]);
			break;
		case 1:
			component.content.text = currentArmy.army.range[currentArmy.cardRank];
			break;
		case 2:
			component.content.text = currentArmy.army.durable[currentArmy.cardRank];
			break;
		case 3:
			component.content.text = currentArmy.army.defense[currentArmy.cardRank];
			break;
		case 4:
			component.content.text = currentArmy.army.firepower[currentArmy.cardRank];
			break;
		case 5:
			component.content.text = currentArmy.army.tacticpower[currentArmy.cardRank];
			break;
		case 6:
			component.content.text = currentArmy.army.damage[currentArmy.cardRank];
			break;
		case 7:
			component.content.text = currentArmy.army.speed[currentArmy.cardRank];
			break;
		}
	}

	public override int GetCellPrefabIndex(int index)
	{
		return 0;
	}

	/// <summary>
	/// FillItemData reads this card, so it must be set before any row is filled.
	/// </summary>
	public override void Initialize()
	{
		currentArmy = ViewCardDetailLogic.currentArmy;
	}
}
