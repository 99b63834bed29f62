/*
 * Binds one exchange-activity cell's widgets by DataBind key and handles its two buttons. Bind
 * stores the reward icon, background and exchange button. It also fills four BoxContent slots
 * (background, icon, count) and three panel GameObjects from numbered keys. The box button opens
 * the prop_detail module for rewardId. The exchange button requests the reward for the current
 * activity and this cell's actId. BoxContent.FillBox later renders an
 * ExchangeActvtInfo.ExchangePart into a slot by looking up item or equip table data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using XLua;

/// <summary>
/// Uiviewdatabind中绑定的类  可以完成绑定后的各种操作
/// </summary>
[Hotfix]
[LuaCallCSharp(GenFlag.No)]
public class ViewActivityExchangeCellMapper : UIViewDataBind
{
    public MyImage rewardIcon;
    public MyImage rewardBg;
    public UnityEngine.UI.Button exchangeBtn;
    public int actId;
    public string rewardId;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        yield return 0;
        switch (dataBind.key)
        {
            case "boxbtn":
                {
                    rewardIcon = dataBind.GetComponent<MyImage>();
                    // The same DataBind supplies both the MyImage for rewardIcon and the Button
                    // that opens the detail view; listeners are added, not replaced.
                    dataBind.GetComponent<Button>().onClick.AddListener(BoxOnclickAction);
                    break;
                }
            case "btnget":
                {
                    exchangeBtn = dataBind.GetComponent<UnityEngine.UI.Button>();
                    exchangeBtn.onClick.AddListener(RewardOnclickAction);
                    break;
                }
            case "boxbg":
                {
                    rewardBg = dataBind.GetComponent<MyImage>();
                    break;
                }
            // Numbered keys map to zero-based slots: itembg1 goes to boxes[0] and itembg4 goes to
            // boxes[3]. The icon and num keys follow the same pattern.
            case "itembg1":
                {
                    boxes[0].bg = dataBind.GetComponent<MyImage>();
                    break;
                }
            case "itembg2":
                {
                    boxes[1].bg = dataBind.GetComponent<MyImage>();
                    break;
                }
            case "itembg3":
                {
                    boxes[2].bg = dataBind.GetComponent<MyImage>();
                    break;
                }
            case "itembg4":
                {
                    boxes[3].bg = dataBind.GetComponent<MyImage>();
                    break;
                }
            case "itemicon1":
                {
                    boxes[0].icon = dataBind.GetComponent<MyImage>();
                    break;
                }
            case "itemicon2":
                {
                    boxes[1].icon = dataBind.GetComponent<MyImage>();
                    break;
                }
            case "itemicon3":
                {
                    boxes[2].icon = dataBind.GetComponent<MyImage>();
                    break;
                }
            case "itemicon4":
                {
                    boxes[3].icon = dataBind.GetComponent<MyImage>();
                    break;
                }
            case "itemnum1":
                {
                    boxes[0].count = dataBind.GetComponent<Text>();
                    break;
                }
            case "itemnum2":
                {
                    boxes[1].count = dataBind.GetComponent<Text>();
                    break;
                }
            case "itemnum3":
                {
                    boxes[2].count = dataBind.GetComponent<Text>();
                    break;
                }
            case "itemnum4":
                {
                    boxes[3].count = dataBind.GetComponent<Text>();
                    break;
                }
            // Only three panel keys exist, matching the three-element boxPanel array, while there
            // are four box slots.
            case "panel_item1":
                {
                    boxPanel[0] = dataBind.gameObject;
                    break;
                }
            case "panel_item2":
                {
                    boxPanel[1] = dataBind.gameObject;
                    break;
                }
            case "panel_item3":
                {
                    boxPanel[2] = dataBind.gameObject;
                    break;
                }
        }
    }

    /// <summary>
    /// 兑换按钮响应
    /// </summary>
    private void RewardOnclickAction()
    {
        // Combines the activity id held statically by ViewActivityCenterAdapter with this cell's
        // actId, so actId must be assigned before the button can be pressed.
        ViewActivityCenterLogic.GetActivityReward(ViewActivityCenterAdapter.activityId, actId);
    }

    private void BoxOnclickAction()
    {
        // Builds a one-count props GameItem for rewardId and sets isFromLucky before opening the
        // prop_detail module, which reads these static fields.
        ViewItemMoreInfoLogic.gameItemInfo = new GameItem(-1, rewardId, 1, ZaldeVexConst.ItemType.props);
        ViewItemMoreInfoLogic.isFromLucky = true;
        DoModule("prop_detail");
    }

    /// <summary>
    /// One reward slot. Bind assigns bg, icon and count, and all three must be set before FillBox,
    /// which writes to each.
    /// </summary>
    public class BoxContent
    {
        public MyImage bg;
        public MyImage icon;
        public Text count;

        public void FillBox(ExchangeActvtInfo.ExchangePart part)
        {
            // Only "item" and "equip" parts render; any other type leaves the slot as it was.
            switch (part.type)
            {
                case "item":
                    {
                        var item = ADataAtlasManager.GetDataWithTypeById<Item>(part.id);
                        // A missing item logs its id and leaves the slot unchanged. A missing
                        // equip, below, returns without logging.
                        if (item == null)
                        {
                            ADebug.LogError("没这个东西  {0}", part.id);
                            return;
                        }
                        ZaldeVexTools.SetImageSprite(icon, item.iconId);
                        // The background comes from the Itemquality row keyed by the level as a
                        // string: itemLevel 3 selects row "3" and uses its bottom sprite.
                        ZaldeVexTools.SetImageSprite(bg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(item.itemLevel.ToString()).bottom);
                        count.text = part.count.ToString();
                     }
                    break;
                case "equip":
                    {
                        var equip = ADataAtlasManager.GetDataWithTypeById<Equip>(part.id);
                        if (equip == null)
                        {
                            return;
                        }
                        ZaldeVexTools.SetImageSprite(icon, equip.iconId);
                        // The same lookup as for items, keyed by equipQuality instead of
                        // itemLevel.
                        ZaldeVexTools.SetImageSprite(bg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(equip.equipQuality.ToString()).bottom);
                        count.text = part.count.ToString();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// The four slots exist from construction so Bind can assign into them by index.
    /// </summary>
    public BoxContent[] boxes = {
            new BoxContent(),
            new BoxContent(),
            new BoxContent(),
            new BoxContent()
    };

    /// <summary>
    /// The three panel slots are filled by the panel_item1 to panel_item3 keys.
    /// </summary>
    public GameObject[] boxPanel =  {
            null, null, null
    };
}
