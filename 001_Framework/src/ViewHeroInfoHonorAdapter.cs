/*
 * Lists every honor wall entry as a badge, with the entries found in the selected union player's
 * medal list moved to the front. Initialize inserts owned entries at index 0, which reverses their
 * dictionary enumeration order, while unowned entries keep that order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewHeroInfoHonorAdapter : ListViewAdapter
{
    Dictionary<string, Honorwall> honersDict = new Dictionary<string, Honorwall>();
    List<Honorwall> honersList = new List<Honorwall>();
    public override int GetCount()
    {
        return honersList.Count;
    }
    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewHeroInfoBadgeCellMapper mapper = item.GetComponent<ViewHeroInfoBadgeCellMapper>();

        // The icon comes from the Task2 record named by the entry's first honorLink; unowned
        // badges are greyed and lose their particles.
        Task2 task = honersList[cellindex].honorLink[0].GetDataWithTypeById<Task2>();
        mapper.icon.sprite = task.iconId.GetSpriteWithIconListId();
        if (!UnionInfo.selectedUnionPlayerInfo.medalList.Contains(honersList[cellindex].id))
        {
            mapper.icon.SetGray(true);
            mapper.particles.SetActive(false);
        }
        else
        {
            mapper.icon.SetGray(false);
            mapper.particles.SetActive(true);
        }
    }

    public override void Initialize()
    {
        honersList.Clear();
        honersDict = ADataAtlasManager.GetDataWithType<Honorwall>();
        foreach (KeyValuePair<string, Honorwall> pair in honersDict)
        {
            if (UnionInfo.selectedUnionPlayerInfo.medalList.Contains(pair.Key))
            {
                honersList.Insert(0, pair.Value);
            }
            else
            {
                honersList.Add(pair.Value);
            }
        }
    }
}
