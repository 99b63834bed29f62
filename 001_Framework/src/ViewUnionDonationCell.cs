/*
 * Drives one row of the union technology donation list. During binding, Bind, BindModule and
 * FormatString store the row's widgets by key, along with its star objects, its lock text format
 * and its click listeners. FillData then takes a UnionScienceInfo, and Refresh later repaints from
 * that stored info. Both show exactly one of four panels: upgrading, locked, maxed, or stars in
 * progress. The static UpdateEverySecond is a timer callback that reaches the row through the
 * timer's userData, which FillData and Refresh point at this cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewUnionDonationCell : ListViewCell {
  public MyImage scienceBG;
  public MyImage scienceIcon;
  public Text scienceName;
  public Text scienceLevel;
  public Text scienceLockInfo;
  public Button scienceDonationButton;
  public Button scienceCanLevelUpButton;
  public GameObject levelUpPanel;
  public GameObject starPanel;
  public GameObject upgradingPanel;
  public GameObject lockedPanel;
  public GameObject maxPanel;
  public Text scienceCountdown;
  public List<GameObject> starList = new List<GameObject>();
  public UnionScienceInfo science;
  private string lockInfoFormat;

  public override void StartBegin()
  {
    scienceBG = transform.FindChild("bg").GetComponent<MyImage>();
  }

  public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
  {
    switch (dataBind.key)
    {
      case "unlock_button":
        // Clicking the locked-state button only shows a tip for the key
        // union_level_not_enought_to_unlock_tech; no state of the cell is read.
        UnityEngine.Events.UnityAction listener = () =>
        {
          ACommonDialogUtils.Instance.ShowInternationalTip("union_level_not_enought_to_unlock_tech",
            null, null, "联盟等级不够!");
        };
        dataBind.GetComponent<Button>().onClick.AddListener(listener);
        break;
      case "science_icon":
        scienceIcon = dataBind.GetComponent<MyImage>();
        break;

      case "science_name":
        scienceName = dataBind.GetComponent<Text>();
        break;

      case "panel_levelup":
        levelUpPanel = dataBind.gameObject;
        break;

      case "panel_upgrading":
        upgradingPanel = dataBind.gameObject;
        break;

      case "Panel_unlock":
        lockedPanel = dataBind.gameObject;
        break;

      case "Panel_max":
        maxPanel = dataBind.gameObject;
        break;

      case "time_need":
        scienceCountdown = dataBind.GetComponent<Text>();
        break;

      // science_level is also captured in FormatString from the Text component there.
      case "science_level":
        scienceLevel = dataBind.Text;
        break;

      // The stars are the children of the panel's first child, kept in hierarchy order, which is
      // the order FillStar indexes them in; the list is cleared first so that binding again does
      // not append duplicates.
      case "Panel_normal":
        starPanel = dataBind.gameObject;
        Transform starParent = starPanel.transform.GetChild(0);
        starList.Clear();
        for (int index = 0; index < starParent.childCount; index++)
        {
          starList.Add(starParent.GetChild(index).gameObject);
        }
        break;
    }
    yield break;
  }

  public override void BindModule(DataBind dataBind, Button button)
  {
    switch (dataBind.key)
    {
      // The donation and max buttons share one field. A click only records this cell in the static
      // ViewUnionScienceDonationLogic.scienceCell, so that field holds the row clicked last.
      case "btn_science":
      case "btn_max":
        scienceDonationButton = button;
        scienceDonationButton.onClick.AddListener(() =>
        {
          ViewUnionScienceDonationLogic.scienceCell = this;
        });
        break;

      // A click on the research button only records this cell in ViewUnionScienceDonationLogic's
      // counterpart, ViewUnionScienceDonationLogic.scienceCell's sibling field
      // ViewUpgradeUnionScienceLogic.scienceCell.
      case "btn_research":
        scienceCanLevelUpButton = button;
        scienceCanLevelUpButton.onClick.AddListener(() =>
        {
          ViewUpgradeUnionScienceLogic.scienceCell = this;
        });
        break;
    }
  }

  /// <summary>
  /// Every key returns the localized format for its stringID. For lock_level that format is also
  /// cached, so FillData can later insert the required union level into it.
  /// </summary>
  public override string FormatString(DataBind databind)
  {
    switch (databind.key)
    {
      case "lock_level":
        scienceLockInfo = databind.GetComponent<Text>();
        lockInfoFormat = ZaldeVexTools.GetStringContentFormat(databind.stringID);
        break;

      case "science_level":
        scienceLevel = databind.GetComponent<Text>();
        break;
    }
    return ZaldeVexTools.GetStringContentFormat(databind.stringID);
  }

  /// <summary>
  /// Static timer callback that always returns false. The cell arrives through timer.userData, and
  /// its countdown text is written only while the allianceScience_store dialog is open.
  /// </summary>
  public static bool UpdateEverySecond(GameTimer timer)
  {
    if (AUIManager.IsDialogOpen("allianceScience_store"))
    {
      if (timer.userData != null)
      {
        ViewUnionDonationCell donationCell = (ViewUnionDonationCell)timer.userData;
        if (donationCell != null)
        {
          donationCell.scienceCountdown.text = timer.GetTimeFormatString();
        }
      }
    }
    return false;
  }

  public override void FillData(object data, int cellIndex, GameObject adapter)
  {
    if (data == null)
    {
      return;
    }

    science = (UnionScienceInfo)data;

    // Cells are reused across rows, so each fill points the linked timer back at this cell; this
    // lets UpdateEverySecond write this row's countdown.
    if (science.timer != null)
    {
      if (science.timer.linkTimer != null)
      {
        science.timer.linkTimer.userData = this;
      }
    }

    Tech technologyInfo = ADataAtlasManager.GetDataWithTypeById<Tech>(science.id);

    SoldierHelper.SetI18NName(scienceName, technologyInfo.name);
    SoldierHelper.SetName(scienceLevel, string.Format(ZaldeVexTools.GetStringContentFormat("lv3"), science.level));
    SoldierHelper.SetIcon(scienceIcon, technologyInfo.iconId);
    // An upgrade in progress overrides every other state and disables the research button.
    if (science.isLevelUp)
    {
      starPanel.SetActive(false);
      levelUpPanel.SetActive(false);
      maxPanel.SetActive(false);
      lockedPanel.SetActive(false);
      upgradingPanel.SetActive(true);
      scienceCanLevelUpButton.interactable = false;
    }
    else
    {
      // The second ':'-separated piece of the first limitation entry is the required union level.
      // For example, a piece of 5 keeps the tech locked while the union level is 4 or lower.
      string limitationStr = technologyInfo.limitation[0];
      int lockUnionVipLevel = int.Parse(limitationStr.Split(':')[1]);
      if (lockUnionVipLevel > UnionInfo.UserUnion.level)
      {
        lockedPanel.SetActive(true);
        maxPanel.SetActive(false);
        starPanel.SetActive(false);
        levelUpPanel.SetActive(false);
        upgradingPanel.SetActive(false);

        // If FormatString never cached a lock_level format, the label's current text is used as
        // the format.
        scienceLockInfo.text = string.Format(lockInfoFormat ?? scienceLockInfo.text, lockUnionVipLevel);
      }
      else
      {
        // A next-level requirement of 0 counts as max level, which also keeps FillStar from
        // dividing by zero.
        if (science.nextLevelExp == 0)
        {
          maxPanel.SetActive(true);
          lockedPanel.SetActive(false);
          starPanel.SetActive(false);
          upgradingPanel.SetActive(false);
        }
        else
        {
          maxPanel.SetActive(false);
          lockedPanel.SetActive(false);
          starPanel.SetActive(true);
          upgradingPanel.SetActive(false);
          if (science.nextLevelExp != 0)
          {
            FillStar();
          }
          scienceCanLevelUpButton.interactable = true;
        }
      }
    }
  }

  /// <summary>
  /// The completed count is curExp / nextLevelExp, truncated. With curExp 250 and nextLevelExp 100
  /// it is 2, so under starCount 3, stars 0 and 1 show complete, star 2 shows conduct, and the
  /// level-up panel stays hidden. At 300 the count reaches 3 and the panel appears.
  /// </summary>
  private void FillStar()
  {
    int conductingStarCount = (int)(science.curExp / science.nextLevelExp);

    if (conductingStarCount >= science.starCount)
    {
      levelUpPanel.SetActive(true);
    }
    else
    {
      levelUpPanel.SetActive(false);
    }

    int totalFlameCount = Mathf.Min(starList.Count, science.starCount);

    // Clamped so the conduct marker set at the end has a valid index. With 5 stars in the list and
    // a count of 7, stars 0 to 3 show complete and star 4 shows conduct.
    if (conductingStarCount >= starList.Count)
    {
      conductingStarCount = starList.Count - 1;
    }

    for (int starIndex = 0; starIndex < conductingStarCount; starIndex++)
    {
      ZaldeVexTools.FindDeepChild(starList[starIndex].transform, "conduct").gameObject.SetActive(false);
      ZaldeVexTools.FindDeepChild(starList[starIndex].transform, "complete").gameObject.SetActive(true);
    }

    for (int starIndex = conductingStarCount; starIndex < starList.Count; starIndex++)
    {
      ZaldeVexTools.FindDeepChild(starList[starIndex].transform, "conduct").gameObject.SetActive(false);
      ZaldeVexTools.FindDeepChild(starList[starIndex].transform, "complete").gameObject.SetActive(false);
    }

    // Stars at or beyond starCount are hidden, so a list longer than the tech's star count shows
    // only the first starCount stars.
    for (int index = 0; index < starList.Count; index++)
    {
      starList[index].transform.gameObject.SetActive(index < totalFlameCount);
    }

    ZaldeVexTools.FindDeepChild(starList[conductingStarCount].transform, "conduct").gameObject.SetActive(true);
    ZaldeVexTools.FindDeepChild(starList[conductingStarCount].transform, "complete").gameObject.SetActive(false);
  }

  /// <summary>
  /// Applies the same rules as FillData, but to the science stored by the last FillData; the data
  /// argument is not read, so FillData must have run first.
  /// </summary>
  public override void Refresh(object data)
  {
    if (science.timer != null)
    {
      if (science.timer.linkTimer != null)
      {
        science.timer.linkTimer.userData = this;
      }
    }

    Tech technologyInfo = ADataAtlasManager.GetDataWithTypeById<Tech>(science.id);

    SoldierHelper.SetI18NName(scienceName, technologyInfo.name);
    SoldierHelper.SetName(scienceLevel, string.Format(ZaldeVexTools.GetStringContentFormat("lv3"), science.level));
    SoldierHelper.SetIcon(scienceIcon, technologyInfo.iconId);
    if (science.isLevelUp)
    {
      starPanel.SetActive(false);
      levelUpPanel.SetActive(false);
      maxPanel.SetActive(false);
      lockedPanel.SetActive(false);
      upgradingPanel.SetActive(true);
      scienceCanLevelUpButton.interactable = false;
    }
    else
    {
      string limitationStr = technologyInfo.limitation[0];
      int lockUnionVipLevel = int.Parse(limitationStr.Split(':')[1]);
      if (lockUnionVipLevel > UnionInfo.UserUnion.level)
      {
        lockedPanel.SetActive(true);
        maxPanel.SetActive(false);
        starPanel.SetActive(false);
        levelUpPanel.SetActive(false);
        upgradingPanel.SetActive(false);

        scienceLockInfo.text = string.Format(lockInfoFormat ?? scienceLockInfo.text, lockUnionVipLevel);
      }
      else
      {
        if (science.nextLevelExp == 0)
        {
          maxPanel.SetActive(true);
          lockedPanel.SetActive(false);
          starPanel.SetActive(false);
          upgradingPanel.SetActive(false);
        }
        else
        {
          maxPanel.SetActive(false);
          lockedPanel.SetActive(false);
          starPanel.SetActive(true);
          upgradingPanel.SetActive(false);
          if (science.nextLevelExp != 0)
          {
            FillStar();
          }
          scienceCanLevelUpButton.interactable = true;
        }
      }
    }
  }
}
