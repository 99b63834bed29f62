/*
 * Shows a dialog where the player picks how many of one held item to use or sell, and shows the
 * item's name, icon, face value and a per-unit amount multiplied by the chosen count. The static
 * gameItemInfo must be set before the view starts, because StartBegin looks up the item record
 * from its id and Bind reads the held count through its databaseId. The buttons, slider and input
 * field share one path: buttons move the slider, and the slider's change listener writes the input
 * text and the static useNum that callers read. The static send methods write request packets.
 * ItemUseHandler stores the server reply in static fields, and ItemUseHandlerDoEvent acts on them
 * by closing or refreshing whichever other dialogs are open and showing a tip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;
using DG.Tweening;
using Talritec.UI;

/*************Unity菌类自带命名空间以上，程序自定义命名空间以下****************/
//通用的道具使用对话框

public class ViewGeneraUseLogic : UIViewDataBind
{
    /// <summary>
    /// Set in StartBegin and OnSpawn and cleared in OnDeSpawn, so it is null while no use dialog is
    /// active.
    /// </summary>
    public static ViewGeneraUseLogic instance;
    /// <summary>
    /// 要使用的道具
    /// </summary>
    public static GameItem gameItemInfo;

    /// <summary>
    /// Per-unit amount behind item_nmb: effectAfterUse in use mode, giftpoints in sell mode.
    /// ShowResListener multiplies it by the slider value.
    /// </summary>
    long preValue = 0;
    /// <summary>
    /// Item record looked up from gameItemInfo.id in StartBegin, before any Bind call reads it.
    /// </summary>
    Item fixedItemInfo;

    /// <summary>
    /// 使用数量Slider
    /// </summary>
    Slider select_slider;
    /// <summary>
    /// 基本该道具拥有总数
    /// </summary>
    long propCount = 0;
    /// <summary>
    /// 使用数字
    /// </summary>
    public static long useNum = 0;

    /// <summary>
    /// Its text mirrors the slider, and typed values are clamped into 1..propCount when editing
    /// ends.
    /// </summary>
    InputField inputField;

    /// <summary>
    /// Only read while binding, so it must be set before the dialog opens or refreshes.
    /// </summary>
    public static bool isUseOrSell = true;		//是否为使用道具的界面，否则为出售道具的界面

    protected override bool IsBindOnAwake
    {
        get { return true; }
    }
    /// <summary>
    /// Listeners are attached once here, and the lambdas read select_slider and inputField only
    /// when they fire, so the order in which the keys arrive does not matter. The buttons never
    /// touch the text or useNum directly; they change the slider and rely on its listener to sync
    /// the rest.
    /// </summary>
    public override void BindOnAwake(DataBind dataBind)
    {
        switch(dataBind.key)
        {
            //点击btn_reduce_num按钮，让数量减去1
            case "btn_reduce_num":
                dataBind.GetComponent<Button>().onClick.AddListener(delegate {
                    // A Unity Slider clamps value to its min and max, so pressing this at 1 keeps
                    // it at 1 and fires no change event.
                    select_slider.value -= 1;
                });
                break;
            //点击btn_add_num按钮，让数量加1
            case "btn_add_num":
                dataBind.GetComponent<Button>().onClick.AddListener(delegate {
                    select_slider.value += 1;
                });
                break;
            //点击btn_add_max按钮，让数量变为最大值
            case "btn_add_max":
                dataBind.GetComponent<Button>().onClick.AddListener(delegate {
                    // The held count read here is the same value Bind used as the slider's
                    // maxValue, so this moves the slider to its top.
                    select_slider.value = ANetModulesDataAtlas.userInfo.itemDic[gameItemInfo.databaseId].count;
                });
                break;
            //使数量与滑动条和输入框绑定
            case "select_slider":
                select_slider = dataBind.GetComponent<Slider>();
                select_slider.onValueChanged.AddListener(delegate (float value) {
                    // The cast truncates, so a value of 3.7 shows "3" and stores useNum 3.
                    inputField.text = ((int)value).ToString();
                    useNum =(long)value;
                });
                break;
            case "training_num":
                inputField = dataBind.GetComponent<InputField>();
                // Example with propCount 10: "0" restores the last accepted count, "25" becomes
                // 10, "4" is accepted, and "abc" is restored. The slider assignments fire
                // onValueChanged, which rewrites the same value into the text and useNum.
                inputField.onEndEdit.AddListener(delegate (string str) {
                    long input = 0;
                    if (long.TryParse(str, out input))
                    {
                        if (input < 1)
                        {
                            // An input below 1 restores the last accepted count rather than
                            // snapping to 1.
                            inputField.text = useNum.ToString();
                        }
                        else if (input > propCount)
                        {
                            inputField.text = propCount.ToString();
                            useNum = propCount;
                            select_slider.value = useNum;
                        }
                        else
                        {
                            useNum = input;
                            select_slider.value = useNum;
                        }
                    }
                    else
                    {
                        inputField.text = useNum.ToString();
                    }
                });
                break;
        }
    }

    /// <summary>
    /// Fills each bound element by its key, using fixedItemInfo from StartBegin and the user's
    /// current item count.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
			//道具标题
            case "item_title":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(fixedItemInfo.itemName);
                break;
            //道具背景
            case "item_bg":
                if (this.fixedItemInfo != null)
                {
                    // The quality record is keyed by the item level as a string, and its bottom
                    // field names the icon record for the background.
                    Itemquality itemquality = ADataAtlasManager.GetDataWithTypeById<Itemquality>(this.fixedItemInfo.itemLevel.ToString());
                    Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(itemquality.bottom);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
                }
                break;
            //道具图标
            case "item_icon":
                if (this.fixedItemInfo != null)
                {
                    Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(this.fixedItemInfo.iconId);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
                }
                break;
			//面值
            case "face_value":
                if (this.fixedItemInfo != null)
                {
                    // The face value is shown only when numberSign is 1, the same test that shows
                    // cell_valuable.
                    if (this.fixedItemInfo.numberSign == 1)
                    {
                        dataBind.Text.text = ZaldeVexTools.ToItemFaceString(long.Parse(this.fixedItemInfo.effectAfterUse));
                    }
                }
                break;
            //持有数量
            case "item_num":
                dataBind.Text.text = (ANetModulesDataAtlas.userInfo.itemDic[gameItemInfo.databaseId].count).ToResourceString();
                break;
            //功能
            case "item_function":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(fixedItemInfo.itemDescription);
                break;

            //对此Slider进行绑定
            case "select_slider":
                // A minimum of 1 means at least one unit is always selected, and the maximum is
                // the count currently held. Setting the value to 1 fires the listener, which syncs
                // the input text and useNum.
                select_slider.minValue = 1;                
                select_slider.maxValue = ANetModulesDataAtlas.userInfo.itemDic[gameItemInfo.databaseId].count;
                select_slider.value = 1;
                break;

            case "training_num":
                // Captured at each bind as the upper bound that the onEndEdit clamp uses.
                propCount = ANetModulesDataAtlas.userInfo.itemDic[gameItemInfo.databaseId].count;
                select_slider.value = 1;
                inputField.text = select_slider.value.ToInt().ToString();
                useNum = 1;
                break;

            case "cell_valuable":
                if (this.fixedItemInfo != null)
                {
                    if (this.fixedItemInfo.numberSign == 1)
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                }
                break;

            case "panel_use":
                if (this.fixedItemInfo != null)
                {
                    // Exactly one of panel_use and panel_sell is shown, chosen by isUseOrSell.
                    // When fixedItemInfo is null, both keep their current state.
                    if (isUseOrSell)
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                }
                break;

            case "panel_sell":
                if (this.fixedItemInfo != null)
                {
                    if (!isUseOrSell)
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                }
                break;

			//道具信息的显示隐藏
			case "panel_info":
				if (this.fixedItemInfo != null) {
                    // Shown in sell mode or for the item types listed in CanShowResType, and in
                    // either case only when resType is not empty.
                    if ((CanShowResType(this.fixedItemInfo) || !isUseOrSell) && this.fixedItemInfo.resType != "")
                    {
						dataBind.gameObject.SetActive(true);
					} else {
						dataBind.gameObject.SetActive(false);
					}
				}
				break;
            case "item_info":
                if (this.fixedItemInfo != null)
                {
                    Text text = dataBind.Text;
                    // In use mode the label comes from the resType text; in sell mode it is the
                    // contribution text.
                    if (CanShowResType(this.fixedItemInfo) || !isUseOrSell)
                    {
                        if (isUseOrSell)
                        {
                            if (this.fixedItemInfo.resType!="")
                            {
                                 text.text = (ZaldeVexTools.GetStringContentFormat(this.fixedItemInfo.resType) + ":");
                            }                           
                        }
                        else {
                            text.text = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(EnumTextID.get_contribution.ToText()).content + ":";
                        }
                    }
                }
                break;
			//道具信息中资源数值显示
			case "item_nmb":
                if (this.fixedItemInfo != null)
                { 
                    Text text = dataBind.Text;                    
                    // The listener is removed before it is added, so refreshing the bindings does
                    // not stack copies. Delegates for the same instance method compare equal, so
                    // RemoveListener finds the earlier one.
                    select_slider.onValueChanged.RemoveListener(ShowResListener);

                    if (CanShowResType(this.fixedItemInfo)||!isUseOrSell)
                    {
                        if (isUseOrSell)
                        {
                            preValue = long.Parse(this.fixedItemInfo.effectAfterUse);
                        }
                        else
                        {
                            preValue = this.fixedItemInfo.giftpoints;
                        }
                        select_slider.onValueChanged.AddListener(ShowResListener);
                        // Resetting to 1 fires ShowResListener if the value changed, and the next
                        // line writes preValue times 1 either way. For example, 1234567 shows as
                        // "1,234,567".
                        select_slider.value = 1;
                        text.text = string.Format("{0:0,0}", preValue);
                    }
                }
                break;
        }
        yield break;
    }

    /// <summary>
    /// The item_nmb bind is looked up by key on each change. For example, effectAfterUse "5000"
    /// with a slider value of 3 shows "15,000".
    /// </summary>
    void ShowResListener(float value)
    {
        GetDataBind(string.Format("{0}", "item_nmb")).Text.text = string.Format("{0:0,0}", preValue * (int)value);
    }
    public override void StartBegin()
    {
        //绑定执行前执行，用来初始化信息
        instance = this;
        // gameItemInfo must already be assigned, because its id is read here.
        fixedItemInfo = ADataAtlasManager.GetDataWithTypeById<Item>(gameItemInfo.id);
    }

    public override void Destroy()
    {
        // Resets the static count so the next reader sees 1 until a new selection is made.
        useNum = 1;
    }

    /// <summary>
    /// Returns true for exactly eight item types, the ones whose amount is shown in the info panel
    /// in use mode.
    /// </summary>
    bool CanShowResType(Item item)
    {
        if (item.itemType == (int)ItemType.add_resource
            || item.itemType == (int)ItemType.add_enlargebasechapters
            || item.itemType == (int)ItemType.add_build_task
            || item.itemType == (int)ItemType.add_present
            || item.itemType == (int)ItemType.add_vip_experience
            || item.itemType == (int)ItemType.add_enlarge_set_queue_capacity
            || item.itemType == (int)ItemType.add_enlarge_research_queue_capacity
            || item.itemType == (int)ItemType.add_ResourcesCapacity)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 发送道具使用消息
    /// 正在使用的道具
    /// 使用数量
    /// isUseGold : 默认值0  使用资源标识  没有不传 0是代表用普通规则，1代表使用道具
    /// useGoalID: 默认 -1 使用目标对象标识
    /// </summary>
    public static void SendUseItemMessage(string itemID, long useCount = 1, int isUseGold = 0, long useGoalID = -1)
    {
        // The write delegate records the id and count in statics, which ItemUseHandlerDoEvent
        // later uses for the special handling and the tip text. The fields are written in order:
        // int32, string16 id, int64 count, byte flag, int64 target. The reply handlers below carry
        // the same 13 in their NetAttribute.
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            usedItemId = itemID;
            usedItemCount = useCount;
            writer.WriteInt32(13);                      //序列号
            writer.WriteString16(itemID);               //物品id
            writer.WriteInt64(useCount);                //数量
            writer.WriteByte((byte)isUseGold);			//默认值0  使用资源标识  没有不传 0是代表用普通规则，1代表使用道具
            writer.WriteInt64(useGoalID);				//默认 -1 使用目标对象标识  	 							         
        }, delegate ()
        {
            ADebug.Log("useprop request has been send!");
        });
    }

    /// <summary>
    /// 出售物资的消息
    /// </summary>
    public static void SendSellItemMessage(string itemID, int useCount =1)
    {
        // Fields are written in order: int32, byte, string16 id, int32 count. Unlike the use
        // request, this sets no static fields.
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            writer.WriteInt32(0X33); //序列号
            writer.WriteByte(0X19); //出售道具的标记
            writer.WriteString16(itemID); //物品id
            writer.WriteInt32(useCount); //数量             
        }, delegate ()
        {
            ADebug.Log("Sell Item Message has been send!");
        });
    }

    /// <summary>
    /// 根据该道具如果有可使用的需求，则点使用一直有反应，没有使用需求则不可再点使用。
    /// </summary>
    /// <returns></returns>
    public static bool IsUsable()
    {
        // Reads the backpack adapter's selected item, not this dialog's item. It returns true for
        // any useType other than normal.
        if (ViewBackpackItemAdapter.fixedItemInfo.useType!= (int)ItemUseType.normal)
        {
            return true;
        }
        return false;
    }
    //道具使用服务端反馈
    [NetAttribute(0, 0, (byte)13)]
    public static void ItemUseHandler(NetStream reader)
    {
        // Stores the reply in statics that ItemUseHandlerDoEvent, registered with the same 13,
        // acts on.
        ADebug.Log("[useprop responsed]");

        itemUseResult = reader.ReadByte();
        if (itemUseResult == 0)
        {
            // Only a result of 0 carries an item id. Any other result leaves itemUseID as it was
            // after the previous reply.
            itemUseID = reader.ReadString16();
        }
    }

    /// <summary>
    /// Set when a use request is written and read when its reply is handled.
    /// </summary>
    static string usedItemId;
    static long usedItemCount;

    static byte itemUseResult;
    static string itemUseID;

    [NetAttribute(0, 1, (byte)13)]
    public static void ItemUseHandlerDoEvent()
    {
        // A non-zero result does nothing at all.
        if (itemUseResult == 0)
        {
            #region 通用逻辑
            string item_Id = itemUseID;
            GameItem gameItem = null;
            // The use dialog is closed first, and then each other open view is refreshed or
            // closed.
            AUIManager.CloseDialog("generaUseWindow");		//关闭道具使用界面
            if (AUIManager.openedDialogs.ContainsKey("itemMoreInfo"))
            {
                // 如果道具使用后已经没有这个道具了则关闭介绍界面
                if (!ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(ViewItemMoreInfoLogic.gameItemInfo.id, out gameItem))
                {
                    AUIManager.CloseDialog("itemMoreInfo");
                }
                else
                {
                    //区别于直接使用道具使用道具后刷新界面
                    ViewItemMoreInfoLogic.instance.RefreshDataBind();
                }
            }
            if (AUIManager.openedDialogs.ContainsKey("backpack"))
            {
                // In the world scene, using this item closes both the info view and the backpack.
                if (ASceneManager.Instance.isInWorld && itemUseID == "Random_Chronosphere")
                {
                    AUIManager.CloseDialog("itemMoreInfo");
                    AUIManager.CloseDialog("backpack");
                }
                ViewBackpackCellMapper itemCell = null;
                if (ViewBackpackItemAdapter.backpackCellDic.TryGetValue(gameItemInfo.id, out itemCell))
                {
                    // The icon plays back_icon2 if the item is still held and back_icon if it is
                    // used up. After 1.3 s the icon's color and scale are reset.
                    Animator icon_animator = itemCell.cellIcon.GetComponent<Animator>();
                    icon_animator.enabled = true;
                    if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId(gameItemInfo.id, out gameItem))
                    {
                        icon_animator.ReWindAndPlay("back_icon2");
                    }
                    else
                    {
                        icon_animator.ReWindAndPlay("back_icon");
                    }
                    DOTween.Sequence().AppendInterval(1.3f).AppendCallback(delegate ()
                    {
                        if (itemCell == null)
                        {
                            return;     // the backpack was refreshed: the cell is gone
                        }
                        itemCell.cellIcon.color = Color.white;
                        itemCell.cellIcon.transform.localScale = Vector3.one;
                    }).Play();
                }
                DOTween.Sequence().AppendInterval(1.1f).AppendCallback(delegate ()
                {
                    // After 1.1 s the whole backpack is refreshed when the flag is set or no held
                    // entry was found, meaning gameItem is null. Otherwise only the cell's count
                    // text is updated.
                    if (ViewGeneraUseLogic.isNeedRefreshBackpack || gameItem == null)
                    {
                        ViewBackpackLogic.BackPackRefresh();
                    }
                    else
                    {
                        itemCell.cellNum.text = gameItem.count.ToString();
                    }
                }).Play();
            }
            if (AUIManager.openedDialogs.ContainsKey("CityBuffPropView"))
            {
                ViewCityBuffPropLogic.instance.RefreashDialog();
            }
            if (AUIManager.openedDialogs.ContainsKey("CityBuffView"))
            {
                // The first ViewCityBuffAdapter under the view, inactive ones included, is
                // destroyed before the dialog refreshes.
                GameObject.DestroyImmediate(ViewCityBuffLogic.instance.GetComponentsInChildren<ViewCityBuffAdapter>(true)[0]);
                ViewCityBuffLogic.instance.RefreashDialog();
            }
            //刷新试验场选择兵种界面
            if (AUIManager.IsDialogOpen("SoldierBackPackView"))
            {
                RedAlert.ViewArmyBackPackLogic logic = AUIManager.openedDialogs["SoldierBackPackView"].GetComponent<RedAlert.ViewArmyBackPackLogic>();
                logic.RefreshFragmentList();
                logic.RefreshArmysList();
            }

            if (AUIManager.openedDialogs.ContainsKey("AcceWithPropsDialog"))
            {
                // After 0.2 s the dialog stays open only if the current building still has timers
                // and valid acceleration items remain; otherwise it is closed.
                DOTween.Sequence().AppendInterval(0.2f).AppendCallback(delegate ()
                {
                    if (ANetModulesDataAtlas.currentBuilding.timersSize > 0 && ViewAccelerateWithPropsAdapter.IsContainValidAccProps())
                    {
                        ViewAccelerateWithPropsLogic.instance.RefreashDialogFull();
                    }
                    else
                    {
                        AUIManager.CloseDialog("AcceWithPropsDialog");
                    }
                }).Play();
            }

            if (AUIManager.openedDialogs.ContainsKey("useWithNuclearFuel"))
            {
                DOTween.Sequence().AppendInterval(0.2f).AppendCallback(delegate ()
                {
                    if (ANetModulesDataAtlas.currentBuilding.timersSize > 0 && ViewUseNuclearAdapter.IsContainValidAccProps())
                    {
                        ViewUseNuclearFuelLogic.instance.RefreashDialogFull();
                    }
                    else
                    {
                        AUIManager.CloseDialog("useWithNuclearFuel");
                    }
                }).Play();
            }

            if (ViewUsePropsLogic.Instance != null)
            {
                ViewUsePropsLogic.Instance.RefreshDataBind();
            }
            if (ViewForgingLogic.instance != null)
            {
                ViewForgingLogic.instance.RefreshDataBind("num_SteelIngot_need2");
                ViewForgingLogic.instance.RefreshDataBind("num_SteelIngot_need");
            }
            #endregion

            #region 物品特殊处理
            int usedType = 0;
            string usedName = string.Empty;
            // The item is looked up by the id stored when the request was sent. If no record is
            // found, usedType stays 0 and the name stays empty, which falls through to the generic
            // tip.
            Item item = ADataAtlasManager.GetDataWithTypeById<Item>(usedItemId);
            if (null != item)
            {
                usedType = item.itemType;
                usedName = item.itemName;
            }

            // Helper items open the getitemInfo dialog. Decompose items show a decompose tip, and
            // all other items show a generic tip. Both tips are formatted with the item name text
            // and the used count.
            if (usedType == (int)ItemType.active_help_user)
            {
                View itemView = ADataAtlasManager.GetDataWithTypeById<View>("getitemInfo");
                Dialog gotMore = AUIManager.OpenDialog(string.Format("{0}{1}", itemView.path, itemView.uID));
                gotMore.SetDialogState("default");
            }
            else if (usedType == (int)ItemType.decompose_equipment_again)
            {
                View specialEffect = ADataAtlasManager.GetDataWithTypeById<View>("Specialeffects_props");
                ViewTipsAfterUseItemLogic.textContent = string.Format(ZaldeVexTools.GetStringContentFormat("text_But_decompose3"), ZaldeVexTools.GetStringContentFormat(usedName), usedItemCount);
                AUIManager.ShowTip(string.Format("{0}{1}", specialEffect.path, specialEffect.uID));
            }
            else
            {
                View specialEffect = ADataAtlasManager.GetDataWithTypeById<View>("Specialeffects_props");
                ViewTipsAfterUseItemLogic.textContent = string.Format(ZaldeVexTools.GetStringContentFormat("AfterUseItemTips"), ZaldeVexTools.GetStringContentFormat(usedName), usedItemCount);
                AUIManager.ShowTip(string.Format("{0}{1}", specialEffect.path, specialEffect.uID));
            }

            if (AUIManager.openedDialogs.ContainsKey("researchAccelerate"))
            {
                AUIManager.CloseDialog("researchAccelerate");
            }
            #endregion

            ANotifications.OnItemUsed();

            // This check uses the id from the reply, not the one stored with the request.
            if (item_Id == "copy_resetting")
            {
                ViewRuinsLogic.RefreshView();
            }
        }
    }

    /// <summary>
    /// 在view激活时调用
    /// </summary>
    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    /// <summary>
    /// 在view开始销毁时调用
    /// </summary>
    public override void OnDeSpawn()
    {
        // base runs first, and the static is cleared only afterwards.
        base.OnDeSpawn();
        instance = null;
    }

    /// <summary>
    /// 是否需要刷新背包
    /// </summary>
    public static bool isNeedRefreshBackpack = false;
}
