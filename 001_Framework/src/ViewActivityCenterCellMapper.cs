/*
 * Holds one activity center cell's UI references, filled by UIBind keys. BindOnAwake places the
 * three state tags into tagArray by key. The detail button key also gets a listener that runs
 * clickAction when it is set.
 */
using Framework;
using System;
using UnityEngine;
using UnityEngine.UI;


public class ViewActivityCenterCellMapper : ListViewCell
{
    [UIBind("icon_pic")]
    public MyImage icon;
    [UIBind("activityname")]
    public Text cellName;
    [UIBind("activityinfo")]
    public Text desc;
    [UIBind("time_num")]
    public Text timer;
    [UIBind("time_over")]
    public Text timerDesc;
    [UIBind("num_target")]
    public Text process;
       
    public GameObject[] tagArray;

    [UIBind("panel_timer")]
    public GameObject panelTimer;
    [UIBind("panel_process")]
    public GameObject panelProcess;
    [UIBind("panel_tag")]
    public GameObject panelRewardTip;
    [UIBind("panel_tag2")]
    public GameObject panelHaveReward;
    [UIBind("btn_activity_detail_info")]
    public Button btnGetDetail;

    public Action clickAction;

    protected override bool IsBindOnAwake
    {
        get { return true; }
    }

    protected override bool IsBindOverrited
    {
        get { return false; }
    }

    public override void Awake()
    {
        // Allocated before base.Awake so it is already in place for any binding done inside that
        // call.
        tagArray = new GameObject[3];
        base.Awake();
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        string key = dataBind.key;
        if (key != null && key == "btn_activity_detail_info")
        {
            // clickAction is read at click time, so it can be set or changed after binding.
            button.onClick.AddListener(delegate
            {
                if (clickAction != null)
                {
                    clickAction();
                }
            });
        }
    }

    public override void BindOnAwake(DataBind dataBind)
    {
        string key = dataBind.key;
        if (key != null)
        {
            // The nested checks map tag_notstart, tag_underway and tag_complete to slots 0, 1 and
            // 2, matching the adapter's use of the state value as the index; other keys are
            // ignored.
            if (!(key == "tag_notstart"))
            {
                if (!(key == "tag_underway"))
                {
                    if (key == "tag_complete")
                    {
                        this.tagArray[2] = dataBind.gameObject;
                    }
                }
                else
                {
                    this.tagArray[1] = dataBind.gameObject;
                }
            }
            else
            {
                this.tagArray[0] = dataBind.gameObject;
            }
        }
    }
}
