/*
 * Holds references to the UI widgets of one group-buy list cell, each found by its bind key.
 * StartBegin creates the four-slot reward arrays. Bind is then called once per DataBind and stores
 * the component or game object of that bind in the matching field. The arrays must exist before
 * Bind writes into them, so StartBegin has to run first. BindModule sets the buy button from the
 * same key that Bind also handles.
 */
using UnityEngine.UI;
using UnityEngine;
using Framework;
using System.Collections.Generic;
public class ActivityInfoCellGroupBuy : ListViewCell
{
    public MyImage icon;
    public Text title;
    public Text desc1;
    public Text desc2;
    public Text buyPeopleCount;

    public Button btnBuy;
    public Button btnGet;

    public GameObject panelReceived;
	/// <summary>
	/// The reward widgets sit in parallel arrays: the same index in the icon, background, count and
	/// face value arrays belongs to one reward slot.
	/// </summary>
	public MyImage[] rewardIcon;
	public MyImage[] rewardIconBg;
	public Text[] rewardCount;
    public Text[] faceValue;

    public Button btnDetail;
	
    public override void StartBegin()
	{
		// Four slots are allocated, but Bind fills only indexes 0 to 2, from the keys ending in
		// 1a, 2a and 3a, so index 3 stays null.
		rewardIcon = new MyImage[4];
		rewardIconBg = new MyImage[4];
		rewardCount = new Text[4];
		faceValue = new Text[4];
	}
	
    public override void BindModule(DataBind dataBind, Button button)
    {
		switch(dataBind.key)
		{
			// This sets the same key and field as Bind does, so whichever of the two runs later
			// keeps its button.
			case "btn_buy1":btnBuy = dataBind.GetComponent<Button>(); break;
		}
	}
	
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "sale_icon": icon = dataBind.GetComponent<MyImage>(); break;
            case "mc_explain1": desc1 = dataBind.GetComponent<Text>(); break;
            case "mc_itemtitle1": desc2 = dataBind.GetComponent<Text>(); break;
            case "mc_name1": title = dataBind.GetComponent<Text>(); break;
            case "mc_buyernum1": buyPeopleCount = dataBind.GetComponent<Text>(); break;
            case "btn_buy1": btnBuy = dataBind.GetComponent<Button>(); break;
			case "btn_receive": btnGet= dataBind.GetComponent<Button>(); break;
			case "panel_received":panelReceived=dataBind.gameObject; break;
				
			case "face_value_1a":faceValue[0]=dataBind.GetComponent<Text>();break;
			case "face_value_2a":faceValue[1]=dataBind.GetComponent<Text>();break;
			case "face_value_3a":faceValue[2]=dataBind.GetComponent<Text>();break;
			case "item_bg_1a":rewardIconBg[0]=dataBind.GetComponent<MyImage>();break;
			case "item_bg_2a":rewardIconBg[1]=dataBind.GetComponent<MyImage>();break;
			case "item_bg_3a":rewardIconBg[2]=dataBind.GetComponent<MyImage>();break;
			case "item_icon_1a":rewardIcon[0]=dataBind.GetComponent<MyImage>();break;
			case "item_icon_2a":rewardIcon[1]=dataBind.GetComponent<MyImage>();break;
			case "item_icon_3a":rewardIcon[2]=dataBind.GetComponent<MyImage>();break;
			case "item_num_1a":rewardCount[0]=dataBind.GetComponent<Text>();break;
			case "item_num_2a":rewardCount[1]=dataBind.GetComponent<Text>();break;
			case "item_num_3a":rewardCount[2]=dataBind.GetComponent<Text>();break;
			// The valuable markers are matched but not stored, so no field refers to them.
			case "item_valuable_1a":break;
			case "item_valuable_2a":break;
			case "item_valuable_3a":break;
			
			case "mciconbtn":btnDetail=dataBind.GetComponent<Button>();break;
        }
		
        // Nothing is awaited, so the enumerator ends right after the single lookup.
        yield break;
    }
}
