/*
 * Shows the red packet held in AChatManager.currentRedpacket. Bind fills the sender, greeting,
 * claimed count and gold, and attaches the record adapter once. Refresh rebinds every key, then
 * re-initialises the adapter so the list shows the current claimers.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;

/// <summary>
/// 红包记录：发红包的人、祝福语、领取情况与领取名单（名单由 ViewRedPacketRecordAdapter 列出）
/// </summary>
public class ViewRedPacketRecordLogic : UIViewDataBind
{
    public static ViewRedPacketRecordLogic instance;

    private ListView recordList;

    /// <summary>
    /// 正在查看的红包（AChatManager 取来的详情）
    /// </summary>
    public Redpacket currentRP
    {
        // With no packet loaded, a new empty Redpacket is returned, so Bind never reads through
        // null.
        get { return AChatManager.currentRedpacket ?? new Redpacket(); }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        Redpacket rp = currentRP;
        switch (dataBind.key)
        {
            case "user_name":
                dataBind.Text.text = rp.userName;
                break;
            case "greetings":
                dataBind.Text.text = rp.greetings;
                break;
            case "got_num":
                // Example: 3 claimers of a 10-share packet shows as "3/10".
                dataBind.Text.text = rp.gotRoles.Count + "/" + rp.redpacketNum;
                break;
            case "gold_num":
                dataBind.Text.text = rp.redpacketGold.ToString();
                break;
            case "record_list":
                recordList = dataBind.GetComponent<ListView>();
                // The adapter is added only on the first bind, so rebinding does not stack
                // components.
                if (recordList.Adapter == null)
                {
                    recordList.Adapter = recordList.gameObject.AddComponent<ViewRedPacketRecordAdapter>();
                }
                break;
        }
        yield break;
    }

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void Destroy()
    {
        instance = null;
        // Clears the chat manager's record flag when the view closes.
        AChatManager.isLookRecord = false;
    }

    /// <summary>
    /// 红包详情更新后重画
    /// </summary>
    public void Refresh()
    {
        RefreshDataBind();
        // 列表可能在 Bind 之前就已按旧的详情填好
        recordList = GetDataBind("record_list").GetComponent<ListView>();
        if (recordList.Adapter != null)
        {
            recordList.Adapter.Initialize();
            recordList.RefreshData();
        }
    }
}
