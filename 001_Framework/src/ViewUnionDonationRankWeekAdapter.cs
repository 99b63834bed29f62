/*
 * Feeds a list view with the union's members ranked by weekly score, highest first. RefreshList
 * rebuilds and sorts its copy only when the rank view's needRefreshWeek flag is set, then asks the
 * week list view to redraw and clears the flag. FillItemData reads that sorted copy by cell index,
 * so rows follow the ranking order.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using System;
using UnityEngine.UI;
using LitJson;

public class ViewUnionDonationRankWeekAdapter : ListViewAdapter
{
	public List<UnionMemberInfo> donationWeekRankList = new List<UnionMemberInfo>();

	public void OnEnable ()
	{
		RefreshList ();
	}

	public void RefreshList ()
	{
		ViewUnionDonationRankLogic view = ViewUnionDonationRankLogic.Instance;
		if (view.needRefreshWeek) {
			// Sorting a copy leaves the union's shared member list in its own order.
			donationWeekRankList = new List<UnionMemberInfo> (UnionInfo.UserUnion.memberList);
			donationWeekRankList.Sort ((leftMember, rightMember) => {
				return rightMember.scoreWeekly.CompareTo(leftMember.scoreWeekly);
			});
			view.listViewWeek.RefreshData ();
			view.needRefreshWeek = false;
		}
	}

	public override int GetCount ()
	{
		return donationWeekRankList.Count;
	}

	public override void FillItemData (GameObject item, int cellindex)
	{
		ViewUnionDonationRankMapper mapper = item.GetComponent<ViewUnionDonationRankMapper> ();
		mapper.heroName.text = donationWeekRankList [cellindex].name;

		// An iconType of 0 looks up a hero icon through two tables. Any other type leaves the head
		// sprite blank.
		if (donationWeekRankList [cellindex].iconType == 0)
        {
			Heroicon mType = ADataAtlasManager.GetDataWithTypeById<Heroicon> (donationWeekRankList [cellindex].iconID.ToString ());
			Iconlist mIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist> (mType.heroIcon);

			mapper.heroHead.sprite = AResource.LoadSpriteFromPrefab (mIcon.foldername, mIcon.uID);
		} else {
			mapper.heroHead.sprite = null;
		}
		mapper.scienceDonation.text = donationWeekRankList [cellindex].scienceDonationWeekly.ToString ();
		mapper.unionDonation.text = donationWeekRankList [cellindex].scoreWeekly.ToString ();

		mapper.first.SetActive (false);
		mapper.second.SetActive (false);
		mapper.third.SetActive (false);
		mapper.normal.SetActive (false);
		// The first three cells show medal objects. From the fourth cell on, the normal badge
		// shows the one-based rank, so cell 3 reads "4".
		if (cellindex == 0) {
			mapper.first.SetActive (true);
		} else if (cellindex == 1) {
			mapper.second.SetActive (true);
		} else if (cellindex == 2) {
			mapper.third.SetActive (true);
		} else {
			mapper.normal.SetActive (true);
			mapper.transform.GetComponentInChildren<Text> ().text = (cellindex + 1).ToString ();
		}
	}
}
