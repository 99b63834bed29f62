/*
 * Feeds union members to a list view in one of two layouts chosen by rank. Below 5, every row
 * shows two members side by side with prefab 0. At 5 or more, row 0 uses prefab 2 and each later
 * row shows one member with prefab 1. FillItemData fills whichever mapper component the row
 * carries. Clicking a paired member stores it in shared static selection state on
 * ANetModulesDataAtlas. Set rank and unionMembers before the list view asks for counts.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ViewUnionMembersMinorAdapter : ListViewAdapter
{
	public int rank = 0;
	public List<UnionMemberInfo> unionMembers = new List<UnionMemberInfo> ();

	public override void Initialize ()
	{
		// Gets the outer ScrollRect through the ViewUnionMembersLogic singleton, so that instance
		// and its list view must already exist.
		var parentScroll = ViewUnionMembersLogic.Instance.listViewInstance.transform.parent.GetComponent<ScrollRect> ();
		transform.parent.GetComponent<VHScrollRect> ().parentScroll = parentScroll;
	}

	public override int GetCount ()
	{
		if (rank < 5) {
			// Without this guard an empty list would give (0 - 1) / 2 + 1 = 1 row, because integer
			// division truncates -1 / 2 to 0.
			if (unionMembers.Count == 0) {
				return 0;
			} else {
				// Rounds up to pairs: 5 members give 4 / 2 + 1 = 3 rows.
				return (unionMembers.Count - 1) / 2 + 1;
			}
		} else {
			// One extra row for index 0, so 5 members give 6 rows.
			return unionMembers.Count + 1;
		}
	}

	/// <summary>
	/// Gets the cell prefab index.
	/// 决定使用ListView中的哪个预设
	/// </summary>
	/// <param name="index">Index.</param>
	public override int GetCellPrefabIndex (int index)
	{
		if (rank < 5) {
			return 0;
		} else {
			if (index == 0) {
				return 2;
			} else {
				return 1;
			}
		}
	}

	public override void FillItemData (GameObject item, int cellindex)
	{
		var member = item.GetComponent<ViewUnionMembersMapperPlus> ();
		if (member != null) {
			// Row i shows members 2i and 2i + 1, so row 2 shows members 4 and 5. unionMemberInfo
			// ends up holding the right member whenever one exists.
			member.unionMemberInfo = unionMembers [2 * cellindex];
			member.memberNameLeft.text = unionMembers [2 * cellindex].name;
			member.memberFightLeft.text = unionMembers [2 * cellindex].fight.ToString ();
			member.memberDonationLeft.text = unionMembers [2 * cellindex].score.ToString ();
			// Clearing first keeps handlers from piling up when the same cell is filled again.
			member.memberButtonLeft.onClick.RemoveAllListeners ();
			member.memberButtonLeft.onClick.AddListener (delegate {
				ANetModulesDataAtlas.selectedMember = unionMembers [2 * cellindex];
				ANetModulesDataAtlas.selectedJoyID = unionMembers [2 * cellindex].joyId;
				// Picking yourself still records the selection but opens no view.
				if (unionMembers [2 * cellindex].joyId == ANetModulesDataAtlas.userInfo.joyId) {
					return;
				}
				ACustomExpression.ShowView ("allianceMemberInfoView", "default");
			});
			ViewUnionMembersMapperPlus.heroIconLeftMapper [(int)unionMembers [2 * cellindex].iconID].SetActive (true);
			// With an odd count the last row has no partner: for 5 members, row 2 would need index
			// 5, which is not below 5, so the right panel is hidden.
			if (2 * cellindex + 1 < unionMembers.Count) {
				member.panelRight.SetActive (true);
				member.unionMemberInfo = unionMembers [2 * cellindex + 1];
				member.memberNameRight.text = unionMembers [2 * cellindex + 1].name;
				member.memberFightRight.text = unionMembers [2 * cellindex + 1].fight.ToString ();
				member.memberDonationRight.text = unionMembers [2 * cellindex + 1].score.ToString ();
				member.memberButtonRight.onClick.RemoveAllListeners ();
				member.memberButtonRight.onClick.AddListener (delegate {
					ANetModulesDataAtlas.selectedMember = unionMembers [2 * cellindex + 1];
					ANetModulesDataAtlas.selectedJoyID = unionMembers [2 * cellindex + 1].joyId;
					if (unionMembers [2 * cellindex + 1].joyId == ANetModulesDataAtlas.userInfo.joyId) {
						return;
					}
					ACustomExpression.ShowView ("allianceMemberInfoView", "default");
				});
				ViewUnionMembersMapperPlus.heroIconRightMapper [(int)unionMembers [2 * cellindex + 1].iconID].SetActive (true);
			} else {
				member.panelRight.SetActive (false);
			}
		}
		var memberTitle = item.GetComponent<ViewUnionMembersMapper> ();
		if (memberTitle != null) {
			// Row 0 is the prefab-2 row, so row i shows member i - 1.
			memberTitle.unionMemberInfo = unionMembers [cellindex - 1];
			memberTitle.memberName.text = unionMembers [cellindex - 1].name;
			memberTitle.memberFight.text = unionMembers [cellindex - 1].fight.ToString ();
			memberTitle.memberContribution.text = unionMembers [cellindex - 1].score.ToString ();
			// Both branches set the marker, so a reused cell never keeps a stale "me" flag.
			if (ANetModulesDataAtlas.userInfo.joyId == unionMembers [cellindex - 1].joyId) {
				memberTitle.memberIsMe.SetActive (true);
			} else {
				memberTitle.memberIsMe.SetActive (false);
			}
			SoldierHelper.SetName (memberTitle.offline, RATime.ServerTime2OfflineTime (unionMembers [cellindex - 1].lastExitTime));
		}
	}
}
