/*
 * List adapter that shows each fbFriends entry, then one extra trailing cell marked as an
 * addition. Awake publishes the component through the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
public class ViewFBFriendsAdapter : Framework.ListViewAdapter
{
    private static ViewFBFriendsAdapter instance;
    private ViewFBFriendsAdapter() { }
    public static ViewFBFriendsAdapter Instance
    {
        get
        {
            return instance;
        }
    }

    public List<FBFriend> fbFriends = new List<FBFriend>();

    protected void Awake()
    {
        instance = this;
    }

    public override int GetCount()
    {
        // The +1 reserves the last index for the addition cell. With 3 friends, indices 0 to 2 are
        // friends and index 3 is the addition.
        return fbFriends.Count+1;
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewFBFriendsCell mapper = item.GetComponent<ViewFBFriendsCell>();

        // The last index is handled before indexing fbFriends, which has no element there.
        if (cellindex == this.GetCount() -1)
        {
            mapper.MarkAsAddition();
            return;
        }

        mapper.Fill(fbFriends[cellindex]);


    }
}
