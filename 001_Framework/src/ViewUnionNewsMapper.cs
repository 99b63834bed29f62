/*
 * Collects references for a union news row through awake-time binding, matching DataBind keys.
 * These are the three message panels with their info Text, a time panel, and the date and time
 * Texts that ViewUnionNewsAdapter fills.
 */
using Framework;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ViewUnionNewsMapper : ListViewCell
{
	public class UnionNewsPanel
	{
		public GameObject panel;
		public Text info;
		public MyImage icon;
	}
	public UnionNewsPanel[] UnionNewsPanelList;
	// Time		
	public GameObject timePanel;
	public Text date;
	public Text time;

	protected override bool IsBindOnAwake {
		get { return true; }
	}

	protected override bool IsBindOverrited {
		get { return false; }
	}

	public override void Awake ()
	{
		// Three slots matching panel indexes 0 to 2, which BindOnAwake fills. The array is created
		// before base.Awake runs.
		UnionNewsPanelList = new UnionNewsPanel[3];
		base.Awake ();
	}

	public override void BindOnAwake (DataBind dataBind)
	{
		#region 联盟新闻
		switch (dataBind.key) {
			// The slot order is fixed (declaration 0, join 1, fight 2), and ViewUnionNewsAdapter's
			// color-to-panel mapping relies on it.
			case "Panel_Declaration":
				UnionNewsPanelList [0] = new UnionNewsPanel ();
				UnionNewsPanelList [0].panel = dataBind.gameObject;
				UnionNewsPanelList [0].info = dataBind.transform.FindDeepChild ("info").GetComponent<Text> ();
				break;

			case "Panel_join":
				UnionNewsPanelList [1] = new UnionNewsPanel ();
				UnionNewsPanelList [1].panel = dataBind.gameObject;
				UnionNewsPanelList [1].info = dataBind.transform.FindDeepChild ("info").GetComponent<Text> ();
				break;

			case "Panel_fight":
				UnionNewsPanelList [2] = new UnionNewsPanel ();
				UnionNewsPanelList [2].panel = dataBind.gameObject;
				UnionNewsPanelList [2].info = dataBind.transform.FindDeepChild ("info").GetComponent<Text> ();
				break;

			case "Panel_time":
				timePanel = dataBind.gameObject;
				break;

			case "cell_date_news":
				date = dataBind.GetComponent<Text> ();
				break;

			case "time_news_green":
				time = dataBind.GetComponent<Text> ();
				break;

			default:
				break;
		}
		#endregion
	}
}
