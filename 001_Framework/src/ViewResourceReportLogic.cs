/*
 * Binds the resource-report view's text panel and reminder label. When the view starts, it marks
 * report chats of type 8 as read and refreshes the unread-mail count once if any changed.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewResourceReportLogic : UIViewDataBind
{
	public static ViewResourceReportLogic instance;
	public GameObject textPanel;
	public Text textPanelText;

	public override System.Collections.Generic.IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key)
		{
		case "panel_text":
			textPanel=dataBind.gameObject;
			break;
		case "text_remind":
			textPanelText=dataBind.GetComponent<Text>();
			break;
		case "report_list":
			break;
		case "text_locking":
			break;
		}
		yield break;
	}

	public override void StartBegin ()
	{
		instance=this;
	}

	public override void StartEnd ()
	{
		// The unread count is refreshed at most once, and only when at least one chat went from
		// unread to read.
		bool needRefreshRemind=false;

		foreach (ChatInfo.Chat chat in AChatManager.ReportInfo.chatMsgs)
		{
			if (chat.reportType==8)
			{
				if (!chat.isRead)
				{
					chat.isRead=true;

					needRefreshRemind=true;

				}
			}
		}
		if (needRefreshRemind)
		{
			ViewHUDLogic.RefreshMailUnreadNum(true);
		}
	}

	public override void OnSpawn ()
	{
		instance=this;
		base.OnSpawn ();
	}

	public override void OnDeSpawn ()
	{
		base.OnDeSpawn ();
		instance=null;
	}

}
