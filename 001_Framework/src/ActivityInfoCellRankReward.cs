/*
 * Holds the widgets of one ranking-reward row: the ranking text and up to six reward slots, each
 * with an icon, background, count, face value and detail button. StartBegin allocates the six-slot
 * arrays before Bind writes into them. Bind maps each key numbered 1 to 6 to index 0 to 5.
 */
using UnityEngine.UI;
using UnityEngine;
using Framework;
using System.Collections.Generic;


public class ActivityInfoCellRankReward : ListViewCell
{
    public Text rankNum;   
	public MyImage[] rewardIcon;
	public MyImage[] rewardIconBg;
	public Text[] rewardCount;
	public Text[] faceValue;
	/// <summary>
	/// detailBtns[i] is read from the same object as rewardIconBg[i], because no separate key
	/// exists for the buttons.
	/// </summary>
	public Button[] detailBtns;
	
    public override void StartBegin()
	{
		rewardIcon = new MyImage[6];
		rewardIconBg =new MyImage[6];
		rewardCount = new Text[6];
		faceValue = new Text[6];
		detailBtns = new Button[6];
	}
	
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
		switch(dataBind.key)
		{
			case "text_ranking": rankNum = dataBind.GetComponent<Text>(); break;
			// The background bind supplies both the image and the button, so one key fills two
			// arrays. For example, itembg4 fills rewardIconBg[3] and detailBtns[3].
			case "itembg1": rewardIconBg[0] = dataBind.GetComponent<MyImage>();detailBtns[0]=dataBind.GetComponent<Button>();break;
			case "itembg2": rewardIconBg[1] = dataBind.GetComponent<MyImage>();detailBtns[1]=dataBind.GetComponent<Button>();break;
			case "itembg3": rewardIconBg[2] = dataBind.GetComponent<MyImage>();detailBtns[2]=dataBind.GetComponent<Button>();break;
			case "itembg4": rewardIconBg[3] = dataBind.GetComponent<MyImage>();detailBtns[3]=dataBind.GetComponent<Button>();break;
			case "itembg5": rewardIconBg[4] = dataBind.GetComponent<MyImage>();detailBtns[4]=dataBind.GetComponent<Button>();break;
			case "itembg6": rewardIconBg[5] = dataBind.GetComponent<MyImage>();detailBtns[5]=dataBind.GetComponent<Button>();break;
			case "itemicon1": rewardIcon[0] = dataBind.GetComponent<MyImage>(); break;
			case "itemicon2": rewardIcon[1] = dataBind.GetComponent<MyImage>(); break;
			case "itemicon3": rewardIcon[2] = dataBind.GetComponent<MyImage>(); break;
			case "itemicon4": rewardIcon[3] = dataBind.GetComponent<MyImage>(); break;
			case "itemicon5": rewardIcon[4] = dataBind.GetComponent<MyImage>(); break;
			case "itemicon6": rewardIcon[5] = dataBind.GetComponent<MyImage>(); break;
			case "itemnum1": rewardCount[0] = dataBind.GetComponent<Text>(); break;
			case "itemnum2": rewardCount[1] = dataBind.GetComponent<Text>(); break;
			case "itemnum3": rewardCount[2] = dataBind.GetComponent<Text>(); break;
			case "itemnum4": rewardCount[3] = dataBind.GetComponent<Text>(); break;
			case "itemnum5": rewardCount[4] = dataBind.GetComponent<Text>(); break;
			case "itemnum6": rewardCount[5] = dataBind.GetComponent<Text>(); break;
			// The face value texts use the same numbering. face_value6 is the last slot, index 5,
			// which matches the array size of six.
			case "face_value1": faceValue[0]= dataBind.GetComponent<Text>(); break;
			case "face_value2": faceValue[1]= dataBind.GetComponent<Text>(); break;
			case "face_value3": faceValue[2]= dataBind.GetComponent<Text>(); break;
			case "face_value4": faceValue[3]= dataBind.GetComponent<Text>(); break;
			case "face_value5": faceValue[4]= dataBind.GetComponent<Text>(); break;
			case "face_value6": faceValue[5]= dataBind.GetComponent<Text>(); break;
		}
        // The enumerator yields no values and finishes on its first step.
        yield break;
    }
}
