/*
 * Shows the privacy text loaded from config as a single list cell sized to fit it.
 */
using Framework;
using UnityEngine;

public class ViewPrivacyListAdapter : ListViewAdapter
{
	public static ViewPrivacyListAdapter instance;
	public string content = "";

	public int index;

	public override int GetCount()
	{
		// Empty text yields zero cells; any other text yields exactly one.
		if (this.content == "")
		{
			return 0;
		}
		return 1;
	}

	public override void FillItemData(GameObject item, int cellindex)
	{
		ViewGameNoticeTextMapper component = item.GetComponent<ViewGameNoticeTextMapper>();
		RectTransform component2 = component.content.GetComponent<RectTransform>();
		// The label's width is set to the cell width first so that preferredHeight is measured
		// with wrapping at that width; the cell and the label then both take that height.
		component2.sizeDelta = new Vector2(this.listview.cellSize.x, component2.sizeDelta.y);
		component.content.text = this.content;
		this.listview.cellSize = new Vector2(this.listview.cellSize.x, component.content.preferredHeight);
		component2.sizeDelta = new Vector2(component2.sizeDelta.x, component.content.preferredHeight);
		component2.localPosition = new Vector2(component2.sizeDelta.x / 2f, 0f);
	}

	public override void Initialize()
	{
		this.content = TextReadUtils.LoadText("default/config/privacy", ".txt");
	}
}
