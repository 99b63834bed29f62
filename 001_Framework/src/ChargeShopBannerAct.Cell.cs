/*
 * Renders one charge-reward tier inside a list cell. Bind stores the target text, the claim button
 * and the received panel as their keys arrive. Setup then fills the numbered reward slots from the
 * tier's reward string, makes each slot open the item detail dialog, and switches the claim button
 * and received panel by reward state. Bind must have run before Setup, because Setup writes
 * through those fields.
 */
using Framework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ChargeShopBannerActCell : UIViewDataBind
{
    private Text target;
    private GameObject panelReceived;
    private Button getBtn;

    public void Setup(ChargeRewardInnerInfo chargeRewardInnerInfo)
    {
        target.text = ZaldeVexTools.GetStringContentFormat("text_AETC_upgrade_num", chargeRewardInnerInfo.target.ToString());
        // rewards is a comma-separated list. Each entry is split on '#': field 1 is an item id and
        // field 2 a count. For example, "a#1001#5,b#1002#2" fills slots 1 and 2 with items 1001
        // and 1002, labelled "x5" and "x2".
        string[] str1 = chargeRewardInnerInfo.rewards.Split(',');
        // Slots are counted from 1 so that i matches the binding names itemicon1, itembg1 and the
        // rest.
        for (int i = 1; i <= str1.Length; i++)
        {
            string[] str = str1[i - 1].Split('#');
            Item fixedItemInfo = ADataAtlasManager.GetDataWithTypeById<Item>(str[1]);
            ZaldeVexTools.SetImageSprite(GetDataBind("itemicon" + i).GetComponent<MyImage>(),
                fixedItemInfo.iconId);
            ZaldeVexTools.SetImageSprite(GetDataBind("itembg" + i).GetComponent<MyImage>(),
                ADataAtlasManager.GetDataWithTypeById<Itemquality>(fixedItemInfo.itemLevel.ToString()).bottom);
            GetDataBind("itemnum" + i).GetComponent<Text>().text = "x" + str[2];
            ZaldeVexTools.SetFaceValue(fixedItemInfo, GetDataBind("face_value" + i).GetComponent<Text>());
            Button button = GetDataBind("itembg" + i).GetComponent<Button>();
            // Clearing first stops a reused cell from keeping the previous item's detail handler
            // on the same button.
            button.onClick.RemoveAllListeners();
            // The count is parsed here, outside the delegate, so the click uses the value captured
            // now. A count that is not numeric throws at this point.
            long count = long.Parse(str[2]);
            button.onClick.AddListener(delegate
            {
                // This static is set before OpenDialog, so it already holds this slot's item when
                // the dialog is created.
                ViewItemMoreInfoLogic.gameItemInfo = new GameItem
                {
                    id = fixedItemInfo.id,
                    count = count,
                    databaseId = -1
                };
                View item = ADataAtlasManager.GetDataWithTypeById<View>("itemMoreInfo");
                Dialog dialog = AUIManager.OpenDialog(item.path + item.uID);
            });
        }
        // Hides the slots after the last reward, up to slot 3. With two rewards, only itembg3 is
        // hidden.
        for (int i = str1.Length + 1; i <= 3; i++)
        {
            GetDataBind("itembg" + i).gameObject.SetActive(false);
        }

        // notAchieve shows a greyed claim button. canReceive enables the button to request the
        // reward by activity id and tier index. received swaps the button for the received panel.
        // special enables the button to show the activity's tip text instead.
        if (chargeRewardInnerInfo.rewardState == RewardState.notAchieve)
        {
            getBtn.gameObject.SetActive(true);
            ZaldeVexTools.MakeButtonGrey(getBtn);
            panelReceived.SetActive(false);
        }
        else if (chargeRewardInnerInfo.rewardState == RewardState.canReceive)
        {
            getBtn.gameObject.SetActive(true);
            ZaldeVexTools.MakeButtonNormal(getBtn);
            getBtn.onClick.AddListener(delegate
            {
                ViewActivityCenterLogic.GetActivityReward(
                    ANetModulesDataAtlas.activityInfo.chargeRewardActivityInfo.activityId,
                    chargeRewardInnerInfo.index);
            });
            panelReceived.SetActive(false);
        }
        else if (chargeRewardInnerInfo.rewardState == RewardState.received)
        {
            getBtn.gameObject.SetActive(false);
            panelReceived.SetActive(true);
        }
        else if (chargeRewardInnerInfo.rewardState == RewardState.special)
        {
            getBtn.gameObject.SetActive(true);
            ZaldeVexTools.MakeButtonNormal(getBtn);
            getBtn.onClick.AddListener(delegate
            {
                // The tip view is shown before its text is written, so
                // ViewGeneralTipsLogic.Instance refers to the tip on screen.
                AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
                ViewGeneralTipsLogic.Instance.textContent.text =
                    ANetModulesDataAtlas.activityInfo.chargeRewardActivityInfo.tips;
            });
            panelReceived.SetActive(false);
        }
        RenderVisibleUtils.AddRenderVisible(gameObject);
    }
    
  
		public override void StartBegin()
		{
		}

		/// <summary>
		/// Stores only three keys and lets every other key pass through. Setup fetches the slot
		/// controls by name with GetDataBind. The method yields nothing, so it finishes on its
		/// first step.
		/// </summary>
		public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
		{
			switch (dataBind.key)
			{
			    case "text_target":
				    target = dataBind.GetComponent<Text>();
				    break;
                case "btnget":
                    getBtn = dataBind.GetComponent<Button>();
                    break;
                case "panel_received":
                    panelReceived = dataBind.gameObject;
                    break;
            }
		    yield break;
		}

		private void SetTimer(float elapsedSeconds, float totalSeconds)
		{
		}
}
