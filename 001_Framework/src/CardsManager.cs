/*
 * Reads the shared ANetModulesDataAtlas.userArmys dictionary to return a card by id, or null when
 * it is absent, or the ids of cards that hold a given skill.
 */
using System.Collections.Generic;

public class CardsManager
{
	public static Cards GetArmyWithId(string id)
	{
		if (ANetModulesDataAtlas.userArmys.ContainsKey(id))
		{
			return ANetModulesDataAtlas.userArmys[id];
		}
		return null;
	}

	public static List<string> GetArmyIdWithSkillId(string id)
	{
		List<string> list = new List<string>();
		foreach (Cards value in ANetModulesDataAtlas.userArmys.Values)
		{
			foreach (Cards.skillSlot skillSlot in value.skillSlots)
			{
				// A card is added once for each matching slot, so its id can appear more than
				// once.
				if (skillSlot.skillId == id)
				{
					list.Add(value.cardId);
				}
			}
		}
		return list;
	}
}
