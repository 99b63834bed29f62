/*
 * Holds the widgets of one score row: the point and ranking labels and values, a progress bar
 * image, and up to six stage score texts with their panels. StartBegin allocates the six-slot
 * arrays that Bind fills, and StartEnd gets the ranking label separately through GetDataBind.
 */
using UnityEngine.UI;
using UnityEngine;
using Framework;
using System.Collections.Generic;
public class ActivityInfoCellMyScore : ListViewCell
{
    public Text scoreName;
    public Text rankName;
    public Text scoreValue;
    public Text rankValue;
	public MyImage scoreBar;
	public Text[] stageScore;
	public GameObject[] panelStageScore;

    public override void StartBegin()
    {
		stageScore = new Text[6];
		panelStageScore = new GameObject[6];
    }
	
	public override void StartEnd()
	{
		// rankName is set here because Bind matches text_myranking without storing it.
		rankName = GetDataBind("text_myranking").GetComponent<Text>();
	}

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {		
			// infonum0 is matched and ignored, while infonum1 to infonum6 fill stageScore indexes
			// 0 to 5.
			case "infonum0":
			
			break;
			
			case "infonum1":stageScore[0]=dataBind.GetComponent<Text>();
			break;
			
			case "infonum2":stageScore[1]=dataBind.GetComponent<Text>();
			break;
			
			case "infonum3":stageScore[2]=dataBind.GetComponent<Text>();
			break;
			
			case "infonum4":stageScore[3]=dataBind.GetComponent<Text>();
			break;
			
			case "infonum5":stageScore[4]=dataBind.GetComponent<Text>();
			break;
			
			case "infonum6":stageScore[5]=dataBind.GetComponent<Text>();
			break;

			case "num_mypoint":scoreValue=dataBind.GetComponent<Text>();
			break;
			
			case "num_myranking":rankValue=dataBind.GetComponent<Text>();
			break;
			
			case "text_mypoint":scoreName=dataBind.GetComponent<Text>();
			break;
			
			case "text_myranking":break;
			
			// panel_N goes to panelStageScore[N-1], the same index used for the text from
			// infonumN.
			case "panel_1":panelStageScore[0]=dataBind.gameObject;break;
			case "panel_2":panelStageScore[1]=dataBind.gameObject;break;
			case "panel_3":panelStageScore[2]=dataBind.gameObject;break;
			case "panel_4":panelStageScore[3]=dataBind.gameObject;break;
			case "panel_5":panelStageScore[4]=dataBind.gameObject;break;
			case "panel_6":panelStageScore[5]=dataBind.gameObject;break;
			case "point_progressBar":scoreBar=dataBind.GetComponent<MyImage>();break;
        }
        yield break;
    }
}
