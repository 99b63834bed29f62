/*
 * Lays out the friends screen as one list with three header rows. The rows run: header, friends,
 * header, applicants, final header. GetCellType and FillCell both use the same index boundaries,
 * so they must change together. Example with 2 friends and 1 applicant: the count is 6; index 0 is
 * "my_friends", 1–2 are friends, 3 is "friend_request", 4 is the applicant and 5 is
 * "facebook_friends". The static Instance is set in Awake.
 */
using Framework;
using UnityEngine;

public class ViewGameFriendsAdapter : SimpleListViewAdapter
{
	/// <summary>
	/// Null until some instance runs Awake; if several instances awake, the last one wins.
	/// </summary>
	private static ViewGameFriendsAdapter instance;

	public static ViewGameFriendsAdapter Instance
	{
		get { return ViewGameFriendsAdapter.instance; }
	}

	private ViewGameFriendsAdapter()
	{
	}

	protected void Awake()
	{
		instance = this;
	}

	public override int GetCellCount()
	{
		// With both lists empty this returns 3, the same value the general formula gives.
		if (FriendBase.applicants.Count == 0 && FriendBase.friends.Count == 0)
		{
			return 1 + 1 + 1;
		}
		return 1 + 1 + 1 + FriendBase.applicants.Count + FriendBase.friends.Count;
	}

	public override int GetCellType(int cellIndex)
	{
		// Type 0 is a header at one of the three boundary indices, 1 is a friend, 2 is an
		// applicant, and 3 is any index past those ranges.
		if (cellIndex == 0 || cellIndex == FriendBase.friends.Count + 1 || cellIndex == FriendBase.applicants.Count + FriendBase.friends.Count + 1 + 1)
		{
			return 0;
		}
		else if (cellIndex > 0 && cellIndex <= FriendBase.friends.Count)
		{
			return 1;
		}
		else if (cellIndex > FriendBase.friends.Count + 1 && cellIndex <= FriendBase.applicants.Count + FriendBase.friends.Count + 1)
		{
			return 2;
		}
		return 3;
	}

	public override void FillCell(GameObject cell, int cellIndex)
	{
		ListViewCell subview = cell.GetComponent<ListViewCell>();

		if (cellIndex == 0 || cellIndex == FriendBase.friends.Count + 1 || cellIndex == FriendBase.applicants.Count + FriendBase.friends.Count + 1 + 1)
		{
			if (cellIndex == 0)
			{
				subview.FillData("my_friends", cellIndex);
			}
			else if (cellIndex == FriendBase.friends.Count + 1)
			{
				subview.FillData("friend_request", cellIndex);
			}
			else
			{
				subview.FillData("facebook_friends", cellIndex);
			}
		}
		else if (cellIndex > 0 && cellIndex <= FriendBase.friends.Count)
		{
			// Friend rows are the only ones also given the adapter's own GameObject.
			subview.FillData(FriendBase.friends[cellIndex - 1], cellIndex, base.gameObject);
		}
		else if (cellIndex > FriendBase.friends.Count + 1 && cellIndex <= FriendBase.applicants.Count + FriendBase.friends.Count + 1)
		{
			// Subtracting 2 skips the first two headers and friends.Count skips the friends; with
			// 2 friends, index 4 maps to applicants[0].
			subview.FillData(FriendBase.applicants[cellIndex - 2 - FriendBase.friends.Count], cellIndex);
		}
		else
		{
			// Only indices beyond the counted rows reach this branch.
			subview.FillData(null, cellIndex);
		}
	}
}
