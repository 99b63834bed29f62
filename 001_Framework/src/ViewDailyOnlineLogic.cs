/*
 * Shows the daily online reward in the city and in its dialog, and handles claiming it.
 * SetDailyOnlineRewardCor waits until reward info has arrived and no world manager exists, then
 * calls SetDailyOnlineReward. That method shows either a countdown bar driven by the
 * "DAILY_REWARD" timer or a clickable pick that opens the dialog. When the dialog spawns,
 * StartBegin resolves the reward item and count that Bind then shows. Claiming sends message 66.
 * Its two handlers share the result byte in a static field: the first reads it, and the second, on
 * result 0, removes the pick, the dialog and, for the last reward, the bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using MovementEffects;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 在线奖励显示界面
/// </summary>
public class ViewDailyOnlineLogic : UIViewDataBind
{
    public static ViewDailyOnlineLogic instance;
    /// <summary>
    /// 在线奖励
    /// </summary>
    public static OnlineRewardState onlineRewardState = OnlineRewardState.invalid;
    /// <summary>
    /// 领取在在线奖励icon
    /// </summary>
    public static Iconlist onlineRewardIcon;
    /// <summary>
    /// 倒计时进度条
    /// </summary>
    public static GameObject onlineRewardProgress = null;
    /// <summary>
    /// 在线奖励目标拾取物
    /// </summary>
    public static TargetPick onlineRewardPick = null;

    /// <summary>
    /// Set by StartBegin, which must run before Bind reads it.
    /// </summary>
    private Item item;

    private string count;

    /// <summary>
    /// Fills each bound widget from the item and count that StartBegin cached; any key not listed
    /// is left untouched.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "face_value":
                ZaldeVexTools.SetFaceValue(item, dataBind.Text, null);
                break;
            case "cell_numBg":
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, ADataAtlasManager.GetDataWithTypeById<Itemquality>(item.itemLevel.ToString()).corner);
                break;
            case "cell_bg":
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, ADataAtlasManager.GetDataWithTypeById<Itemquality>(item.itemLevel.ToString()).bottom);
                break;
            case "cell_icon":
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, item.iconId);
                break;
            case "cell_num":
                dataBind.Text.text = count;
                break;
            case "reward_des":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(item.itemDescription);
                break;
            case "reward_name":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(item.itemName);
                break;
        }
        yield break;
    }

    /// <summary>
    /// Only the first reward entry is used. It has the form "itemId:count", so "abc:5" gives item
    /// "abc" and count text "5".
    /// </summary>
    public override void StartBegin()
    {
        instance = this;

        var onlinerewardData = ADataAtlasManager.GetDataWithTypeById<Onlinereward>(ANetModulesDataAtlas.dailyOnlineRewardInfo.onlineRewardId);
        item = ADataAtlasManager.GetDataWithTypeById<Item>(onlinerewardData.Reward[0].Split(':')[0]);

        count = onlinerewardData.Reward[0].Split(':')[1];
    }

    /// <summary>
    /// Holds the result byte between the read handler and the event handler for message 66.
    /// </summary>
    static byte dailyOnlineRewardResult;
    [NetAttribute(0, 0, 66)]
    public static void DailyOnlineRewardHandler(NetStream reader)    
    {
        ADebug.Log("[DailiOnlineReward responsed]");
        dailyOnlineRewardResult = reader.ReadByte();
    }

    /// <summary>
    /// The pick's GameObject is destroyed before its position is read for the doober, which works
    /// because Unity defers Object.Destroy until the end of the frame. The bar is removed only when
    /// there is no next reward (nextid 0) and the server marked the rewards as over.
    /// </summary>
    [NetAttribute(0, 1, 66)]
    public static void DailyOnlineRewardHandlerDoEvent()
    {
        if (dailyOnlineRewardResult == 0)
        {
            if (onlineRewardPick != null)
            {
                UnityEngine.Object.Destroy(onlineRewardPick.gameObject);
                AUIManager.CreateDooberForAcquire(ViewDailyOnlineLogic.onlineRewardIcon, ZaldeVexConst.AcquireType.Item, onlineRewardPick.transform.position);
            }

            if (AUIManager.openedDialogs.ContainsKey("onlineReward"))
            {
                AUIManager.CloseDialog("onlineReward");
            }

            var tempdata = ADataAtlasManager.GetDataWithTypeById<Onlinereward>(ANetModulesDataAtlas.dailyOnlineRewardInfo.onlineRewardId);
            if (tempdata.nextid == 0 && ANetModulesDataAtlas.dailyOnlineRewardInfo.isOver == 1 && onlineRewardProgress != null)
            {
                UnityEngine.Object.Destroy(onlineRewardProgress);
            }
        }
    }

    /// <summary>
    /// Sends only the message number 66; the reply comes back through the two handlers above.
    /// </summary>
    public static void SendDailyOnlineRewardMessage()
    {
        Framework.ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(66);
        }, () =>
        {
            ADebug.Log("Get Online Reward message has been send");

        });
    }

    /// <summary>
    /// 设置在线奖励倒计时（一次）
    /// </summary>
    public static IEnumerator<float> SetDailyOnlineRewardCor()
    {
        // Polls every half second until reward info has arrived and the world manager is gone,
        // then sets up the display once.
        while (string.IsNullOrEmpty(ANetModulesDataAtlas.dailyOnlineRewardInfo.onlineRewardId) || CGWorldManager.instance != null)
        {
            yield return Timing.WaitForSeconds(0.5f);
        }
        SetDailyOnlineReward();
    }

    /// <summary>
    /// Static so the per-frame lambda below reads the same timer that the method just looked up.
    /// </summary>
    static Timer timer;
    public static void SetDailyOnlineReward()
    {
        // Acts only when the city map is loaded, the world view is not active, and the reward id
        // is not "0".
        if (CityMapManager.instance != null && CGWorldManager.instance == null && ANetModulesDataAtlas.dailyOnlineRewardInfo.onlineRewardId != "0")
        {
            // A ready reward replaces any countdown bar with a pick. The pick and its click
            // listener are created only if none exists, so repeated calls add no more picks.
            if (ANetModulesDataAtlas.dailyOnlineRewardInfo.isOver == 1)
            {
                if (ViewDailyOnlineLogic.onlineRewardProgress != null)
                {
                    UnityEngine.Object.Destroy(ViewDailyOnlineLogic.onlineRewardProgress);
                }

                var tempdata = ADataAtlasManager.GetDataWithTypeById<Onlinereward>(ANetModulesDataAtlas.dailyOnlineRewardInfo.onlineRewardId);
                var tempdata1 = ADataAtlasManager.GetDataWithTypeById<Item>(tempdata.Reward[0].Split(':')[0]);
                ViewDailyOnlineLogic.onlineRewardIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(tempdata1.iconId);

                if (ViewDailyOnlineLogic.onlineRewardPick == null)
                {
                    ViewDailyOnlineLogic.onlineRewardPick = ATargetPickManager.instance.SpawnPick(PickType.onlineReward, 0, CityMapManager.instance.onlineReward.transform, 400, ViewDailyOnlineLogic.onlineRewardIcon);

                    ViewDailyOnlineLogic.onlineRewardPick.GetComponentsInChildren<Button>(true)[0].onClick.AddListener(() =>
                        {
                            View view = ADataAtlasManager.GetDataWithTypeById<View>("onlineReward");
                            var dialog = AUIManager.OpenDialog(view.path + view.uID, null);
                        });
                }
            }
            else
            {
                // Without the "DAILY_REWARD" timer nothing is shown, and the method only logs and
                // returns.
                if (!TimerManager.timerMapper.ContainsKey("DAILY_REWARD"))
                {
                    ADebug.Log("Timer is miss:DAILY_REWARD");
                    return;
                }
                timer = TimerManager.timerMapper["DAILY_REWARD"];
                if (ViewDailyOnlineLogic.onlineRewardProgress != null)
                {
                    UnityEngine.Object.Destroy(ViewDailyOnlineLogic.onlineRewardProgress);
                }
                // Any old bar is destroyed first so only one exists. The new bar sits under the
                // reward anchor, 200 local units above it, with the anchor's scale.
                ViewDailyOnlineLogic.onlineRewardProgress = UnityEngine.Object.Instantiate(AResource.Load<GameObject>(@"default/Game/Prefabs/UIView/eventProcess"), CityMapManager.instance.onlineReward.transform.position, CityMapManager.instance.onlineReward.transform.rotation);
                ViewDailyOnlineLogic.onlineRewardProgress.transform.SetParent(CityMapManager.instance.onlineReward.transform);
                var localPos = ViewDailyOnlineLogic.onlineRewardProgress.transform.localPosition;
                ViewDailyOnlineLogic.onlineRewardProgress.transform.localPosition = new Vector3(localPos.x, localPos.y + 200, localPos.z);
                ViewDailyOnlineLogic.onlineRewardProgress.transform.localScale = new Vector3(CityMapManager.instance.onlineReward.transform.localScale.x / 1.0f, CityMapManager.instance.onlineReward.transform.localScale.y / 1.0f, CityMapManager.instance.onlineReward.transform.localScale.z / 1.0f);
                ViewDailyOnlineLogic.onlineRewardProgress.SetActive(true);

                var progressMapper = ViewDailyOnlineLogic.onlineRewardProgress.GetComponent<ProgressMapper>();
                // For example, with 600 total seconds and 150 elapsed, the text shows 450 seconds
                // and the slider is at 0.25. The slider moves only while timer.last is nonzero.
                timer.doEveryFrame += (float elapsedSeconds, float totalSeconds) =>
                {
                    if (progressMapper.timeText != null)
                    {
                        progressMapper.timeText.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
                        progressMapper.icon.sprite = ZaldeVexTools.GetSpriteWithIconListId("onlinerewardIcon");
                        if (timer.last != 0)
                        {
                            progressMapper.slider.value = (elapsedSeconds) / totalSeconds;
                        }
                    }
                };
            }
        }
    }

    /// <summary>
    /// Keeps the static instance pointing at the view while it is spawned and clears it on despawn.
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
