/*
 * Shows a card's advance screen: the card as it is now beside its next rank, the fragment progress
 * and the advance button. Bind routes keys ending in 1 or 2 into two CardsUIMapper sets, plus the
 * progress bar and count text. StartBegin takes the card from ViewCardDetailLogic.currentArmy and
 * the button, then StartEnd fills both previews, the bar and the title, and wires the button.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

namespace RedAlert.Script.Game.UIView
{
	internal class ViewCardAdvanceLogic : UIViewDataBind
	{
		/// <summary>
		/// Left preview, bound from keys ending in 1, showing the card at its current rank.
		/// </summary>
		public CardsUIMapper mapper1 = new CardsUIMapper();

		/// <summary>
		/// Right preview, bound from keys ending in 2; it shows the same card but with the next
		/// rank's star.
		/// </summary>
		public CardsUIMapper mapper2 = new CardsUIMapper();

		public MyImage debrisBar;

		public Text debrisCountText;

		public Button btn;

		public Cards currentCard = new Cards();

		public override IEnumerator<float> Bind(DataBind dataBind)
		{
			switch (dataBind.key)
			{
			case "cell_bg1":
				mapper1.iconBg = dataBind.GetComponent<MyImage>();
				break;
			case "cell_bg2":
				mapper2.iconBg = dataBind.GetComponent<MyImage>();
				break;
			case "cell_icon1":
				mapper1.icon = dataBind.GetComponent<MyImage>();
				break;
			case "cell_icon2":
				mapper2.icon = dataBind.GetComponent<MyImage>();
				break;
			case "cell_soldiertype1":
				mapper1.iconTypeBg = dataBind.GetComponent<MyImage>();
				break;
			case "cell_soldiertype2":
				mapper2.iconTypeBg = dataBind.GetComponent<MyImage>();
				break;
			case "fix_silder":
			case "soldierProperty_list":
				break;
			case "hp_bar":
				debrisBar = dataBind.GetComponent<MyImage>();
				break;
			case "icon_star1":
				mapper1.starBg = dataBind.GetComponent<MyImage>();
				break;
			case "icon_star2":
				mapper2.starBg = dataBind.GetComponent<MyImage>();
				break;
			case "nmb_hp":
				debrisCountText = dataBind.GetComponent<Text>();
				break;
			case "Panel_effect1":
				mapper1.effectPanel = dataBind.gameObject;
				break;
			case "Panel_effect2":
				mapper2.effectPanel = dataBind.gameObject;
				break;
			case "soldier_num1":
				mapper1.num = dataBind.GetComponent<Text>();
				break;
			case "soldier_name1":
				mapper1.cardName = dataBind.GetComponent<Text>();
				break;
			case "soldier_num2":
				mapper2.num = dataBind.GetComponent<Text>();
				break;
			case "soldier_name2":
				mapper2.cardName = dataBind.GetComponent<Text>();
				break;
			case "type_value1":
				mapper1.iconTypeNum = dataBind.GetComponent<Text>();
				break;
			case "type_value2":
				mapper2.iconTypeNum = dataBind.GetComponent<Text>();
				break;
			case "typeicon1":
				mapper1.iconType = dataBind.GetComponent<MyImage>();
				break;
			case "typeicon2":
				mapper2.iconType = dataBind.GetComponent<MyImage>();
				break;
			}
			yield break;
		}

		public override void StartBegin()
		{
			btn = GetDataBind("btn_Advanced").GetComponent<Button>();
			currentCard = ViewCardDetailLogic.currentArmy;
		}

		public override void StartEnd()
		{
			mapper1.FillCardUIMapper(currentCard);
			mapper2.FillCardUIMapper(currentCard);
			// Only the star differs between the two previews, e.g. cardRank 2 reads rankIconId[3]
			// for the right side.
			ZaldeVexTools.SetImageSprite(mapper2.starBg, ZaldeVexConst.rankIconId[currentCard.cardRank + 1]);
			int cardDebrisCount = ViewCardDetailLogic.GetCardDebrisCount(currentCard.GetNeedDebrisId());
			int needDebrisCount = currentCard.GetNeedDebrisCount();
			// A card at its top rank stops here, leaving the bar, count text, title and button as
			// the prefab set them.
			if (currentCard.isSupremeRank)
			{
				return;
			}
			debrisBar.type = Image.Type.Filled;
			// The fill is the share of fragments held, e.g. 3 of 10 gives 0.3, and the count text
			// then reads 3/10.
			debrisBar.fillAmount = (float)cardDebrisCount / (float)needDebrisCount;
			debrisCountText.text = L2RUtils.MergeStr(cardDebrisCount.ToString(), "/", needDebrisCount.ToString());
			DataBind dataBind = GetDataBind("title_12");
			// Only rank 0 shows the skill-unlock title, formatted with "2"; higher ranks hide it
			// along with the zs3 and zs4 children.
			if (currentCard.cardRank == 0)
			{
				dataBind.gameObject.SetActive(true);
				dataBind.GetComponent<Text>().text = ZaldeVexTools.GetStringContentFormat("title_UnlockSkills", "2");
			}
			else
			{
				dataBind.gameObject.SetActive(false);
				ZaldeVexTools.FindDeepChild(base.transform, "zs3").gameObject.SetActive(false);
				ZaldeVexTools.FindDeepChild(base.transform, "zs4").gameObject.SetActive(false);
			}
			// Both branches keep the button clickable and clear old listeners first, so a repeated
			// StartEnd does not stack handlers; only the look and the click action differ.
			if (cardDebrisCount >= needDebrisCount)
			{
				ZaldeVexTools.MakeButtonNormal(btn);
				btn.interactable = true;
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener(delegate
				{
					ViewCardDetailLogic.AdvanceArmy(1, currentCard.cardId);
				});
			}
			else
			{
				ZaldeVexTools.MakeButtonGrey(btn);
				btn.interactable = true;
				btn.onClick.RemoveAllListeners();
				// With too few fragments a click opens a tip instead of advancing; its text is
				// written after ShowTip through the static Instance, so the tip must exist by
				// then.
				btn.onClick.AddListener(delegate
				{
					AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
					ViewGeneralTipsLogic.Instance.textContent.text = ZaldeVexTools.GetStringContentFormat("Unable_Advanced_tips");
				});
			}
		}
	}
}
