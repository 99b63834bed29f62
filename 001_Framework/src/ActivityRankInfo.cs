/*
 * Parses an activity leaderboard: header strings and the player's own score and rank, then an
 * int32 count followed by that many entries of player name and int64 score. Each entry gets a
 * 1-based position from its order in the stream.
 */
using System.Collections.Generic;
using Framework;

public class ActivityRankInfo
{
	public List<ActivityRankInnerInfo> activityRankInnerInfoList = new List<ActivityRankInnerInfo>();

	public string scoreDesc;
	public string rankDesc;
	public long myScore;
	public int myRank;
	public string desc;

	public virtual void ReadFromNet(NetStream reader)
	{
		scoreDesc = reader.ReadString16();
		rankDesc = reader.ReadString16();
		myScore = reader.ReadInt64();
		myRank = reader.ReadInt32();
		desc = reader.ReadString16();
		int arrySize = reader.ReadInt32();
		// Clearing first makes a repeated read replace the previous list instead of appending to
		// it.
		activityRankInnerInfoList.Clear();
		for (int i = 0; i < arrySize; i++)
		{
			ActivityRankInnerInfo containValue = new ActivityRankInnerInfo();
			containValue.ReadFromNet(reader);
			// The rank is the 1-based position in the stream, so the first entry received becomes
			// rank 1.
			containValue.index = i + 1;
			activityRankInnerInfoList.Add(containValue);
		}
	}
}

public class ActivityRankInnerInfo
{
	public int index;
	public string playerName;
	public long playerScore;

	public virtual void ReadFromNet(NetStream reader)
	{
		playerName = reader.ReadString16();
		playerScore = reader.ReadInt64();
	}
}
