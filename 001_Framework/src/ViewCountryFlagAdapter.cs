/*
 * Feeds the country-flag list with one cell per Flag record, leaving out the player's current
 * flag. Each cell gets its id, localized name, icon and a hidden selection marker. The selected id
 * and the visible marker are static, so every cell's click handler and
 * ViewCountryFlagLogic.ChangeFlag share one selection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewCountryFlagAdapter : ListViewAdapter
{
    public static string selectId;

    public static GameObject selectFlag = null;

    private List<Flag> flagList = new List<Flag>();


    public override int GetCount()
    {
        return flagList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewCountryFlagCellMapper mCellMapper = item.GetComponent<ViewCountryFlagCellMapper>();
        mCellMapper.id = flagList[cellindex].id;
        mCellMapper.country_name.text = ZaldeVexTools.GetStringContentFormat(flagList[cellindex].namedesc);
        mCellMapper.select.SetActive(false);
        Sprite sprite = ViewCountryFlagLogic.GetFlag(flagList[cellindex].id);
        if (sprite != null)
        {
            mCellMapper.icon.sprite = sprite;
        }
    }

    public override void Initialize()
    {
        string flagId = ANetModulesDataAtlas.nationalFlag;
        string flagName = ViewCountryFlagLogic.ProcessFlagName(flagId);
        flagList.Clear();
        Dictionary<string, Flag> dict = ADataAtlasManager.GetDataWithType<Flag>();
        foreach(var kv in dict)
        {
            // ProcessFlagName maps an id with no Flag record to tercel, so in that case tercel is
            // the entry skipped here.
            if(kv.Value.id != flagName)
            {
                if(kv.Value.id == "tercel")
                {
                    flagList.Insert(0, kv.Value);
                }
                else
                {
                    flagList.Add(kv.Value);
                }
            }
        }
        if(!dict.ContainsKey(flagName.ToString()))
        {
            flagList.Remove(dict["tercel"]);
        }
        // The final order is ascending nId, whatever the insert order above; for example, nIds 5
        // and 2 give 5 - 2 = 3 > 0, so the record with nId 2 comes first.
        flagList.Sort((f1, f2) => { return f1.nId - f2.nId; });
    }
    /// <summary>
    /// Clears the shared marker so a later list does not start out pointing at an object from this
    /// one.
    /// </summary>
    void OnDestroy()
    {
        selectFlag = null; 
    }
}
