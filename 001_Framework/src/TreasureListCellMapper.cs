/*
 * Shows one reward in a list cell, with fields bound by UIBind names; prize_item_bg is bound both
 * as an image and as a button. Setup fills the name, icon, quality background, count and face
 * value from a TaskRewardItem. It also sets the button to open an item-info dialog for that
 * reward.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using Talritec.UI;

public class TreasureListCellMapper: ListViewCell   
{
    [UIBind("prize_item_icon")]
    MyImage prizeIcon;
    [UIBind("prize_item_bg")]
    MyImage prizeBg;
    [UIBind("prize_item_name")]
    Text prizeName;
    [UIBind("prize_item_num")]
    Text PrizeNum;
    [UIBind("cell_valuable")]
    GameObject panelFaceValue;
    [UIBind("face_value")]
    Text faceValue;
    [UIBind("prize_item_bg")]
    Button moreInfoBtn;
    [UIBind("panel_starbg_equip")]
    GameObject panelStars;
    protected override bool IsBindOverrited
    {
        get { return false; }
    }
    public override void Awake()
    {
        base.Awake();
    }

    public void Setup(TaskRewardItem taskRewardItem)
    {
        prizeName.text = ZaldeVexTools.GetStringContentFormat(taskRewardItem.nameId);
        ZaldeVexTools.SetImageSprite(prizeIcon,taskRewardItem.iconId);
        // A level of -1 leaves the background sprite unchanged; any other level, as a string,
        // selects an Itemquality record whose bottom sprite is used.
        if (taskRewardItem.level!=-1)
        {
            ZaldeVexTools.SetImageSprite(prizeBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(taskRewardItem.level.ToString()).bottom);
        }
        // A count of 3 shows as "x3".
        PrizeNum.text = "x" + taskRewardItem.count;

        if (taskRewardItem.item != null)
        {
            ZaldeVexTools.SetFaceValue(taskRewardItem.item, faceValue);
        }
        else
        {

            faceValue.gameObject.gameObject.SetActive(false);
        }

        if (taskRewardItem.equip != null)
        {
            panelStars.SetActive(true);
            
        }

        if (moreInfoBtn != null)
        {
            // Clearing listeners first stops a reused cell from stacking one callback per Setup
            // call.
            moreInfoBtn.onClick.RemoveAllListeners();
            moreInfoBtn.onClick.AddListener(() =>
            {
                // The lambda captures this call's taskRewardItem, so the static item is set from
                // the reward shown when the button was last set up.
                ViewItemMoreInfoLogic.gameItemInfo = new GameItem()
                {
                   id = taskRewardItem.item.id,
                   count=taskRewardItem.count,
                    databaseId = -1
                };
                // The dialog is opened by the itemMoreInfo view's path followed by its uID.
                View view = ADataAtlasManager.GetDataWithTypeById<View>("itemMoreInfo");
                var dialog = AUIManager.OpenDialog(view.path + view.uID);
                
                
            });
        }
    }
}
