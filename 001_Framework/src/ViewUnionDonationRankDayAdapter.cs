/*
 * Supplies rows for the daily donation ranking. RefreshList rebuilds the rows from a copy of the
 * union member list, but only when ViewUnionDonationRankLogic has marked the day list stale, and
 * then clears that flag. It also runs each time the component is enabled. FillItemData writes one
 * row's name, head icon, daily scores and rank badge.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewUnionDonationRankDayAdapter : ListViewAdapter
{
  public List<UnionMemberInfo> donationDayRankList = new List<UnionMemberInfo>();

  public void OnEnable()
  {
    RefreshList();
  }

  public void RefreshList()
  {
    ViewUnionDonationRankLogic v = ViewUnionDonationRankLogic.Instance;
    if (v.needRefreshDay)
    {
      donationDayRankList = new List<UnionMemberInfo>(UnionInfo.UserUnion.memberList);
      donationDayRankList.Sort((UnionMemberInfo leftMember, UnionMemberInfo rightMember) =>
      {
        // Subtracting left from right sorts in descending order: a member with 120 comes before
        // one with 50.
        return (int)rightMember.scoreDaily - (int)leftMember.scoreDaily;
      });
      v.listViewDay.RefreshData(null);
      v.needRefreshDay = false;
    }
  }

  public override int GetCount()
  {
    return donationDayRankList.Count;
  }

  public override void FillItemData(GameObject item, int cellindex)
  {
    ViewUnionDonationRankMapper mapper = item.GetComponent<ViewUnionDonationRankMapper>();
    mapper.heroName.text = donationDayRankList[cellindex].name;

    // Only iconType 0 resolves a head sprite through Heroicon and Iconlist; any other type clears
    // the sprite.
    if (donationDayRankList[cellindex].iconType == 0)
    {
      Heroicon heroIconInfo = ADataAtlasManager.GetDataWithTypeById<
        Heroicon>(donationDayRankList[cellindex].iconID.ToString());

      Iconlist iconInfo = ADataAtlasManager.GetDataWithTypeById<Iconlist>(heroIconInfo.heroIcon);
      mapper.heroHead.sprite = AResource.LoadSpriteFromPrefab(iconInfo.foldername, iconInfo.uID);
    }
    else
    {
      mapper.heroHead.sprite = null;
    }

    mapper.scienceDonation.text = donationDayRankList[cellindex].scienceDonationDaily.ToString();
    mapper.unionDonation.text = donationDayRankList[cellindex].scoreDaily.ToString();

    mapper.first.SetActive(cellindex == 0);
    mapper.second.SetActive(cellindex == 1);
    mapper.third.SetActive(cellindex == 2);
    mapper.normal.SetActive(cellindex > 2);
    // Rows 0 to 2 show the medal panels. From row 3 on, the first Text under the row shows the
    // 1-based rank, so row 3 shows 4.
    if (cellindex == 0)
    {
      mapper.first.SetActive(true);
    }
    else if (cellindex == 1)
    {
      mapper.second.SetActive(true);
    }
    else if (cellindex == 2)
    {
      mapper.third.SetActive(true);
    }
    else
    {
      mapper.normal.SetActive(true);
      mapper.transform.GetComponentInChildren<Text>().text = (cellindex + 1).ToString();
    }
  }
}
