/*
 * Keeps widget references for one occupation target row: two reward groups of four slots each,
 * title and description texts, and several state panels. StartBegin creates the eight reward
 * arrays. Bind stores the texts and panels for the keys it names and matches every reward key
 * without storing it. StartEnd then fills all reward slots by building each key from the slot
 * number and the group suffix and looking it up with GetDataBind. The arrays must exist before
 * StartEnd indexes them, so StartBegin has to run first.
 */
using UnityEngine.UI;
using UnityEngine;
using Framework;
using System.Collections.Generic;
public class ActivityInfoCellOccupyWorld : ListViewCell
{
    public Text desc1;
    public Text title;
    public Text desc2;
    public Text desc3;
    public GameObject panelUnopened;
    public GameObject panelOpenning;
    public GameObject panelReceived;
    public GameObject panelUnachieve;
    public GameObject panelGet;
    public GameObject panelGot;
	
	/// <summary>
	/// Arrays ending in 1 hold the group whose keys end in _1, and arrays ending in 2 hold the
	/// group whose keys end in _2. Index i covers the keys numbered i+1.
	/// </summary>
	public MyImage[] rewardIcon1;
	public MyImage[] rewardIconBg1;
	public Text[] rewardCount1;
	public Text[] faceValue1;
	public MyImage[] rewardIcon2;
	public MyImage[] rewardIconBg2;
	public Text[] rewardCount2;
	public Text[] faceValue2;
	
    public override void StartBegin()
	{
		rewardIcon1 = new MyImage[4];
		rewardIconBg1 = new MyImage[4];
		rewardCount1 = new Text[4];
		faceValue1 = new Text[4];
		rewardIcon2 = new MyImage[4];
		rewardIconBg2 = new MyImage[4];
		rewardCount2 = new Text[4];
		faceValue2 = new Text[4];
	}
	
	public override void StartEnd()
	{
		// i runs from 1 to 4 to match the key numbers, and i-1 is the array index. For example,
		// when i is 3 the key itembg3_2 is stored in rewardIconBg2[2].
		for(int i=1;i<=4;++i)
		{
			rewardIcon1[i-1]=GetDataBind("itemicon"+i+"_1").GetComponent<MyImage>();
			rewardIconBg1[i-1]=GetDataBind("itembg"+i+"_1").GetComponent<MyImage>();
			faceValue1[i-1]=GetDataBind("face_value"+i+"_1").GetComponent<Text>();
			rewardCount1[i-1]=GetDataBind("itemnum"+i+"_1").GetComponent<Text>();
			rewardIcon2[i-1]=GetDataBind("itemicon"+i+"_2").GetComponent<MyImage>();
			rewardIconBg2[i-1]=GetDataBind("itembg"+i+"_2").GetComponent<MyImage>();
			faceValue2[i-1]=GetDataBind("face_value"+i+"_2").GetComponent<Text>();
			rewardCount2[i-1]=GetDataBind("itemnum"+i+"_2").GetComponent<Text>();
		}
		// panelUnachieve is set only by this lookup, because Bind has no case for text_noreach2.
		panelUnachieve = GetDataBind("text_noreach2").gameObject;
	}

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // Cases that break without assigning leave their fields unchanged. The reward slots
            // for these keys are filled in StartEnd instead.
            case "btnget1":break;
            case "btnget2":break;
            case "cell_valuable1_1":break;
            case "cell_valuable1_2":break;
            case "cell_valuable2_1":break;
            case "cell_valuable2_2":break;
            case "cell_valuable3_1":break;
            case "cell_valuable3_2":break;
            case "cell_valuable4_1":break;
            case "cell_valuable4_2":break;
            case "face_value1_1":break;
            case "face_value1_2":break;
            case "face_value2_1":break;
            case "face_value2_2":break;
            case "face_value3_1":break;
            case "face_value3_2":break;
            case "face_value4_1":break;
            case "face_value4_2":break;
            case "itembg1_1":break;
            case "itembg1_2":break;
            case "itembg2_1":break;
            case "itembg2_2":break;
            case "itembg3_1":break;
            case "itembg3_2":break;
            case "itembg4_1":break;
            case "itembg4_2":break;
            case "itemicon1_1":break;
            case "itemicon1_2":break;
            case "itemicon2_1":break;
            case "itemicon2_2":break;
            case "itemicon3_1":break;
            case "itemicon3_2":break;
            case "itemicon4_1":break;
            case "itemicon4_2":break;
            case "itemnum1_1":break;
            case "itemnum1_2":break;
            case "itemnum2_1":break;
            case "itemnum2_2":break;
            case "itemnum3_1":break;
            case "itemnum3_2":break;
            case "itemnum4_1":break;
            case "itemnum4_2":break;
            case "name_target_get_union": desc2 = dataBind.GetComponent<Text>(); break;
            case "panel_btnget1":break;
            // Only the second get panel and the second received panel are kept. panel_btnget1 and
            // panel_received1 are matched and dropped.
            case "panel_btnget2": panelGet = dataBind.gameObject; break;
            // A string switch compares keys with case sensitivity, so the capitalised Panel_ keys
            // match only when spelled exactly like this.
            case "Panel_get": panelReceived = dataBind.gameObject; break;
            case "Panel_going": panelOpenning = dataBind.gameObject; break;
            case "panel_received1":break;
            case "panel_received2": panelGot = dataBind.gameObject; break;
            case "Panel_ungo": panelUnopened = dataBind.gameObject; break;
            case "text_target": desc1 = dataBind.GetComponent<Text>(); break;
            case "text_target2":break;
            case "text_title": title = dataBind.GetComponent<Text>(); break;
            case "time_target_get_union": desc3 = dataBind.GetComponent<Text>();break;
		}
        yield break;
    }
}
