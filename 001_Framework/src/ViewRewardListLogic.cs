/*
 * Drives a reward list of up to four slots: each bound icon, panel and count label waits until
 * iconList holds data, then shows the entry at its own position. Bind runs per bound element as a
 * coroutine, so the lists can be assigned after binding starts. iconList and countList are read
 * side by side at the same position. Destroy may open the user level-up display and clears the
 * task-complete flag in CityMapManager before disabling the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewRewardListLogic : UIViewDataBind
{
    /// <summary>
    /// Sprites for the slots in display order; the element at position n feeds the "icon(n+1)" key.
    /// Empty or null means the view is not ready yet.
    /// </summary>
    [NonSerialized]
    public List<Iconlist> iconList;

    /// <summary>
    /// Reward amounts read at the same positions as iconList. A zero amount hides that slot's
    /// panel.
    /// </summary>
    [NonSerialized]
    public List<int> countList;

    public override void StartBegin()
    {
        
    }

    /// <summary>
    /// Each key keeps yielding 0f until iconList is non-null and non-empty, then updates its one
    /// element and ends. Keys not listed fall through to the default case and finish at once.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // If iconList is shorter than the slot number, the icon keeps its prefab sprite.
            case "icon1":
                while (iconList == null || iconList.Count == 0) yield return 0f;
                if (iconList.Count <1) break;
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, iconList[0]);
                break;
            case "icon2":
                while (iconList == null || iconList.Count == 0) yield return 0f;
                if (iconList.Count < 2) break;
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, iconList[1]);
                break;
            case "icon3":
                while (iconList == null || iconList.Count == 0) yield return 0f;
                if (iconList.Count < 3) break;
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, iconList[2]);
                break;
            case "icon4":
                while (iconList == null || iconList.Count == 0) yield return 0f;
                if (iconList.Count < 4) break;
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, iconList[3]);
                break;
            // A panel is shown only when its slot exists and its count is non-zero. With iconList
            // of 2 and countList {5, 0}: panel1 shows, panel2 hides because its count is 0, and
            // panel3 hides because 2 < 3. The && operator stops countList from being read past the
            // icon count.
            case "panel1":
                while (iconList == null || iconList.Count == 0) yield return 0f;
                if (iconList.Count >= 1 && countList[0] != 0)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel2":
                while (iconList == null || iconList.Count == 0) yield return 0f;
                if (iconList.Count >= 2 && countList[1] != 0)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel3":
                while (iconList == null || iconList.Count == 0) yield return 0f;
                if (iconList.Count >= 3 && countList[2] != 0)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel4":
                while (iconList == null || iconList.Count == 0) yield return 0f;
                if (iconList.Count >= 4 && countList[3] != 0)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            // Writes the raw count as text, so a zero count still gets a label even though its
            // panel is hidden.
            case "item1_num":
                while (iconList == null || iconList.Count == 0) yield return 0f;
                if (iconList.Count < 1) break;
                dataBind.Text.text = countList[0].ToString();
                break;
            case "item2_num":
                while (iconList == null || iconList.Count == 0) yield return 0f;
                if (iconList.Count < 2) break;
                dataBind.Text.text = countList[1].ToString();
                break;
            case "item3_num":
                while (iconList == null || iconList.Count == 0) yield return 0f;
                if (iconList.Count < 3) break;
                dataBind.Text.text = countList[2].ToString();
                break;
            case "item4_num":
                while (iconList == null || iconList.Count == 0) yield return 0f;
                if (iconList.Count < 4) break;
                dataBind.Text.text = countList[3].ToString();
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Checks the level-up flag before clearing isCompleteTask, so any pending level-up display
    /// opens as this view closes.
    /// </summary>
    public override void Destroy()
    {
        if (CityMapManager.isUserLevelUp)
        {
            CityMapManager.OpenUserLevelUpShow();
        }

        CityMapManager.isCompleteTask = false;

        this.enabled = false;
    }
}
