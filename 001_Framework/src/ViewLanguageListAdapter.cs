/*
 * Fills a language-picker list from the Languagelist data table and maps each row's id to a Unity
 * SystemLanguage through a fixed table. Initialize copies the rows out of the dictionary into a
 * list. GetCount reports that list's size, and FillItemData binds one row per cell. The cell whose
 * language equals the current localization language is highlighted, its button is disabled, and
 * its highlight panel is kept in a static field.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ViewLanguageListAdapter : ListViewAdapter
{

    /// <summary>
    /// Static, so it outlives any one adapter. It holds the highlight panel of the last cell that
    /// matched the current language, and nothing here clears it.
    /// </summary>
    public static GameObject currentLanguagePanel;

    public static Dictionary<string, SystemLanguage> languageMapper;
    static ViewLanguageListAdapter()
    {
        // Keys are the string ids of Languagelist rows. A row whose id is missing here makes both
        // lookups in FillItemData throw KeyNotFoundException.
        languageMapper = new Dictionary<string, SystemLanguage>()
        {
            { "1", SystemLanguage.Chinese },
            { "2", SystemLanguage.English },
            { "3", SystemLanguage.French },
            { "4", SystemLanguage.German },
            { "5", SystemLanguage.Japanese },
            { "6", SystemLanguage.Korean },
            { "7", SystemLanguage.Russian },
            { "8", SystemLanguage.Arabic },
            { "9", SystemLanguage.Spanish }
        };
    }

    public Dictionary<string, Languagelist> languageDic = new Dictionary<string, Languagelist>();

    public List<Languagelist> languageList = new List<Languagelist>();

    public override int GetCount()
    {
        return languageList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewLanguageListCellMapper mapper = item.GetComponent<ViewLanguageListCellMapper>();
        mapper.language = languageMapper[languageList[cellindex].id];
        mapper.icon.sprite = ZaldeVexTools.GetSpriteWithIconListId(languageList[cellindex].banner);
        mapper.language_name.text = languageList[cellindex].name;
        // The highlight is switched off first, so a cell filled earlier for the current language
        // does not keep it after being filled with another row.
        mapper.selectPanel.SetActive(false);

        SystemLanguage temp = ALocalizeManager.Instance.CurrentLanguage;
        if (languageMapper[languageList[cellindex].id] == temp)
        {
            mapper.selectPanel.SetActive(true);
            currentLanguagePanel = mapper.selectPanel;

            // The current language's button is disabled, so it cannot be picked a second time.
            mapper.btn.interactable = false;
        }
        else
        {
            mapper.btn.interactable = true;
        }

    }

    public override void Initialize()
    {
        languageDic = ADataAtlasManager.GetDataWithType<Languagelist>();
        // Clearing first stops repeated Initialize calls from adding rows twice. Row order follows
        // the dictionary's enumeration order.
        languageList.Clear();
        foreach (var item in languageDic)
        {
            languageList.Add(item.Value);
        }
    }

}
