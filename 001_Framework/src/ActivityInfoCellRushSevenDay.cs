/*
 * Records where the widgets of one list cell are. Awake sizes the slot arrays. Bind then receives
 * each DataBind and, by its key, stores the component it carries into a field or an array slot.
 * Nothing here writes to the widgets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Framework;


public class ActivityInfoCellRushSevenDay : ListViewCell
{
    /// <summary>
    /// The four reward arrays share one index: slot i comes from the keys ending in i+1. For
    /// example, itemicon3, itembg3, itemnum3 and face_value3 all land at index 2.
    /// </summary>
    public MyImage[] rewardIcon;
    public MyImage[] rewardIconBg;
    public Text[] rewardCount;
    public Text[] faceValue;

    public Text cellName;
    public Text process;
    public Slider processBar;
    public Button btnGetReward;
    /// <summary>
    /// The indices are 0 for Panel_conduct, 1 for Panel_complete and 2 for panel_received, which is
    /// not the order the switch lists them in.
    /// </summary>
    public GameObject[] panelGo;

    public override void Awake()
    {
        // This replaces any arrays serialized on these public fields with fresh empty ones. They
        // are sized to the highest index Bind writes: 3 for the reward arrays and 2 for the
        // panels.
        rewardIcon = new MyImage[4];
        rewardIconBg = new MyImage[4];
        rewardCount = new Text[4];
        faceValue = new Text[4];
        panelGo = new GameObject[3];
        base.Awake();
    }

    /// <summary>
    /// As an iterator, the body runs only when the caller first advances it, and the whole switch
    /// executes in that step. Unlisted keys are ignored and leave their field unchanged.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "activityname":
                cellName = dataBind.GetComponent<Text>();
                break;
            case "btn_get":
                btnGetReward = dataBind.GetComponent<Button>();
                break;
            case "itembg1":
                rewardIconBg[0] = dataBind.GetComponent<Framework.MyImage>();
                break;
            case "itembg2":
                rewardIconBg[1] = dataBind.GetComponent<Framework.MyImage>();
                break;
            case "itembg3":
                rewardIconBg[2] = dataBind.GetComponent<Framework.MyImage>();
                break;
            case "itembg4":
                rewardIconBg[3] = dataBind.GetComponent<Framework.MyImage>();
                break;
            case "itemicon1":
                rewardIcon[0] = dataBind.GetComponent<Framework.MyImage>();
                break;
            case "itemicon2":
                rewardIcon[1] = dataBind.GetComponent<Framework.MyImage>();
                break;
            case "itemicon3":
                rewardIcon[2] = dataBind.GetComponent<Framework.MyImage>();
                break;
            case "itemicon4":
                rewardIcon[3] = dataBind.GetComponent<Framework.MyImage>();
                break;
            case "itemnum1":
                rewardCount[0] = dataBind.GetComponent<Text>();
                break;
            case "itemnum2":
                rewardCount[1] = dataBind.GetComponent<Text>();
                break;
            case "itemnum3":
                rewardCount[2] = dataBind.GetComponent<Text>();
                break;
            case "itemnum4":
                rewardCount[3] = dataBind.GetComponent<Text>();
                break;
            case "face_value1":
                faceValue[0] = dataBind.GetComponent<Text>();
                break;
            case "face_value2":
                faceValue[1] = dataBind.GetComponent<Text>();
                break;
            case "face_value3":
                faceValue[2] = dataBind.GetComponent<Text>();
                break;
            case "face_value4":
                faceValue[3] = dataBind.GetComponent<Text>();
                break;
            case "Panel_complete":
                // This stores the GameObject that carries the DataBind itself, rather than a
                // component fetched from it.
                panelGo[1] = ((Component)dataBind).gameObject;
                break;
            case "Panel_conduct":
                panelGo[0] = ((Component)dataBind).gameObject;
                break;
            case "panel_received":
                panelGo[2] = ((Component)dataBind).gameObject;
                break;
            case "progressnum":
                process = dataBind.GetComponent<Text>();
                break;
            case "slider":
                processBar = dataBind.GetComponent<Slider>();
                break;

        }
        yield break;
    }
}
