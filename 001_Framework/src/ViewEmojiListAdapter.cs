/*
 * Supplies emoji cells to a list view. Initialize rebuilds the list from the type-1 Emojilist data
 * entries and sorts them. GetCount and FillItemData then read that list by index.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

public class ViewEmojiListAdapter : ListViewAdapter {
    private List<Emojilist> emojiList = new List<Emojilist>();

    public override int GetCount() {
        return emojiList.Count;
    }

    public override void FillItemData(GameObject item, int cellindex) {
        ViewEmojiCellMapper emojiMapper = item.GetComponent<ViewEmojiCellMapper>();
        Emojilist emoji = emojiList[cellindex];
        emojiMapper.id = emoji.id;
        ZaldeVexTools.SetImageSprite(emojiMapper.icon, emoji.foldername, emoji.uID);
    }

    public override void Initialize() {
        emojiList.Clear();
        Dictionary<string, Emojilist> emojiListDic = ADataAtlasManager.GetDataWithType<Emojilist>();
        foreach (var item in emojiListDic) {
            // Entries of any other type are left out of the panel.
            if (item.Value.type == 1 ) {
                emojiList.Add(item.Value);
            }
        }
        // Sorts by the number after the first underscore in uID: "a_3" vs "a_12" gives 3 − 12 =
        // −9, so a_3 comes first. A uID without an underscore makes Split(...)[1] throw. A
        // non-numeric part counts as 0, because TryParse writes 0 over the 999 on failure.
        emojiList.Sort(delegate(Emojilist emoji1, Emojilist emoji2) {
			int index1 = 999;  
            int.TryParse(emoji1.uID.Split('_')[1], out index1);
			int index2 = 999;  
            int.TryParse(emoji2.uID.Split('_')[1], out index2);
			return index1 - index2;
		});
	}
}
