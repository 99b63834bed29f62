/*
 * Runs the city-wall defense dialog: wall strength, repairing it, and putting out a city fire.
 * StartBegin caches the current building's wall and city, chooses the "intact" or "damage" tab,
 * and hooks the repair and fire timers to refresh labels every frame. Bind fills or captures the
 * widgets that those timer callbacks write to. Repair (message 14) and extinguish (message 22)
 * each have a read handler that stores a result byte and an event handler that, on 0, rebuilds
 * this view and the fix view. RefreshView tears down the hooks and rebuilds in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using MovementEffects;


public class ViewDefenseLogic : UIViewDataBind
{
    public static ViewDefenseLogic instance;

    public BuildingInfo currentBuildingInfo;
    public Wall wall;
    public CityInfo currentCity;
    /// <summary>
    /// Static copy of the current building's database id, set in init.
    /// </summary>
    public static long dateBaseID;
    /// <summary>
    /// 倒计时
    /// </summary>
    private Text timerText;
    /// <summary>
    /// 火灾进度条
    /// </summary>
    private Slider fireTimerSlider;
    /// <summary>
    /// 火灾倒计时
    /// </summary>
    private Text fireTime;
    /// <summary>
    /// Both are looked up in init, and Destroy unhooks them, so a rebuild does not subscribe twice.
    /// </summary>
    private Timer fireTimer;
    private Timer repairTimer;

    /// <summary>
    /// The fire_time, burningTime_progressBar and addDefense_time cases only capture widgets for
    /// the timer callbacks to update. Those callbacks use them without null checks.
    /// </summary>
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // Shows "1" and enables btn_useprop only if the user owns a "reinforce_wall" item;
            // otherwise it shows "0" and greys the button.
            case "addDefenseprop_num":
                Text propNumText = dataBind.GetComponent<Text>();
                GameItem repairItem;
                if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId("reinforce_wall", out repairItem))
                {
                    propNumText.text = "1";
                    ZaldeVexTools.MakeButtonNormal(GetDataBind("btn_useprop").GetComponent<Button>());
                }
                else
                {
                    propNumText.text = "0";
                    ZaldeVexTools.MakeButtonGrey(GetDataBind("btn_useprop").GetComponent<Button>());
                }
                break;
            case "fire_time":
                fireTime = dataBind.GetComponent<Text>();
                break;
            case "city_defense":
                // Renders "value/totalValue", for example "300/1000".
                dataBind.Text.text = L2RUtils.MergeStr(new object[] { wall.value.ToString(), "/", wall.totalValue.ToString() });
                break;
            case "defense_progressBar":
                // With 300/1000 the slider is at 0.3, and the bar takes the first color whenever
                // the wall is below full.
                dataBind.GetComponent<Slider>().value = (float)wall.value / (float)wall.totalValue;
                if (wall.value < wall.totalValue)
                {
                    GetDataBind("sliderColor").GetComponent<Image>().color = new Color(0.9647059f, 0.34901962f, 0.105882354f);
                }
                else
                {
                    GetDataBind("sliderColor").GetComponent<Image>().color = new Color(0.105882354f, 0.57254905f, 1.0352942f);
                }
                break;
            case "panel_prompt":
                // The prompt panel stays visible only for wall state 0, and the add-defense panel
                // only for states 1 and 2.
                if (wall.state != 0)
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel_addDefense":
                if (wall.state != 2 && wall.state != 1)
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "addDefense_time":
                timerText = dataBind.GetComponent<Text>();
                Timer buildingRepairTimer;
                // The key is the building id plus "REPAIR", so id 1234 gives "1234REPAIR". If that
                // timer exists, the countdown text replaces the repair button.
                TimerManager.timerMapper.TryGetValue(ANetModulesDataAtlas.currentBuilding.dataBaseId + "REPAIR", out buildingRepairTimer);
                if (buildingRepairTimer != null)
                {
                    GetDataBind("btn_addDefense").gameObject.SetActive(false);
                    timerText.gameObject.SetActive(true);
                }
                else
                {
                    GetDataBind("btn_addDefense").gameObject.SetActive(true);
                    timerText.gameObject.SetActive(false);
                }
                break;
            case "addDefense_num":
                dataBind.Text.text = "50";
                break;
            case "burningTime_progressBar":
                fireTimerSlider = dataBind.GetComponent<Slider>();
                break;
            case "burningTime_prize":
                Text prizeText = dataBind.GetComponent<Text>();
                // The price is a fixed 50. If the user's money is below it, the text changes color
                // and loses its Shadow.
                int prize = 50;
                prizeText.text = prize.ToString();
                if (prize > ANetModulesDataAtlas.userInfo.money)
                {
                    prizeText.color = new Color(0.654902f, 0.2627451f, 0.2627451f);
                    UnityEngine.Object.Destroy(prizeText.GetComponent<Shadow>());
                }
                break;
        }
        yield break;
    }
    /// <summary>
    /// Must run before RefreshDataBind, since Bind reads the wall that init caches.
    /// </summary>
    public override void StartBegin()
    {
        currentBuildingInfo = ANetModulesDataAtlas.currentBuilding;

        init();
    }

    /// <summary>
    /// Returns true when the current building's wall value is below its totalValue.
    /// </summary>
    public bool haha()
    {
        BuildingInfo myBuildingInfo=null;
        foreach (var info in Singleton<AHostDataBuffer>.Instance.BuildingDataDic)
        {
            if (info.Value.buildingID == "Fence")
            {
                myBuildingInfo = info.Value;
                break;
            }
        }
        var tempData = (Wall)currentBuildingInfo.componentDic["wall"];
        if (tempData.value < tempData.totalValue)
        { 
            return true;
        }
        return false;
    }

    public void init()
    {
        instance = this;
        wall = (Wall)currentBuildingInfo.componentDic["wall"];
        currentCity = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        dateBaseID = currentBuildingInfo.dataBaseId;
        Dialog dialog = gameObject.GetComponent<Dialog>();
        // The "intact" tab is chosen only when the wall state is 0 and the city is not burning;
        // any other combination shows "damage".
        if (wall.state == 0 && currentCity.fireState == 0)
        {
            dialog.tabName = "intact";
            dialog.ChangeViewState();
        }
        else
        {
            dialog.tabName = "damage";
            dialog.ChangeViewState();
        }
        if (wall.value < wall.totalValue)  //当前防御小于防御总值
        {
            GetDataBind("defense_panel").gameObject.SetActive(true);
        }
        else
        {
            GetDataBind("defense_panel").gameObject.SetActive(false);
        }
        if (currentCity.fireState == 0)
        {
            GetDataBind("btn_burningTime").gameObject.SetActive(false);
            GetDataBind("burningTime_yes_text").gameObject.SetActive(false);
            GetDataBind("burningTime_no_text").gameObject.SetActive(true);
            GetDataBind("title_bgm1_text").gameObject.GetComponent<Text>().text = ZaldeVexTools.GetStringContentFormat("cityDefense_text1");
        }
        else
        {
            GetDataBind("burningTime_yes_text").gameObject.SetActive(true);
            GetDataBind("burningTime_no_text").gameObject.SetActive(false);
            GetDataBind("title_bgm1_text").gameObject.GetComponent<Text>().text =ZaldeVexTools.GetStringContentFormat("cityDefense_text3");
        }

        // Timers are optional: a view with no repair or fire running subscribes to nothing, and
        // both timers call RefreshView when they finish.
        TimerManager.timerMapper.TryGetValue(ANetModulesDataAtlas.currentBuilding.dataBaseId + "REPAIR", out repairTimer);
        if (repairTimer != null)
        {
            repairTimer.doEveryFrame += refreshTimer;
            repairTimer.doTimerDone += RefreshView;
        }
        if (TimerManager.timerMapper.TryGetValue("CITYFIRE", out fireTimer))
        {
            fireTimer.doEveryFrame += refreshFireSlider;
            fireTimer.doTimerDone += RefreshView;
        }
    }

    /// <summary>
    /// Shows the remaining fraction, so the slider drains. With 100 total seconds and 25 elapsed it
    /// is at 0.75.
    /// </summary>
    private void refreshFireSlider(float elapsedSeconds, float totalSeconds)
    {
        fireTime.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
        fireTimerSlider.value = (totalSeconds - elapsedSeconds) / totalSeconds;
    }
    void refreshTimer(float elapsedSeconds, float totalSeconds)
    {
        //修复计时器
        timerText.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
    }

    /// <summary>
    /// Removes exactly the handlers that init added, which lets RefreshView call init again without
    /// stacking callbacks.
    /// </summary>
    public override void Destroy()
    {
        if (repairTimer != null)
        {
            repairTimer.doEveryFrame -= refreshTimer;
            repairTimer.doTimerDone -= RefreshView;
        }
        if (fireTimer != null)
        {
            fireTimer.doEveryFrame -= refreshFireSlider;
            fireTimer.doTimerDone -= RefreshView;
        }
    }

    /// <summary>
    //增加防御SM请求
    /// </summary>
    public static void SendEnhanceDefenseMessage(int type,int fixType)
    {
        // Writes the message number, city id, building id (64-bit), fixType, then type as a single
        // byte. A type above 255 is truncated by the cast.
        Framework.ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(14);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            
            writer.WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
            writer.WriteInt32(fixType);
            writer.WriteByte((byte)type);
        }, () =>
        {
            ADebug.Log("Defence Repair message request has been sent");
        });
    }

    public static void SendOutFireMessage()
    {
        Framework.ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(22);
            //城市ID
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
        }, () =>                     
        {
            ADebug.Log("OutFire message request has been sent");
        });
    }

    /// <summary>
    /// Stored by the message-22 read handler for the event handler that follows it.
    /// </summary>
    static int outfireResult;
    [NetAttribute(0, 0, 22)]
    public static void DefenceOutfireHandler(NetStream reader)
    {
        ADebug.Log("DefenceOutfireHandler");
        outfireResult = reader.ReadByte();
    }

    [NetAttribute(0, 1, 22)]
    public static void DefenceOutfireHandlerEvent()
    {
        // Only a result of 0 refreshes this view and the fix view, each only if it is open.
        if (outfireResult == 0)
        {
            if (instance != null)
            {
                ViewDefenseLogic.RefreshView();
            }
            if (ViewFixLogic.instance != null)
            {
                ViewFixLogic.instance.Refreash();
            }
        }
    }

    static int repairResult;
    [NetAttribute(0, 0, 14)]
    public static void DefenceRepairHandler(NetStream reader)
    {
        ADebug.Log("DefenceRepairHandler");
        repairResult = reader.ReadByte();
    }
    [NetAttribute(0, 1, 14)]
    public static void DefenceRepairHandlerEvent()
    {
        // Refreshes only on a result of 0, but the guide check below always runs and receives the
        // raw result.
        if (repairResult == 0)
        {
            if (instance != null)
            {
                ViewDefenseLogic.RefreshView();
            }
            if (ViewFixLogic.instance != null)
            {
                ViewFixLogic.instance.Refreash();
            }
        }
        

        //新手引导条件检测修缮城墙
        BGuide.Instance.NetOperateDetect(repairResult, GuideStep.step01, NetOperateType.repairFence);
    }

    /// <summary>
    /// Refreshs the view.
    /// </summary>
    public static void RefreshView()
    {
        // Needs a live instance; the callers here check for one first. Destroy unhooks the timers
        // before StartBegin hooks them again, then bindings and StartEnd rerun.
        instance.Destroy();
        instance.StartBegin();
        instance.RefreshDataBind();
        instance.StartEnd();
    }

    /// <summary>
    /// 加载城防修理道具
    /// </summary>
    public static void UseRepairProp() 
    {
        // Asks the server to use one "reinforce_wall" item; the view shows the new result through
        // its own refresh.
        ViewGeneraUseLogic.SendUseItemMessage("reinforce_wall",1);
    }

    /// <summary>
    /// Keeps the static instance in step with spawning, so the network handlers skip refreshing a
    /// despawned view.
    /// </summary>
    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
