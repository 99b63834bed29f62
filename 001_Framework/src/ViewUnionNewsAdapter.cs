/*
 * Feeds UnionInfo.unionNewsList into a list view, one row per news record. Each row gets the
 * record's client-side date and time. One of three panels is chosen by the record's color code,
 * and its text is a string template looked up by id and filled with the record's colon-separated
 * parameters. Instance is assigned in Awake, so it stays null until a component has awoken, and
 * the last one to wake replaces it.
 */
using UnityEngine;
using Framework;

public class ViewUnionNewsAdapter : ListViewAdapter
{

	static ViewUnionNewsAdapter instance;

	private ViewUnionNewsAdapter ()
	{
	}

	public static ViewUnionNewsAdapter Instance {
		get {
			return instance;
		}
	}

	public void Awake ()
	{
		instance = this;
	}

	public override int GetCount ()
	{
		return UnionInfo.unionNewsList.Count;
	}

	public override void FillItemData (GameObject item,int cellindex)
	{
		ViewUnionNewsMapper mapper = item.GetComponent<ViewUnionNewsMapper> ();
		UnionRecord news = UnionInfo.unionNewsList [cellindex];
		mapper.cellIndex = cellindex;
		System.DateTime time = ZaldeVexTools.ServerTime2ClientTime (news.time);
		mapper.date.text = time.ToShortDateString ();
		mapper.time.text = time.ToString ("HH:mm");
		
		int panelIndex = 0;
		Stringcontent content = ADataAtlasManager.GetDataWithTypeById<Stringcontent> (news.stringcontentID);
		// If no template exists for the id, the panels and text are left as they were.
		if (content != null) {
			// Color 1 selects panel 2, color 2 selects panel 0, anything else selects panel 1.
			// Only the chosen panel is left active.
			if (news.color == 1) {
				panelIndex = 2;
			} else if (news.color == 2) {
				panelIndex = 0;
			} else {
				panelIndex = 1;
			}

			for (int i = 0; i < mapper.UnionNewsPanelList.Length; i++) {
				if (i != panelIndex) {
					mapper.UnionNewsPanelList [i].panel.SetActive (false);
				} else {
					mapper.UnionNewsPanelList [i].panel.SetActive (true);
				}
			}

            if (content.id == "alliance_raise_rank1")
            {
                // The third parameter is a rank number. It is swapped for its rank name id, for
                // example "x:y:3" becomes rankNameDic[3], and then for that id's localized content
                // if one is found.
                string[] paramsStrs = news.paramsList.Split(':');
                paramsStrs[2] = UnionInfo.UserUnion.rankNameDic[int.Parse(paramsStrs[2])];
                Stringcontent st = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(paramsStrs[2]);
                if (st != null)
                {
                    paramsStrs[2] =st.content;
                }
                string result = string.Format(content.content, paramsStrs);
                // Formatted text goes through GetStringWithDots with a limit of 90.
                mapper.UnionNewsPanelList[panelIndex].info.text = ZaldeVexTools.GetStringWithDots(result, 90);
            }
            else
            {
                string result = string.Format(content.content, news.paramsList.Split(':'));
                mapper.UnionNewsPanelList[panelIndex].info.text = ZaldeVexTools.GetStringWithDots(result, 90);
            }

			
		}
	}	
}
