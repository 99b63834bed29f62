/*
 * Extension helpers that scan union lists by ID and return the index of the first match, or -1 and
 * false when nothing matches. UnionTask.UnionTaskUpdate uses the UnionTask overload to merge
 * incoming tasks. The last helper picks the highest-level NPC city from a list of city entries
 * using the Npccity data table.
 */
using Framework;
using System.Collections.Generic;

public static class UnionUtility
{
    /// <summary>
    /// Compares id with candidate in list order; an empty list gives false with index -1.
    /// </summary>
    public static bool ContainsID(this List<UnionScienceInfo> unionScienceInfos, string candidate, out int index)
    {
        for (int i = 0; i < unionScienceInfos.Count; i++)
        {
            UnionScienceInfo unionScienceInfo = unionScienceInfos[i];

            if (unionScienceInfo.id == candidate)
            {
                index = i;
                return true;
            }
        }

        index = -1;
        return false;
    }

    public static bool ContainsID(this List<UnionBattleInfo> UnionBattles, string candidate, out int index)
    {
        for (int i = 0; i < UnionBattles.Count; i++)
        {
            UnionBattleInfo battleInfo = UnionBattles[i];

            // Matches on the value returned by GetBattleID rather than on a field.
            if (battleInfo.GetBattleID() == candidate)
            {
                index = i;
                return true;
            }
        }

        index = -1;
        return false;
    }

    public static bool ContainsItem(this List<UnionHelperInfo> unionHelpers, UnionHelperInfo candidate, out int index)
    {
        for (int i = 0; i < unionHelpers.Count; i++)
        {
            UnionHelperInfo info = unionHelpers[i];
            // Equality is by id only, so a different object with the same id counts as contained.
            if (info.id == candidate.id)
            {
                index = i;
                return true;
            }
        }

        index = -1;
        return false;
    }

    public static bool ContainsItem(this List<UnionTask> unionTasks, UnionTask candidate, out int index)
    {
        for (int i = 0; i < unionTasks.Count; i++)
        {
            UnionTask task = unionTasks[i];
            if (task.id == candidate.id)
            {
                index = i;
                return true;
            }
        }

        index = -1;
        return false;
    }

    public static bool ContainsItem(this List<UnionGift> unionGifts, UnionGift candidate, out int index)
    {
        // index is set to -1 up front, so the final return needs no separate assignment.
        index = -1;

        for (int i = 0; i < unionGifts.Count; i++)
        {
            UnionGift unionGift = unionGifts[i];
            if (unionGift.id == candidate.id)
            {
                index = i;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// return true and index if given candidate was contained in List and it had been opened.
    /// return false otherwise.
    /// </summary>
    public static bool ContainsOpenedItem(this List<MemberGotGift> memberGifts, UnionGift candidate, out int index)
    {
        // Returns true for the first entry whose giftId equals candidate.id, whatever its
        // giftState.
        for (int i = 0; i < memberGifts.Count; i++)
        {
            MemberGotGift memberGotGift = memberGifts[i];
            if (memberGotGift.giftId == candidate.id)
            {
                index = i;
                return true;
            }
        }

        index = -1;
        return false;
    }

    /// <summary>
    /// return true and index if given candidate was contained in List and it just cleared not opened.
    /// return false otherwise.
    /// </summary>
    public static bool ContainsClearedItem(this List<MemberGotGift> memberGotGifts, UnionGift candidate, out int index)
    {
        for (int i = 0; i < memberGotGifts.Count; i++)
        {
            MemberGotGift memberGotGift = memberGotGifts[i];
            if (memberGotGift.giftId == candidate.id)
            {
                // The first entry with a matching ID decides the result. If its state is not
                // Cleared, the search stops with false, even if a later entry with the same ID is
                // Cleared.
                if (memberGotGift.giftState == (byte)UnionGiftState.Cleared)
                {
                    index = i;
                    return true;
                }
                else
                {
                    index = -1;
                    return false;
                }

            }
        }

        index = -1;
        return false;
    }

    /// <summary>
    /// 返回包含所有NPC城市里所有npccity表中idccity数据中的Level最高的那个city的 ID 
    /// </summary>
    public static string GetMaxLevelNPCCityID(this List<KeyValuePair<string, int>> occupiedCities)
    {
        // Looks up each pair's Key in the Npccity table and keeps the first city with a strictly
        // higher level than any seen so far, so ties keep the earlier city. Example: levels 3, 5
        // and 5 give the second entry's ID. An empty list, or levels all at or below 0, returns
        // the initial empty ID.
        string maxLevelNPCCityID = "";
        int tempMaxLevel = 0;

        for (int i = 0; i < occupiedCities.Count; i++)
        {
            var pair = occupiedCities[i];
            Npccity npccity = ADataAtlasManager.GetDataWithTypeById<Npccity>(pair.Key);
            ADebug.Assert(npccity != null, "Npccity表里找不到该城市");

            if (npccity.level > tempMaxLevel)
            {
                tempMaxLevel = npccity.level;
                maxLevelNPCCityID = pair.Key;
            }
        }

        return maxLevelNPCCityID;
    }
}
