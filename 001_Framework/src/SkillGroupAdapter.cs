/*
 * List adapter that shows skills grouped by army type, with one header per type and its skill ids
 * in rows of four. The army types and their order come from LTSkillManager, and the ids for each
 * type come from the dictionary given to SetDataSource. A type with no dictionary entry gets a
 * header and no rows.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillGroupAdapter : ListViewAdapter
{
    /// <summary>
    /// 数据内容	Key：兵种分类；Value：技能ID列表
    /// </summary>
    private Dictionary<int, List<string>> ShowSkillDict;

    public override int GetCount()
    {
        var armyTypeList = LTSkillManager.Instance.GetArmySkillTypeList();

        return armyTypeList.Count;
    }

    public override int GetChildCount(int mainIndex)
    {
        var armyTypeList = LTSkillManager.Instance.GetArmySkillTypeList();
        if (null == armyTypeList || armyTypeList.Count <= mainIndex)
            return 0;

        var armyType = armyTypeList[mainIndex];
        if (!ShowSkillDict.ContainsKey(armyType))
            return 0;

        int headSize = 4;
        int itemCount = ShowSkillDict[armyType].Count;
        // Rounds up to whole rows of four; for example 10 skills give 2 + 1 = 3 rows.
        return (itemCount / headSize) + ((itemCount % headSize) == 0 ? 0 : 1);
    }

    public override void FillItemData(GameObject item, int mainIndex)
    {
        var armyTypeList = LTSkillManager.Instance.GetArmySkillTypeList();
        if (null == armyTypeList || armyTypeList.Count <= mainIndex)
            return;

        var view = item.GetComponent<SkillCollectionTitleView>();
        view.UpdateUI(armyTypeList[mainIndex]);
    }

    public override void FillMinorItemData(GameObject item, int mainIndex, int cellindex)
    {
        var armyTypeList = LTSkillManager.Instance.GetArmySkillTypeList();
        if (null == armyTypeList || armyTypeList.Count <= mainIndex)
            return;

        var armyType = armyTypeList[mainIndex];
        if (!ShowSkillDict.ContainsKey(armyType))
            return;
        var skillList = ShowSkillDict[armyType];
        var subSkillIdList = new List<string>();

        for (int i = 0; i < 4; i++)
        {
            // Row cellindex takes ids 4*cellindex to 4*cellindex+3; for example row 2 takes 8 to
            // 11, and the last row may hold fewer than four.
            var idx = 4 * cellindex + i;
            if (idx < skillList.Count)
                subSkillIdList.Add(skillList[idx]);
        }

        var view = item.GetComponent<SkillCollectionView>();
        view.UpdateUI(subSkillIdList);
    }

    public void SetDataSource(Dictionary<int, List<string>> dataSource)
    {
        ShowSkillDict = dataSource;
    }

    private List<string> GetSkillCollection(int index)
    {
        int i = 0;
        // Returns the value at the given position in the dictionary's enumeration order, or null
        // when the index is past the end.
        var enumator = ShowSkillDict.GetEnumerator();
        while (enumator.MoveNext())
        {
            if (i == index)
            {
                return enumator.Current.Value;
            }
            i++;
        }

        return null;
    }
}
