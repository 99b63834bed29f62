/*
 * Holds the widgets of one donation ranking row, each field tagged with a UIBind key. The day and
 * history rank adapters read these fields in FillItemData to fill a row.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewUnionDonationRankMapper : ListViewCell
{
  [UIBind("hero_icon")]
  public MyImage heroHead;
  [UIBind("hero_name")]
  public Text heroName;
  [UIBind("ranking_num")]
  public Text heroRank;
  [UIBind("num_contribute")]
  public Text scienceDonation;
  [UIBind("num_Integral")]
  public Text unionDonation;
  [UIBind("panel_theFirst")]
  public GameObject first;
  [UIBind("panel_theSecond")]
  public GameObject second;
  [UIBind("panel_theThird")]
  public GameObject third;
  [UIBind("panel_other")]
  public GameObject normal;

  protected override bool IsBindOverrited
  {
    get
    {
      return false;
    }
  }
}
