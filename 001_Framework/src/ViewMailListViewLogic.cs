/*
 * Binds the mail list view's UI pieces by key, then readies the report data and title when the
 * view starts. StartBegin sets the static instance and, when no ViewMailLogic instance exists,
 * refills ViewMailLogic.reportsDict from the chat report messages. StartEnd then picks the title
 * from ViewMailLogic.currentClickReport.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

/**
 * 邮件列表逻辑
 * */
public class ViewMailListViewLogic : UIViewDataBind {
	public static ViewMailListViewLogic instance = null;
	public bool isBatchMode = false;
    private Text title;
    public GameObject textPanel;
    public Text textPanelText;
    public GameObject bottomPanel;
    public Toggle selectToggle;

    /// <summary>
    /// Each DataBind is matched to a field by its key; unmatched keys are ignored and nothing else
    /// is yielded.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "selectToggle":
                this.selectToggle = dataBind.GetComponent<Toggle>();
                break;
            case "Panel_bottom":
                this.bottomPanel = dataBind.gameObject;
                break;
            case "panel_text":
                this.textPanel = dataBind.gameObject;
                break;
            case "text_remind":
                this.textPanelText = dataBind.GetComponent<Text>();
                break;
            case "title":
                this.title = dataBind.GetComponent<Text>();
                break;
        }
        yield break;
    }

    public override void StartBegin()
    {
        ViewMailListViewLogic.instance = this;
        // The refill happens only without a ViewMailLogic instance, keyed by each message's msgId.
        if (null == ViewMailLogic.instance)
        {
            ViewMailLogic.reportsDict.Clear();
            foreach (ChatInfo.Chat item in AChatManager.ReportInfo.chatMsgs)
            {
                ViewMailLogic.reportsDict.Add(item.msgId, item);
            }
        }
    }

    public override void StartEnd()
    {
        // Report kinds other than these two strings leave the title unchanged.
        if (ViewMailLogic.currentClickReport == "MOSTER")
        {
            title.text = RedAlertTools.GetStringContentSafe("enemyReport");
        }else if (ViewMailLogic.currentClickReport == "SCOUT")
        {
            title.text = RedAlertTools.GetStringContentSafe("ZCReport");
        }
        // The select toggle starts off each time the view starts.
        selectToggle.isOn = false;
    }

	public override void OnSpawn (){
        instance = this;
        base.OnSpawn ();
	}

	public override void OnDeSpawn (){
		base.OnDeSpawn ();
		// Cleared after the base despawn so the static reference does not outlive this view.
		instance = null;
	}
}
