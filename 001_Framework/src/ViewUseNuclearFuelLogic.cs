/*
 * Runs the nuclear fuel dialog for the current building. It shows the building's remaining consume
 * timer, lets the player choose how many of the selected prop to use, and switches automatic
 * loading on or off. StartBegin finds the timer, decides between the use and buy buttons, and
 * subscribes to item changes. Bind wires each data-bound widget by key and reads the adapter's
 * static selectedItem. RefreashDialog and RefreashDialogFull first unsubscribe through Destroy,
 * then repeat StartBegin and rebind; the full variant also clears the selection. The static
 * instance is how the adapter and the static network handlers reach the live dialog.
 */
using DG.Tweening;
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewUseNuclearFuelLogic : UIViewDataBind
{
    /// <summary>
    /// Set in Awake and OnSpawn, and cleared in OnDeSpawn. Static callers such as UseAccProps and
    /// AutoAddEvent dereference it.
    /// </summary>
    public static ViewUseNuclearFuelLogic instance;
    public static Text timerText;
    public static Text accTime;

    public int useCount = 0;

    /// <summary>
    /// The building's timer taken from TimerManager, or a new Timer when no entry exists.
    /// </summary>
    public static Timer currentTimer = null;
    private int leftTime;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }


    public override void StartBegin()
    {
        // The key is the building's database id with "CONSUME" appended.
        TimerManager.timerMapper.TryGetValue(ANetModulesDataAtlas.currentBuilding.dataBaseId + "CONSUME", out currentTimer);
        // A new Timer stands in when the lookup leaves currentTimer null, so the fields read below
        // and in Bind are available.
        if (currentTimer == null)
        {
            currentTimer = new Timer();
        }
        // Remaining seconds are last minus now plus start. For example, start 1000, now 1200 and
        // last 600 give 400.
        leftTime = (int)(currentTimer.last - currentTimer.now + currentTimer.start);
        // This call also rebuilds the adapter's static itemList. That list is what the prop_list
        // binding will display.
        if (ViewUseNuclearAdapter.IsContainValidAccProps())
        {
            GetDataBind("btn_use").gameObject.SetActive(true);
            GetDataBind("btn_buy").gameObject.SetActive(false);
        }
        else
        {
            GetDataBind("btn_use").gameObject.SetActive(false);
            GetDataBind("btn_buy").gameObject.SetActive(true);
        }

        // Destroy removes this subscription. The refresh methods call Destroy before StartBegin,
        // so the handler is not added twice.
        ANotifications.onItemChange += instance.RefreashDialogFull;


    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "accelerationhold":
                {
                    // The hold time shown is holdTime multiplied by the owned count. For example,
                    // 60 seconds times 5 items shows 300 seconds.
                    accTime = dataBind.GetComponent<Text>();
                    if (ViewUseNuclearAdapter.selectedItem != null)
                    {
                        Item temp = ADataAtlasManager.GetDataWithTypeById<Item>(ViewUseNuclearAdapter.selectedItem.id);
                        int tempCount = (int)ViewUseNuclearAdapter.selectedItem.count;
                        accTime.text = RATime.SecondsAsFormattedString(temp.holdTime * tempCount);
                    }
                    else
                    {
                        accTime.text = RATime.SecondsAsFormattedString(0);
                    }
                    break;
                }
            case "btn_left":
                {
                    //左滑动按钮
                    break;
                }
            case "btn_right":
                {
                    //右滑动按钮
                    break;
                }
            case "prop_list":
                {
                    // Any adapter already on the ListView is destroyed before a new one is added,
                    // so the list is driven by a freshly initialized adapter.
                    ListView listView = dataBind.GetComponentInChildren<ListView>();
                    ViewUseNuclearAdapter temp = listView.gameObject.GetComponent<ViewUseNuclearAdapter>();
                    if (temp != null)
                    {
                        GameObject.Destroy(temp);
                    }
                    listView.Adapter = listView.gameObject.AddComponent<ViewUseNuclearAdapter>();
                    break;
                }
            case "select_slider":
                {
                    // The slider spans 0 to the owned count and starts at the full count.
                    if (ViewUseNuclearAdapter.selectedItem != null)
                    {
                        Slider numSlider = dataBind.GetComponent<Slider>();
                        Item itemInfo = ADataAtlasManager.GetDataWithTypeById<Item>(ViewUseNuclearAdapter.selectedItem.id);
                        int tempItemPropCount = (int)ViewUseNuclearAdapter.selectedItem.count;
                        numSlider.minValue = 0;
                        numSlider.maxValue = tempItemPropCount;
                        float temp = tempItemPropCount;
                        numSlider.value = temp;
                    }
                    break;
                }
            case "time":
                {
                    timerText = dataBind.GetComponent<Text>();
                    // Removing before adding keeps exactly one subscription per handler across
                    // rebinds. A new delegate for the same target and method matches the old one
                    // on removal.
                    if (currentTimer != null)
                    {
                        currentTimer.doEveryFrame -= new DoEveryFrameHandler(this.SetTimer);
                        currentTimer.doTimerDone -= new DoTimerDone(this.CloseThisDialog);
                        currentTimer.doEveryFrame += new DoEveryFrameHandler(this.SetTimer);
                        currentTimer.doTimerDone += new DoTimerDone(this.CloseThisDialog);
                    }
                    break;
                }
            case "time_progressBar":
                {
                    Slider progressBar = dataBind.GetComponent<Slider>();
                    if (currentTimer != null)
                    {
                        progressBar.minValue = 0;
                        // The bar's maximum is the timer's total duration, which SetTimer counts
                        // down.
                        progressBar.maxValue = currentTimer.last;
                    }
                    break;
                }
            case "training_num":
                {
                    // Keeps the slider, the input field, the hold-time text and useCount in step
                    // for the selected item.
                    var numInputField = dataBind.GetComponent<InputField>();
                    if (ViewUseNuclearAdapter.selectedItem != null)
                    {
                        numInputField.enabled = true;
                        Item fixedItemInfo = ADataAtlasManager.GetDataWithTypeById<Item>(ViewUseNuclearAdapter.selectedItem.id);
                        int maxUseCount = (int)ViewUseNuclearAdapter.selectedItem.count;

                        ViewUseNuclearFuelLogic.accTime = instance.GetDataBind("accelerationhold").GetComponent<Text>();

                        var slider = instance.GetDataBind("select_slider").GetComponent<Slider>();
                        slider.onValueChanged.RemoveAllListeners();
                        slider.onValueChanged.AddListener(value =>
                        {

                            // Values below 1 snap to 1. That assignment fires this listener again
                            // with 1, and that call applies the update, so at least one item is
                            // always chosen.
                            if (value < 1)
                            {
                                slider.value = 1;
                                return;
                            }

                            numInputField.text = ((int)value).ToString();

                            ViewUseNuclearFuelLogic.accTime.text = RATime.SecondsAsFormattedString(fixedItemInfo.holdTime * (int)value);
                            useCount = (int)value;
                        });
                        // Setting the value normally runs the listener above. The next two lines
                        // set the same state directly, in case the value did not change and the
                        // listener did not fire.
                        slider.value = maxUseCount;
                        numInputField.text = ((int)slider.value).ToString();
                        useCount = maxUseCount;
                        // 监听输入框
                        numInputField.onEndEdit.RemoveAllListeners();
                        // The typed number is checked when editing ends. With a maximum of 5,
                        // typing 8 sets 5, typing 0 restores the previous useCount, and text that
                        // is not a number is also restored.
                        numInputField.onEndEdit.AddListener(str =>
                        {
                            int tempInputNum = 0;
                            if (int.TryParse(str, out tempInputNum))
                            {
                                if (tempInputNum < 1)
                                {
                                    numInputField.text = useCount.ToString();
                                }
                                else if (tempInputNum > maxUseCount)
                                {
                                    numInputField.text = maxUseCount.ToString();
                                    useCount = maxUseCount;
                                    slider.value = maxUseCount;
                                }
                                else
                                {
                                    useCount = tempInputNum;
                                    slider.value = tempInputNum;
                                }
                            }
                            else
                            {
                                numInputField.text = useCount.ToString();
                            }
                        });
                    }
                    else
                    {
                        numInputField.enabled = false;
                    }
                    break;
                }
            case "auto_toggle":
                {
                    // An escalator value of 0 is shown as the toggle being off; any other value is
                    // shown as on.
                    Electrical electrical = (Electrical)ANetModulesDataAtlas.currentBuilding.componentDic["electrical"];
                    Toggle autoToggle = dataBind.GetComponent<Toggle>();
                    // Listeners are removed before isOn is assigned, so setting the initial state
                    // sends no message.
                    autoToggle.onValueChanged.RemoveAllListeners();
                    if (electrical.escalator == 0)
                    {
                        // The opposite value is assigned first and then the target value, so the
                        // toggle always goes through a state change, even when it already showed
                        // the target.
                        autoToggle.isOn = true;
                        autoToggle.isOn = false;
                    }
                    else
                    {
                        autoToggle.isOn = false;
                        autoToggle.isOn = true;
                    }
                    // Turning the toggle on sends type 1 and turning it off sends type 0.
                    autoToggle.onValueChanged.AddListener(isOn =>
                    {
                        if (isOn)
                        {
                            SendAutoAddMsg(1);
                        }
                        else
                        {
                            SendAutoAddMsg(0);
                        }
                    });
                    break;
                }
        }
        yield break;
    }

    /// <summary>
    /// Remaining time is total minus elapsed, for example 600 − 150 = 450 seconds. The bar value is
    /// its maximum minus elapsed, so it drains as time passes.
    /// </summary>
    public void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        int needTime = (int)(totalSeconds - elapsedSeconds);
        timerText.text = RATime.SecondsAsFormattedString(needTime);
        Slider timeSlider = instance.GetDataBind("time_progressBar").GetComponent<Slider>();
        timeSlider.value = timeSlider.maxValue - elapsedSeconds;
    }


    /// <summary>
    /// Re-subscribes through StartBegin and rebinds only the four keys that depend on the
    /// selection. The list is not rebound, so the current highlight stays.
    /// </summary>
    public void RefreashDialog()
    {
        Destroy();
        instance.StartBegin();
        instance.RefreshDataBind("time");
        instance.RefreshDataBind("training_num");
        instance.RefreshDataBind("select_slider");
        instance.RefreshDataBind("accelerationhold");
    }

    /// <summary>
    /// Clearing the selection before a full rebind makes the newly created adapter auto-select cell
    /// 0 again.
    /// </summary>
    public void RefreashDialogFull()
    {
        ViewUseNuclearAdapter.selectedItem = null;
        Destroy();
        instance.StartBegin();
        instance.RefreshDataBind();
    }

    /// <summary>
    /// Attached to the timer's done event in Bind, so the dialog closes when the consume timer
    /// ends.
    /// </summary>
    private void CloseThisDialog()
    {
        AUIManager.CloseDialog(gameObject.GetComponent<Dialog>());
    }

    /// <summary>
    /// Detaches the timer callbacks added in Bind and the item-change handler added in StartBegin.
    /// </summary>
    public override void Destroy()
    {
        if (currentTimer != null)
        {
            currentTimer.doEveryFrame -= new DoEveryFrameHandler(this.SetTimer);
            currentTimer.doTimerDone -= new DoTimerDone(this.CloseThisDialog);
        }

        ANotifications.onItemChange -= instance.RefreashDialogFull;
    }


    /// <summary>
    /// Sends the use request only when a prop is selected and ViewSoldierOperationLogic.instance is
    /// null. It sends the item id, useCount, 0 and the building id.
    /// </summary>
    public static void UseAccProps()
    {
        if (ViewUseNuclearAdapter.selectedItem != null && ViewSoldierOperationLogic.instance == null)
        {
            ViewGeneraUseLogic.SendUseItemMessage(ViewUseNuclearAdapter.selectedItem.id, instance.useCount, 0, ANetModulesDataAtlas.currentBuilding.dataBaseId);
        }
    }

    #region 自动补充兵力
    /// <summary>
    /// type 1 switches automatic loading on and 0 switches it off. When switching on with no usable
    /// props, a tip is shown, and the request is still sent afterwards.
    /// </summary>
    public static void SendAutoAddMsg(int type)
    {
        if (type == 1 && ViewUseNuclearAdapter.IsContainValidAccProps() == false)
        {
            AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
            ViewGeneralTipsLogic.Instance.textContent.text = ZaldeVexTools.GetStringContentFormat("no_item_use");
        }

        // The first callback writes the payload: protocol id, city id, then type. The second runs
        // once the request has been sent.
        ANetManager.SocketGameSend(
        (writer) =>
        {
            writer.WriteInt32((int)EProtoIdKey.AUTON_LOADING);
            //城市Id
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            writer.WriteInt32(type);
        },
        () =>
        {
            ADebug.Log("SendAutoAddMsg request has been send!");
        }
    );
    }

    /// <summary>
    /// The direct response needs no handling here; the dialog reacts to the NOTIFY packet below.
    /// </summary>
    [Net(EServerType.Map, EPacketType.GAME_MSG, (int)EProtoIdKey.AUTON_LOADING)]
    public static void AutoAddHandler(NetStream reader)
    {
    }

    [Net(EServerType.Map, EPacketType.NOTIFY, (int)EProtoIdKey.AUTON_LOADING)]
    public static void AutoAddEvent()
    {
        // A notification for this protocol triggers a full refresh of the open dialog through
        // instance.
        instance.RefreashDialogFull();
    }
    #endregion

    public override void OnSpawn()
    {
        // Pooled dialogs re-register as the static instance when they are spawned again.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared on despawn, so static callers see null while no dialog is active.
        instance = null;
    }
}
