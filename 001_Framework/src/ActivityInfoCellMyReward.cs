/*
 * Collects the widgets of one reward row by bind key: a target text, a score text, a get button,
 * four reward slots and three state panels. StartBegin sizes the arrays, with four reward slots
 * and three panels. Bind runs once per DataBind and writes the component found under each key into
 * its slot. StartBegin must therefore come first, or the array writes fail with a null reference.
 */
using UnityEngine.UI;
using UnityEngine;
using Framework;
using System.Collections.Generic;

public class ActivityInfoCellMyReward : ListViewCell
{
    public Text score;
    public Text targetDesc;

    /// <summary>
    /// These are parallel arrays, where one index across icon, background, count and face value
    /// describes one reward. Keys ending in 1 to 4 map to indexes 0 to 3, so itemicon3 goes to
    /// rewardIcon[2].
    /// </summary>
    public MyImage[] rewardIcon;
    public MyImage[] rewardIconBg;

    public Text[] rewardCount;
    public Text[] faceValue;
    public Button btnGetReward;
    /// <summary>
    /// The panel slots are set by key, not by the order of the cases: 0 is panel_noreach, 1 is
    /// panel_btnget and 2 is panel_received.
    /// </summary>
    public GameObject[] panelGo;

    public override void StartBegin()
    {
        rewardIcon = new MyImage[4];
        rewardIconBg = new MyImage[4];
        rewardCount = new Text[4];
        faceValue = new Text[4];
        panelGo = new GameObject[3];
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "text_target": targetDesc = dataBind.GetComponent<Text>(); break;
            case "btnget": btnGetReward = dataBind.GetComponent<Button>(); break;
            case "itembg1": rewardIconBg[0] = dataBind.GetComponent<MyImage>(); break;
            case "itembg2": rewardIconBg[1] = dataBind.GetComponent<MyImage>(); break;
            case "itembg3": rewardIconBg[2] = dataBind.GetComponent<MyImage>(); break;
            case "itembg4": rewardIconBg[3] = dataBind.GetComponent<MyImage>(); break;
            case "itemicon1": rewardIcon[0] = dataBind.GetComponent<MyImage>(); break;
            case "itemicon2": rewardIcon[1] = dataBind.GetComponent<MyImage>(); break;
            case "itemicon3": rewardIcon[2] = dataBind.GetComponent<MyImage>(); break;
            case "itemicon4": rewardIcon[3] = dataBind.GetComponent<MyImage>(); break;
            case "itemnum1": rewardCount[0] = dataBind.GetComponent<Text>(); break;
            case "itemnum2": rewardCount[1] = dataBind.GetComponent<Text>(); break;
            case "itemnum3": rewardCount[2] = dataBind.GetComponent<Text>(); break;
            case "itemnum4": rewardCount[3] = dataBind.GetComponent<Text>(); break;
            case "face_value1": faceValue[0] = dataBind.GetComponent<Text>(); break;
            case "face_value2": faceValue[1] = dataBind.GetComponent<Text>(); break;
            case "face_value3": faceValue[2] = dataBind.GetComponent<Text>(); break;
            case "face_value4": faceValue[3] = dataBind.GetComponent<Text>(); break;  
            // num_target fills score and text_target fills targetDesc, so field names and key
            // names do not match one to one.
            case "num_target": score = dataBind.GetComponent<Text>(); break;
            case "panel_btnget": panelGo[1] = dataBind.gameObject; break;
            case "panel_noreach": panelGo[0] = dataBind.gameObject; break;
            case "panel_received": panelGo[2] = dataBind.gameObject; break;
        }
        yield break;
    }
}
