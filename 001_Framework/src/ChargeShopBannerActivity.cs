/*
 * Shows the charge-reward activity as a fixed panel of four tier rows, each with three reward
 * slots. BindOnAwake caches each row's target text, claim button and received panel into arrays
 * indexed by row, plus two summary texts. StartEnd then calls Init, which writes the summary
 * lines, hides every row and fills the first four tiers at most through Setup. Slot controls that
 * are not cached are found by composed keys such as "bg2_itemicon3". Tiers after the fourth get no
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ChargeShopBannerActivity : UIViewDataBind
{
    /// <summary>
    /// Reassigned in Init to the list held by the activity info, so it reflects the data at the
    /// time of the last Init.
    /// </summary>
    public static List<ChargeRewardInnerInfo> chargeRewardInnerInfos = new List<ChargeRewardInnerInfo>();
    /// <summary>
    /// These four-element arrays are indexed by row, 0 to 3, and filled in BindOnAwake from the
    /// bg0_ to bg3_ keys. Init and Setup read every entry, so all four rows must be bound.
    /// </summary>
    Text[] targetText = new Text[4];
    GameObject[] itemBg = new GameObject[4];
    Button[] getBtn = new Button[4];
    GameObject[] panelReceived = new GameObject[4];
    private Text chargeLine;
    private Text cumulateCharge;
    /// <summary>
    /// Turns on binding at Awake, which is how BindOnAwake below receives the keys it caches before
    /// StartEnd runs Init.
    /// </summary>
    protected override bool IsBindOnAwake { get { return true; } }

    protected override bool IsBindOverrited { get { return false; } }

    public void Init()
    {
        // The activity's target and score are formatted into the two summary lines through their
        // string entries.
        chargeLine.text = ZaldeVexTools.GetStringContentFormat("text_getreward_money_num", ANetModulesDataAtlas.activityInfo.chargeRewardActivityInfo.target);
        cumulateCharge.text = ZaldeVexTools.GetStringContentFormat("text_accumulate_money_num", ANetModulesDataAtlas.activityInfo.chargeRewardActivityInfo.score);
        chargeRewardInnerInfos = ANetModulesDataAtlas.activityInfo.chargeRewardActivityInfo.chargeRewardInnerInfos;
        // Every row is hidden first, so a row shown by an earlier call is not left visible when
        // there are fewer tiers now. The parent of each target text serves as the row's root.
        for (int i = 0; i < 4; i++)
        {
            targetText[i].transform.parent.gameObject.SetActive(false);
        }
        // Only the first min(count, 4) tiers are shown. With 6 tiers, rows 0 to 3 show tiers 0 to
        // 3 and tiers 4 and 5 are skipped. With 2 tiers, rows 2 and 3 stay hidden.
        for (int j = 0; j < Math.Min(chargeRewardInnerInfos.Count,4); j++)
        {
            targetText[j].transform.parent.gameObject.SetActive(true);
            Setup(chargeRewardInnerInfos[j],j);
        }
        RenderVisibleUtils.AddRenderVisible(gameObject);
    }
    
    /// <summary>
    /// Fills row index (0 to 3) from one tier: the target text, the reward slots and the claim
    /// state. Binding keys are built as "bg" + row + "_" + name + slot, with slots counted from 1.
    /// For example, the icon in row 1, slot 3 is "bg1_itemicon3".
    /// </summary>
    public void Setup(ChargeRewardInnerInfo chargeRewardInnerInfo,int index)
    {
        targetText[index].text = ZaldeVexTools.GetStringContentFormat("text_AETC_upgrade_num",
                chargeRewardInnerInfo.target.ToString());
            // Each comma-separated entry is split on '#'. Field 1 is the item id and field 2 the
            // count. An entry with fewer than three fields throws when it is indexed.
            string[] str1 = chargeRewardInnerInfo.rewards.Split(',');
        // All three slots are hidden first, and only those with a reward are shown again. A row
        // filled again with fewer rewards therefore hides its extra slots.
        for (int i = 0; i < 3; i++)
        {
            GetDataBind("bg" + index + "_itembg" + (i + 1)).gameObject.SetActive(false);
        }
            // At most three rewards are shown. A fourth or later entry in the string is ignored.
            for (int i = 0; i < Math.Min(3,str1.Length); i++)
            {
                GetDataBind("bg" + index + "_itembg" + (i + 1)).gameObject.SetActive(true);
                string[] str = str1[i].Split('#');
                Item fixedItemInfo = ADataAtlasManager.GetDataWithTypeById<Item>(str[1]);
                // The icon comes from the item's iconId. The slot background takes the bottom
                // sprite of the Itemquality entry keyed by the item's itemLevel.
                ZaldeVexTools.SetImageSprite(GetDataBind("bg" + index + "_itemicon" + (i + 1)).MyImage, fixedItemInfo.iconId);
            ZaldeVexTools.SetImageSprite(GetDataBind("bg" + index + "_itembg" + (i + 1)).MyImage,
                ADataAtlasManager.GetDataWithTypeById<Itemquality>(fixedItemInfo.itemLevel.ToString()).bottom);
            GetDataBind("bg" + index + "_itemnum" + (i + 1)).GetComponent<Text>().text = "x" + str[2];
            ZaldeVexTools.SetFaceValue(fixedItemInfo, GetDataBind("bg" + index + "_face_value" + (i + 1)).Text);
            Button button = GetDataBind("bg" + index + "_itembg" + (i + 1)).GetComponent<Button>();
                // Clears any earlier handler on this slot button before adding the one for this
                // item, so repeated Init calls open the current item's details.
                button.onClick.RemoveAllListeners();
                // Parsed before the delegate is built, so the click uses this count. A count that
                // is not numeric throws here.
                long count = long.Parse(str[2]);
                button.onClick.AddListener(delegate
                {
                    // The static is set before OpenDialog, so the detail dialog is created with
                    // this slot's item already in place.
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
        // notAchieve greys the claim button. canReceive and special enable it, either to claim or
        // to show tips. received hides it and shows the received panel. In every state but
        // received, the panel is hidden.
        if (chargeRewardInnerInfo.rewardState == RewardState.notAchieve)
        {
            getBtn[index].gameObject.SetActive(true);
            ZaldeVexTools.MakeButtonGrey(getBtn[index]);
            panelReceived[index].SetActive(false);
        }
        else if (chargeRewardInnerInfo.rewardState == RewardState.canReceive)
        {
            getBtn[index].gameObject.SetActive(true);
            ZaldeVexTools.MakeButtonNormal(getBtn[index]);
            // The claim request passes the tier's own index field, not the row index used to place
            // it on screen.
            getBtn[index].onClick.AddListener(delegate
            {
                ViewActivityCenterLogic.GetActivityReward(
                    ANetModulesDataAtlas.activityInfo.chargeRewardActivityInfo.activityId, chargeRewardInnerInfo.index);
            });
            panelReceived[index].SetActive(false);
        }
        else if (chargeRewardInnerInfo.rewardState == RewardState.received)
        {
            getBtn[index].gameObject.SetActive(false);
            panelReceived[index].SetActive(true);
        }
        else if (chargeRewardInnerInfo.rewardState == RewardState.special)
        {
            getBtn[index].gameObject.SetActive(true);
            ZaldeVexTools.MakeButtonNormal(getBtn[index]);
            getBtn[index].onClick.AddListener(delegate
            {
                // The tip view is shown before its text is set, so ViewGeneralTipsLogic.Instance
                // refers to the displayed tip.
                AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
                ViewGeneralTipsLogic.Instance.textContent.text =
                    ANetModulesDataAtlas.activityInfo.chargeRewardActivityInfo.tips;
            });
            panelReceived[index].SetActive(false);
        }
        RenderVisibleUtils.AddRenderVisible(gameObject);
    }

    /// <summary>
    /// Init runs here, after BindOnAwake has filled the arrays and summary texts that it reads.
    /// </summary>
    public override void StartEnd()
    {
        Init();
    }

    /// <summary>
    /// Maps binding keys to fields. For each row, only text_target, btnget and panel_received are
    /// stored, plus tips_1 and tips_2. The other listed keys are accepted but store nothing,
    /// because Setup fetches those controls by composed name through GetDataBind. A key that is not
    /// listed is ignored.
    /// </summary>
    public override void BindOnAwake(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "bg0_text_target":
                targetText[0] = dataBind.GetComponent<Text>();
                break;
            case "bg1_text_target":
                targetText[1] = dataBind.GetComponent<Text>();
                break;
            case "bg2_text_target":
                targetText[2] = dataBind.GetComponent<Text>();
                break;
            case "bg3_text_target":
                targetText[3] = dataBind.GetComponent<Text>();
                break;
            // tips_1 and tips_2 receive the target and accumulated-charge summary lines written in
            // Init.
            case "tips_1":
                chargeLine = dataBind.GetComponent<Text>();
                break;
            case "tips_2":
                cumulateCharge = dataBind.GetComponent<Text>();
                break;
            case "bg0_btnget":
                getBtn[0] = dataBind.GetComponent<Button>();
                break;
            case "bg0_cell_valuable1":
                break;
            case "bg0_cell_valuable2":
                break;
            case "bg0_cell_valuable3":
                break;
            case "bg0_face_value1":
                break;
            case "bg0_face_value2":
                break;
            case "bg0_face_value3":
                break;
            case "bg0_itembg1":
                break;
            case "bg0_itembg2":
                break;
            case "bg0_itembg3":
                break;
            case "bg0_itemicon1":
                break;
            case "bg0_itemicon2":
                break;
            case "bg0_itemicon3":
                break;
            case "bg0_itemnum1":
                break;
            case "bg0_itemnum2":
                break;
            case "bg0_itemnum3":
                break;
            case "bg0_panel_btnget":
                break;
            case "bg0_panel_received":
                panelReceived[0] = dataBind.gameObject;
                break;
            case "bg1_btnget":
                getBtn[1] = dataBind.GetComponent<Button>();
                break;
            case "bg1_cell_valuable1":
                break;
            case "bg1_cell_valuable2":
                break;
            case "bg1_cell_valuable3":
                break;
            case "bg1_face_value1":
                break;
            case "bg1_face_value2":
                break;
            case "bg1_face_value3":
                break;
            case "bg1_itembg1":
                break;
            case "bg1_itembg2":
                break;
            case "bg1_itembg3":
                break;
            case "bg1_itemicon1":
                break;
            case "bg1_itemicon2":
                break;
            case "bg1_itemicon3":
                break;
            case "bg1_itemnum1":
                break;
            case "bg1_itemnum2":
                break;
            case "bg1_itemnum3":
                break;
            case "bg1_panel_btnget":
                break;
            case "bg1_panel_received":
                panelReceived[1] = dataBind.gameObject;
                break;
            case "bg2_btnget":
                getBtn[2] = dataBind.GetComponent<Button>();
                break;
            case "bg2_cell_valuable1":
                break;
            case "bg2_cell_valuable2":
                break;
            case "bg2_cell_valuable3":
                break;
            case "bg2_face_value1":
                break;
            case "bg2_face_value2":
                break;
            case "bg2_face_value3":
                break;
            case "bg2_itembg1":
                break;
            case "bg2_itembg2":
                break;
            case "bg2_itembg3":
                break;
            case "bg2_itemicon1":
                break;
            case "bg2_itemicon2":
                break;
            case "bg2_itemicon3":
                break;
            case "bg2_itemnum1":
                break;
            case "bg2_itemnum2":
                break;
            case "bg2_itemnum3":
                break;
            case "bg2_panel_btnget":
                break;
            case "bg2_panel_received":
                panelReceived[2] = dataBind.gameObject;
                break;
            case "bg3_btnget":
                getBtn[3] = dataBind.GetComponent<Button>();
                break;
            case "bg3_cell_valuable1":
                break;
            case "bg3_cell_valuable2":
                break;
            case "bg3_cell_valuable3":
                break;
            case "bg3_face_value1":
                break;
            case "bg3_face_value2":
                break;
            case "bg3_face_value3":
                break;
            case "bg3_itembg1":
                break;
            case "bg3_itembg2":
                break;
            case "bg3_itembg3":
                break;
            case "bg3_itemicon1":
                break;
            case "bg3_itemicon2":
                break;
            case "bg3_itemicon3":
                break;
            case "bg3_itemnum1":
                break;
            case "bg3_itemnum2":
                break;
            case "bg3_itemnum3":
                break;
            case "bg3_panel_btnget":
                break;
            case "bg3_panel_received":
                panelReceived[3] = dataBind.gameObject;
                break;
            case "image_gift":
                break;
            case "panel_tag":
                break;
            case "title":
                break;
        }
    }

    private void SetTimer(float elapsedSeconds, float totalSeconds)
    {
    }
}
