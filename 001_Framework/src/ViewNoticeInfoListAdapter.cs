using Facebook.MiniJSON;
using Framework;
using UnityEngine;
using DG.Tweening;


public class ViewNoticeInfoListAdapter : Framework.ListViewAdapter
{
	public static ViewNoticeInfoListAdapter instance = null;

	public int index = 0;


	public string content;
	/// <summary>
	/// Shows at most one cell, which holds the notice picked by index; an empty news list shows no
	/// cells.
	/// </summary>
	public override int GetCount ()
	{
		if (ViewGameNoticeLogic.noticeText.textNews.Count == 0)
		{
			return 0;
		}
		else
		{
			return 1;
		}
	}
    public override void FillItemData(GameObject item, int cellindex)
    {
        var mapper = item.GetComponent<ViewGameNoticeTextMapper>();
        RectTransform rectTransform = mapper.content.GetComponent<RectTransform>();
        // The width is set before the text so that preferredHeight below is measured at this
        // width, 60 less than the cell.
        rectTransform.sizeDelta = new Vector2(listview.cellSize.x - 60, rectTransform.sizeDelta.y);
        mapper.content.text = content;
        // The cell height follows the text plus 180, so text 400 high gives a cell 580 high.
        listview.cellSize = new Vector2(listview.cellSize.x, mapper.content.preferredHeight + 180);
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, mapper.content.preferredHeight);
	}

    public override void Initialize() {
        instance = this;
        // An index past the end of the list gives empty text instead of throwing.
        if (ViewGameNoticeLogic.noticeText.textNews.Count > index)
        {
            content = ViewGameNoticeLogic.noticeText.textNews[index].content;
        }
        else
        {
            content = "";
        }
    }
}
