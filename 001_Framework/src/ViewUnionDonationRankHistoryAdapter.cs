/*
 * Supplies rows for the all-time donation ranking, working like the daily adapter but sorted and
 * displayed by scoreRecord and scienceDonationRecord. RefreshList needs
 * ViewUnionDonationRankLogic.Instance to be set, and it rebuilds only while needRefreshHistory is
 * true, clearing that flag afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewUnionDonationRankHistoryAdapter : ListViewAdapter
{
  public List<UnionMemberInfo> donationHistoryRankList = new List<UnionMemberInfo>();

  public void OnEnable()
  {
    RefreshList();
  }

  public void RefreshList()
  {
    ViewUnionDonationRankLogic v = ViewUnionDonationRankLogic.Instance;
    if (v.needRefreshHistory)
    {
      // The member list is copied, so sorting does not reorder UnionInfo's own list.
      donationHistoryRankList = new List<UnionMemberInfo>(UnionInfo.UserUnion.memberList);
      donationHistoryRankList.Sort((UnionMemberInfo leftMember, UnionMemberInfo rightMember) =>
      {
        return (int)rightMember.scoreRecord - (int)leftMember.scoreRecord;
      });
      v.listViewHistory.RefreshData(null);
      v.needRefreshHistory = false;
    }
  }

  public override int GetCount()
  {
    return donationHistoryRankList.Count;
  }

  public override void FillItemData(GameObject item, int cellindex)
  {
    ViewUnionDonationRankMapper mapper = item.GetComponent<ViewUnionDonationRankMapper>();
    mapper.heroName.text = donationHistoryRankList[cellindex].name;

    if (donationHistoryRankList[cellindex].iconType == 0)
    {
      Heroicon heroIconInfo = ADataAtlasManager.GetDataWithTypeById<
        Heroicon>(donationHistoryRankList[cellindex].iconID.ToString());

      Iconlist iconInfo = ADataAtlasManager.GetDataWithTypeById<Iconlist>(heroIconInfo.heroIcon);
      mapper.heroHead.sprite = AResource.LoadSpriteFromPrefab(iconInfo.foldername, iconInfo.uID);
    }
    else
    {
      mapper.heroHead.sprite = null;
    }

    mapper.scienceDonation.text = donationHistoryRankList[cellindex].scienceDonationRecord.ToString();
    mapper.unionDonation.text = donationHistoryRankList[cellindex].scoreRecord.ToString();

    // All four badge panels are cleared first, because a recycled row keeps the badge of the rank
    // it showed before.
    mapper.first.SetActive(false);
    mapper.second.SetActive(false);
    mapper.third.SetActive(false);
    mapper.normal.SetActive(false);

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
      // From the fourth row on, the rank number is cellindex + 1, written into the first Text
      // found under the row.
      mapper.normal.SetActive(true);
      mapper.transform.GetComponentInChildren<Text>().text = (cellindex + 1).ToString();
    }
  }
}
