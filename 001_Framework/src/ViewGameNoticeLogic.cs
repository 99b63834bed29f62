/*
 * Notice view: the first bind of "notice_list" attaches a ViewNoticeInfoListAdapter to the child
 * ListView, and SetLoginViewUnread stores noticeText.version in PlayerPrefs under
 * noticeReadVersion and saves it.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 游戏公告界面：公告内容在 noticeText 里，列表由 ViewNoticeInfoListAdapter 显示
/// </summary>
public class ViewGameNoticeLogic : UIViewDataBind
{
    public static NoticeText noticeText = new NoticeText();

    const string readVersionKey = "noticeReadVersion";

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "notice_list":
                ListView listView = dataBind.GetComponentInChildren<ListView>();
                // The adapter is added only when none is set, so binding the list again does not
                // add a second component.
                if (listView.Adapter == null)
                {
                    listView.Adapter = listView.gameObject.AddComponent<ViewNoticeInfoListAdapter>();
                }
                break;
        }
        yield break;
    }

    /// <summary>
    /// 看过公告后，把当前公告版本记为已读
    /// </summary>
    public static void SetLoginViewUnread()
    {
        PlayerPrefs.SetString(readVersionKey, noticeText.version);
        PlayerPrefs.Save();
    }
}
