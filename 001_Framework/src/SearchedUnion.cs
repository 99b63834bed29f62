/*
 * Reads a searched union's level, rank titles and member list, then orders the members for
 * display. Four titles come from the stream as "flag|text" pairs, and the fifth slot is always
 * filled locally with a generic member title. The member list is rebuilt on each read and sorted
 * by rank weight, then score, then fight.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

public class SearchedUnion
{
    public int level;
    public string[] rankTitles = new string[5];
	public List<UnionMemberInfo> lookMemberInfoList = new List<UnionMemberInfo>();

    public void ReadFromNet(NetStream reader)
    {
        level = reader.ReadInt32();
        for (int i = 0; i < 4; i++)
        {
            rankTitles[i] = reader.ReadString16();

			// A flag of "0" means the second part is a string-table key, and the key itself is
			// shown if the lookup finds nothing. Any other flag shows the text as it is.
			string[] content = rankTitles[i].Split(new char[]{'|'});
			if(content[0] == "0")
			{
				Stringcontent data = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(content[1]);
				if(data != null)
				{
					rankTitles[i] = data.content;
				}
				else
				{
					rankTitles[i] = content[1];
				}
			}
			else
			{
				rankTitles[i] = content[1];
			}
        }
        rankTitles[4] = RedAlertTools.GetStringContentSafe("general_member");
        lookMemberInfoList.Clear();
        int userListSize = reader.ReadInt32();
        for (int j = 0; j < userListSize; j++)
        {
            UnionMemberInfo temp = new UnionMemberInfo();
            temp.ReadFromNet(reader);
            lookMemberInfoList.Add(temp);
        }
        // Ranks 1 to 4 become 40001, 30002, 20003 and 10004, and other ranks keep their raw value.
        // The comparer sorts by that weight descending, so for rank 1 against rank 5 it returns 5
        // - 40001 < 0 and rank 1 goes first. Ties fall back to score, then fight, both descending.
        lookMemberInfoList.Sort( (UnionMemberInfo memberA, UnionMemberInfo memberB) =>
        {
            int index1 = memberA.rank;
            if (index1 == 1)
            {
                index1 += 40000;
            }
            else if (index1 == 2)
            {
                index1 += 30000;
            }
            else if (index1 == 3)
            {
                index1 += 20000;
            }
            else if (index1 == 4)
            {
                index1 += 10000;
            }

            int index2 = memberB.rank;
            if (index2 == 1)
            {
                index2 += 40000;
            }
            else if (index2 == 2)
            {
                index2 += 30000;
            }
            else if (index2 == 3)
            {
                index2 += 20000;
            }
            else if (index2 == 4)
            {
                index2 += 10000;
            }

            if (index1 == index2)
            {
                if(memberA.score == memberB.score)
                {
                    return (int)(memberB.fight - memberA.fight);
                } 

                return (int)(memberB.score - memberA.score);
            }
            else
            {
                return (int)(index2 - index1);
            }
        });
    }
}
