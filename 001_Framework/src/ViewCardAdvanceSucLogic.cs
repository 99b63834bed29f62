/*
 * Shows the result after a card advances. Bind collects one CardsUIMapper's parts. StartEnd then
 * refreshes the static currentArmy by id from the user army data, fills the mapper, vibrates the
 * device and picks one of two titles by the card's new rank.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewCardAdvanceSucLogic : UIViewDataBind
{
	/// <summary>
	/// Set by the caller before this view starts; StartEnd uses only its cardId to fetch the
	/// current copy.
	/// </summary>
	public static Cards currentArmy;

	public CardsUIMapper mapper = new CardsUIMapper();

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key)
		{
		case "cell_bg":
			mapper.iconBg = dataBind.GetComponent<MyImage>();
			break;
		case "icon_star1":
			mapper.starBg = dataBind.GetComponent<MyImage>();
			break;
		case "cell_icon":
			mapper.icon = dataBind.GetComponent<MyImage>();
			break;
		case "cell_soldiercolor":
			break;
		case "cell_soldiertype":
			mapper.iconTypeBg = dataBind.GetComponent<MyImage>();
			break;
		case "Panel_effect":
			mapper.effectPanel = dataBind.gameObject;
			break;
		case "soldier_num":
			mapper.num = dataBind.Text;
			break;
		case "soldier_name":
			mapper.cardName = dataBind.GetComponent<Text>();
			break;
		case "type_value":
			mapper.iconTypeNum = dataBind.GetComponent<Text>();
			break;
		case "typeicon":
			mapper.iconType = dataBind.GetComponent<MyImage>();
			break;
		}
		yield break;
	}

	public override void StartEnd()
	{
		currentArmy = CardsManager.GetArmyWithId(currentArmy.cardId);
		mapper.FillCardUIMapper(currentArmy);
		// A count of 0 is shown as 1; int.Parse throws if the text is not a whole number.
		if (int.Parse(mapper.num.text) == 0)
		{
			mapper.num.text = "1";
		}
		// Any exception from vibration is swallowed so that the title is still set.
		try
		{
			Handheld.Vibrate();
		}
		catch
		{
		}
		if (currentArmy.cardRank == 0)
		{
			GetDataBind("title_image_act").gameObject.SetActive(true);
			GetDataBind("title_image_ran").gameObject.SetActive(false);
		}
		else
		{
			GetDataBind("title_image_act").gameObject.SetActive(false);
			GetDataBind("title_image_ran").gameObject.SetActive(true);
		}
	}
}
