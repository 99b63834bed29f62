/*
 * Main HUD view that stays open over both the city and the world map. Awake stores the singleton
 * and registers a per-frame build-queue timer callback. BindOnAwake caches the nodes the HUD
 * drives and puts each "build_queue_" node into buildQueueDic. StartBegin subscribes to user-info,
 * build-queue and incoming-troop notifications, StartEnd does the first refresh of queues, mail,
 * radar, tips and the distance label, and Destroy unsubscribes. Static methods reach the live HUD
 * through Instance and do nothing when it is null, and cached nodes are null-checked before use.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主界面（HUD）：进入游戏后一直打开（default/Game/Prefabs/UIView/HUD，窗口名 "HUD"），城内和世界地图共用。
/// 显示玩家名字、等级、战力（资源与金币由 UIViewDataBind.SetGlobal 的全局绑定显示）、建造队列、外出部队的进度、
/// 未读邮件数、雷达警报、活动与充值提示、世界坐标与离主城的距离；打开全屏界面时上下两栏移出屏幕（MoveOut），关闭后移回（MoveIn）。
/// </summary>
public class ViewHUDLogic : UIViewDataBind
{
    /// <summary>
    /// HUD上供其它界面和引导直接使用的节点
    /// </summary>
    public class UINode
    {
        // 屏幕中心：主城地图把建筑移到这里
        public GameObject center;
        // 主线任务按钮（带 Animator 与 MyImage，子节点 brick）
        public GameObject taskGroup;
        // 主线任务的提醒效果
        public GameObject taskRemind;
        // 主线任务名
        public Text taskDesc;
        // 主线任务的引导箭头
        public GameObject taskArrow;
        // 世界地图的坐标搜索框
        public GameObject searchCoordGroup;
    }

    /// <summary>
    /// 建造队列的状态，供动画切换：0 空闲，1 建造中，2 可免费完成
    /// </summary>
    public class BuildQueueAnimatorHelper
    {
        /// <summary>
        /// State before the latest change. SetBuildQueueIdle copies newState here before it sets
        /// newState to 0, so the pair holds the last transition, for example 1 then 0 when a busy
        /// queue goes idle.
        /// </summary>
        public int oldState;
        public int newState;
    }

    /// <summary>
    /// HUD上的一条建造队列（FOREVER 自带的，QUEUE 购买的）
    /// </summary>
    public class BuildQueue
    {
        // 城市里这条队列的数据，未开启时为 null
        public BuildQueueData buildQueueLinker;
        /// <summary>
        /// CreateBuildQueue fills these from children named progressBar, countdown, mianfei,
        /// jianzhu, tubiao, sleep and icon. Any of them is null when its child is absent, so each
        /// use checks it first.
        /// </summary>
        public MyImage buildQueueProgressBar;
        public Text buildQueueCountdown;
        public GameObject buildQueueMianFei;
        public GameObject buildQueueJianZhu;
        public GameObject buildQueueTuBiao;
        public GameObject buildQueueSleep;
        public GameObject buildQueueIcon;
        public BuildQueueAnimatorHelper animatorHelper = new BuildQueueAnimatorHelper();
    }

    /// <summary>
    /// Prefix of the data-bind keys for queue nodes. The rest of the key becomes the buildQueueDic
    /// key, which RefreshBuildQueues compares with BuildQueueData.timerType and
    /// Move2SpecialBuilding looks up as ZaldeVexConst.QUEUE.
    /// </summary>
    private const string BUILD_QUEUE_KEY = "build_queue_";
    /// <summary>
    /// Seconds each panel slide tween takes in MoveOut and MoveIn.
    /// </summary>
    private const float moveTime = 0.3f;
    /// <summary>
    /// Duration that LetsGoHome passes to ATiledMap.FocusOn.
    /// </summary>
    private const float goHomeTime = 1.0f;
    /// <summary>
    /// World-space distance left of the target, along x, where a jump places the camera before the
    /// final glide.
    /// </summary>
    private const float jumpDistance = 40f;
    /// <summary>
    /// Seconds a ShowTip message stays before the panel hides.
    /// </summary>
    private const float tipShowTime = 2.0f;

    /// <summary>
    /// Set in Awake and StartBegin. Destroy clears it only while it still points at this view, so
    /// destroying an older HUD cannot wipe a newer one.
    /// </summary>
    public static ViewHUDLogic Instance;
    // 本次登录已经提示过加入联盟
    public static bool hasRecommended = false;

    public UINode uiNode = new UINode();
    public Dictionary<string, BuildQueue> buildQueueDic = new Dictionary<string, BuildQueue>();
    public AudioSource audioCity;
    public AudioSource audioWorld;
    /// <summary>
    /// Guards MoveOut and MoveIn so repeated calls do not restart the tweens, and makes GetHUDSize
    /// report the full screen while the panels are away.
    /// </summary>
    public bool isOut = false;

    private GameObject panelTop;
    private GameObject panelBottom;
    /// <summary>
    /// Home positions read at bind time. MoveOut offsets from these and MoveIn returns to them, so
    /// an interrupted tween cannot make the panels drift.
    /// </summary>
    private Vector3 panelTopPosition;
    private Vector3 panelBottomPosition;
    private GameObject distanceLabel;
    private Text distanceText;
    private Text coordinateText;
    private GameObject panelTip;
    private Text tipText;
    private Sequence tipSequence;
    private GameObject panelMail;
    private Text mailNum;
    private GameObject panelWarning;
    private GameObject chargeShopTip;
    private GameObject activityTip;
    private GameObject unionRecommend;
    /// <summary>
    /// Unread count from the previous refresh. RefreshMailUnreadNum pulses the badge only when the
    /// new count is higher.
    /// </summary>
    private int lastUnreadMailCount = 0;

    protected override bool IsBindOnAwake
    {
        get { return true; }
    }

    public override void Awake()
    {
        Instance = this;
        base.Awake();
        // UpdateBuildQueueEveryFrame is static and reaches this view through Instance, which is
        // set just above.
        GameTimerManager.AddFrameDelegateFunc(GameTimerType.BuildQueue, UpdateBuildQueueEveryFrame);
    }

    /// <summary>
    /// Awake时记下被直接使用的节点
    /// </summary>
    public override void BindOnAwake(DataBind dataBind)
    {
        // Queue keys are handled before the switch and return early. A second node with the same
        // suffix replaces the earlier dictionary entry.
        if (dataBind.key.StartsWith(BUILD_QUEUE_KEY))
        {
            buildQueueDic[dataBind.key.Substring(BUILD_QUEUE_KEY.Length)] = CreateBuildQueue(dataBind.transform);
            return;
        }
        switch (dataBind.key)
        {
            case "center":
                uiNode.center = dataBind.gameObject;
                break;
            case "task_group":
                uiNode.taskGroup = dataBind.gameObject;
                break;
            case "task_remind":
                uiNode.taskRemind = dataBind.gameObject;
                break;
            case "task_text":
                uiNode.taskDesc = dataBind.Text;
                break;
            case "task_arrow":
                uiNode.taskArrow = dataBind.gameObject;
                break;
            case "search_coord_group":
                uiNode.searchCoordGroup = dataBind.gameObject;
                break;
            case "panel_top":
                panelTop = dataBind.gameObject;
                panelTopPosition = panelTop.transform.localPosition;
                break;
            case "panel_bottom":
                panelBottom = dataBind.gameObject;
                panelBottomPosition = panelBottom.transform.localPosition;
                break;
            case "panel_distance":
                distanceLabel = dataBind.gameObject;
                break;
            case "distance_text":
                distanceText = dataBind.Text;
                break;
            case "coordinate_text":
                coordinateText = dataBind.Text;
                break;
            case "panel_tip":
                panelTip = dataBind.gameObject;
                break;
            case "tip_text":
                tipText = dataBind.Text;
                break;
            case "panel_mail":
                panelMail = dataBind.gameObject;
                break;
            case "mail_num":
                mailNum = dataBind.Text;
                break;
            case "panel_warning":
                panelWarning = dataBind.gameObject;
                break;
            case "charge_shop_tip":
                chargeShopTip = dataBind.gameObject;
                break;
            case "activity_tip":
                activityTip = dataBind.gameObject;
                break;
            case "union_recommend":
                unionRecommend = dataBind.gameObject;
                break;
            case "audio_city":
                audioCity = dataBind.GetComponent<AudioSource>();
                break;
            case "audio_world":
                audioWorld = dataBind.GetComponent<AudioSource>();
                break;
        }
    }

    /// <summary>
    /// 队列节点下按名字找各部分
    /// </summary>
    BuildQueue CreateBuildQueue(Transform queueNode)
    {
        BuildQueue queue = new BuildQueue();
        Transform progressBar = ZaldeVexTools.FindDeepChild(queueNode, "progressBar");
        Transform countdown = ZaldeVexTools.FindDeepChild(queueNode, "countdown");
        queue.buildQueueProgressBar = progressBar != null ? progressBar.GetComponent<MyImage>() : null;
        queue.buildQueueCountdown = countdown != null ? countdown.GetComponent<Text>() : null;
        queue.buildQueueMianFei = FindQueuePart(queueNode, "mianfei");
        queue.buildQueueJianZhu = FindQueuePart(queueNode, "jianzhu");
        queue.buildQueueTuBiao = FindQueuePart(queueNode, "tubiao");
        queue.buildQueueSleep = FindQueuePart(queueNode, "sleep");
        queue.buildQueueIcon = FindQueuePart(queueNode, "icon");
        return queue;
    }

    static GameObject FindQueuePart(Transform queueNode, string name)
    {
        Transform part = ZaldeVexTools.FindDeepChild(queueNode, name);
        return part != null ? part.gameObject : null;
    }

    public override void StartBegin()
    {
        Instance = this;
        // Removing each handler before adding it keeps one subscription even if StartBegin runs
        // again. Removing a handler that was never added does nothing.
        ANotifications.OnUserInfoChangedHandler -= OnUserInfoChanged;
        ANotifications.OnUserInfoChangedHandler += OnUserInfoChanged;
        ANotifications.OnBuildQueueChangedHandler -= RefreshBuildQueues;
        ANotifications.OnBuildQueueChangedHandler += RefreshBuildQueues;
        ANotifications.OnAttackMeTroopChangedHandler -= SetRadarWarning;
        ANotifications.OnAttackMeTroopChangedHandler += SetRadarWarning;
    }

    public override void StartEnd()
    {
        if (panelTip != null)
        {
            panelTip.SetActive(false);
        }
        RefreshBuildQueues();
        // Passing true sets the unread baseline without playing the pulse animation.
        RefreshMailUnreadNum(true);
        SetRadarWarning();
        SetChargeShopTip();
        RefreshHudActivity();
        OnUserUnionUpdate();
        // The distance label starts visible only on the world map, and a missing ASceneManager
        // counts as not being on the world map.
        SetDistanceLabelVisibility(ASceneManager.Instance != null && ASceneManager.Instance.isInWorld);
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        UserInfo userInfo = ANetModulesDataAtlas.userInfo;
        switch (dataBind.key)
        {
            case "user_name":
                dataBind.Text.text = userInfo.userName;
                break;
            case "user_level":
                dataBind.Text.text = userInfo.userLevel.ToString();
                break;
            case "user_power":
                dataBind.Text.text = ZaldeVexTools.ToResourceString(userInfo.fightingForce);
                break;
            case "task_text":
                if (ViewTaskLogic.MainTask != null)
                {
                    ViewTaskLogic.SetMainTaskName(dataBind.Text);
                }
                else
                {
                    // Clears old text when there is no main task.
                    dataBind.Text.text = string.Empty;
                }
                break;
        }
        yield break;
    }

    public override void Destroy()
    {
        ANotifications.OnUserInfoChangedHandler -= OnUserInfoChanged;
        ANotifications.OnBuildQueueChangedHandler -= RefreshBuildQueues;
        ANotifications.OnAttackMeTroopChangedHandler -= SetRadarWarning;
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void OnUserInfoChanged()
    {
        // Only the three user fields are rebound here.
        RefreshDataBind("user_name");
        RefreshDataBind("user_level");
        RefreshDataBind("user_power");
    }

    #region 资源

    /// <summary>
    /// 资源数（当前城市的 oil/food/metal/alloy）显示到text上
    /// </summary>
    public static void SetResourceOutlook(Text text, string resourceType)
    {
        // The count falls back to 0 when the current city or the resource type is missing. For
        // example, if "oil" is absent from resouceDic, TryGetValue leaves count at 0 and the text
        // shows ToResourceString(0).
        long count = 0;
        CityInfo cityInfo;
        if (ANetModulesDataAtlas.cityDic.TryGetValue(ANetModulesDataAtlas.currentCityId, out cityInfo))
        {
            cityInfo.resouceDic.TryGetValue(resourceType, out count);
        }
        text.text = ZaldeVexTools.ToResourceString(count);
    }

    #endregion

    #region 移出/移回

    /// <summary>
    /// 上下两栏移出屏幕
    /// </summary>
    public void MoveOut()
    {
        if (isOut)
        {
            return;
        }
        isOut = true;
        if (panelTop != null)
        {
            // The top panel moves up and the bottom panel moves down, each by its own height. For
            // example, a top panel at y 500 with height 120 tweens to 620 over 0.3 seconds.
            panelTop.transform.DOLocalMoveY(panelTopPosition.y + GetHeight(panelTop), moveTime);
        }
        if (panelBottom != null)
        {
            panelBottom.transform.DOLocalMoveY(panelBottomPosition.y - GetHeight(panelBottom), moveTime);
        }
    }

    /// <summary>
    /// 上下两栏移回原位
    /// </summary>
    public void MoveIn()
    {
        if (!isOut)
        {
            return;
        }
        isOut = false;
        if (panelTop != null)
        {
            panelTop.transform.DOLocalMoveY(panelTopPosition.y, moveTime);
        }
        if (panelBottom != null)
        {
            panelBottom.transform.DOLocalMoveY(panelBottomPosition.y, moveTime);
        }
    }

    /// <summary>
    /// Returns 0 for a transform that is not a RectTransform, so such a panel neither moves nor
    /// counts as covering the map.
    /// </summary>
    static float GetHeight(GameObject go)
    {
        RectTransform rectTransform = go.transform as RectTransform;
        return rectTransform != null ? rectTransform.rect.height : 0f;
    }

    /// <summary>
    /// 地图上不被HUD上下两栏遮住的部分（占屏幕宽、高的比例）
    /// </summary>
    public Vector2 GetHUDSize()
    {
        // Share of the screen height left uncovered by the active panels; x is always 1. Example:
        // a root height of 1920 with a 150 top panel and a 250 bottom panel gives (1920 − 400) /
        // 1920 ≈ 0.79. When the root has no height or the panels are out, it returns (1, 1).
        // Inactive panels are not subtracted.
        RectTransform root = transform as RectTransform;
        float height = root != null ? root.rect.height : 0f;
        if (height <= 0f || isOut)
        {
            return Vector2.one;
        }
        float covered = 0f;
        if (panelTop != null && panelTop.activeSelf)
        {
            covered += GetHeight(panelTop);
        }
        if (panelBottom != null && panelBottom.activeSelf)
        {
            covered += GetHeight(panelBottom);
        }
        return new Vector2(1f, Mathf.Clamp01((height - covered) / height));
    }

    #endregion

    #region 世界地图：坐标、距离、跳转

    /// <summary>
    /// 世界地图的摄像机移到 targetPosition（tilePosition 为其坐标）。
    /// isOffset/isInUI 同 ATiledMap.FocusOn；isJump：远距离跳转，先把摄像机放到目标附近再移过去
    /// </summary>
    public void LetsGoHome(Vector3 targetPosition, Vector2 tilePosition, bool isOffset, bool isInUI = false, Action onComplete = null, bool isJump = false)
    {
        // The distance label is hidden during the move and shown again only in the completion
        // callback, while the coordinate shows the target at once.
        SetDistanceLabelVisibility(false);
        SetCoordinate(tilePosition);
        Transform cameraTransform = ASceneManager.Instance.MainWorldCamera.transform;
        if (isJump)
        {
            // A jump moves the camera instantly to jumpDistance left of the target at the same y,
            // keeping its z. Both maps are marked dirty before FocusOn glides the rest of the way.
            cameraTransform.position = new Vector3(targetPosition.x - jumpDistance, targetPosition.y, cameraTransform.position.z);
            ATiledMap.Instance.SetMapDirty();
            AWorldMapLogic.instance.SetMapDirty(false);
        }
        ATiledMap.Instance.FocusOn(targetPosition, goHomeTime, Ease.InOutSine, isOffset, isInUI, () =>
        {
            // After the glide, both maps are marked dirty again. Coordinate and distance are then
            // recomputed from the actual camera center, not from tilePosition.
            ATiledMap.Instance.SetMapDirty();
            AWorldMapLogic.instance.SetMapDirty(false);
            UpdateCameraPosition((Vector2)AWorldMapLogic.instance.GetCameraCenterPos());
            SetDistanceLabelVisibility(true);
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    /// <summary>
    /// 拖动世界地图时
    /// </summary>
    public void OnUserDrag(Vector2 cameraCenter)
    {
        UpdateCameraPosition(cameraCenter);
    }

    /// <summary>
    /// 摄像机中心（世界坐标）所对的格子与离主城的距离：摄像机移向格子的世界坐标（Tile2World，菱形的上顶点），下移半格再取格子
    /// </summary>
    public void UpdateCameraPosition(Vector2 cameraCenter)
    {
        Vector2 tile = MapTool.World2Tile(cameraCenter + new Vector2(0f, -(float)MapTool.tileHeight / 2f));
        SetCoordinate(tile);
        if (distanceText != null && AWorldMapLogic.instance != null && AWorldMapLogic.instance.myMainCastle != null)
        {
            // Distance is a straight line in tile units, rounded. For example, camera tile (10,
            // 10) with the castle at (13, 14) shows 5. Nothing is written when the world map or
            // the main castle is missing.
            float distance = Vector2.Distance(tile, AWorldMapLogic.instance.myMainCastle.tilePos);
            distanceText.text = Mathf.RoundToInt(distance).ToString();
        }
    }

    void SetCoordinate(Vector2 tile)
    {
        if (coordinateText != null)
        {
            // The int casts truncate toward zero, so a tile x of 12.9 shows as 12.
            coordinateText.text = string.Format("X:{0} Y:{1}", (int)tile.x, (int)tile.y);
        }
    }

    public void SetDistanceLabelVisibility(bool visible)
    {
        if (distanceLabel != null)
        {
            distanceLabel.SetActive(visible);
        }
    }

    #endregion

    #region 提示

    /// <summary>
    /// HUD中部的一行提示（stringId 的文字，args 为其参数），显示一会儿后隐藏
    /// </summary>
    public void ShowTip(string stringId, params object[] args)
    {
        if (panelTip == null || tipText == null)
        {
            return;
        }
        tipText.text = ZaldeVexTools.GetStringContentFormat(stringId, args);
        panelTip.SetActive(true);
        // Killing the previous sequence restarts the tipShowTime window, so an older timer cannot
        // hide a newer tip early. Each call shows the tip for a full two seconds from the moment
        // of the call.
        if (tipSequence != null)
        {
            tipSequence.Kill();
        }
        tipSequence = DOTween.Sequence().AppendInterval(tipShowTime).AppendCallback(() =>
        {
            if (panelTip != null)
            {
                panelTip.SetActive(false);
            }
        });
    }

    /// <summary>
    /// 未读邮件数；isMailRead 为 false（收到新邮件）且有未读时，数字跳动一下
    /// </summary>
    public static void RefreshMailUnreadNum(bool isMailRead)
    {
        if (Instance == null)
        {
            return;
        }
        // Counts the unread entries in AChatManager.ReportInfo.chatMsgs. The badge is hidden when
        // the count is 0.
        int count = 0;
        foreach (ChatInfo.Chat chat in AChatManager.ReportInfo.chatMsgs)
        {
            if (!chat.isRead)
            {
                count++;
            }
        }
        if (Instance.mailNum != null)
        {
            Instance.mailNum.text = count.ToString();
        }
        if (Instance.panelMail != null)
        {
            Instance.panelMail.SetActive(count > 0);
            // The badge pulses only when the count rises. For example, going from 2 to 3 with
            // isMailRead false scales it to 1.3 and back over 0.3 seconds. A later call that is
            // still at 3, or any call with isMailRead true, does not pulse it.
            if (!isMailRead && count > Instance.lastUnreadMailCount)
            {
                Transform badge = Instance.panelMail.transform;
                DOTween.Sequence().Append(badge.DOScale(Vector3.one * 1.3f, 0.15f)).Append(badge.DOScale(Vector3.one, 0.15f));
            }
        }
        // The baseline is updated even when the badge node is missing.
        Instance.lastUnreadMailCount = count;
    }

    /// <summary>
    /// 有敌军向我进军时显示雷达警报
    /// </summary>
    public void SetRadarWarning()
    {
        if (panelWarning != null)
        {
            // Shown while at least one troop is in attackMeExpeditionTroopList.
            panelWarning.SetActive(WorldExpeditionTroop.attackMeExpeditionTroopList.Count > 0);
        }
    }

    /// <summary>
    /// 充值活动有可领取的奖励时显示提示
    /// </summary>
    public void SetChargeShopTip()
    {
        if (chargeShopTip == null)
        {
            return;
        }
        bool canReceive = false;
        foreach (ChargeRewardInnerInfo info in ANetModulesDataAtlas.activityInfo.chargeRewardActivityInfo.chargeRewardInnerInfos)
        {
            if (info.rewardState == RewardState.canReceive)
            {
                canReceive = true;
                break;
            }
        }
        chargeShopTip.SetActive(canReceive);
    }

    /// <summary>
    /// 有活动可领奖时显示活动按钮的红点
    /// </summary>
    public void RefreshHudActivity()
    {
        if (activityTip == null)
        {
            return;
        }
        bool hasReward = false;
        foreach (ActivityRedHintInfo info in ANetModulesDataAtlas.activityInfo.activityRedHintInfoMapper.Values)
        {
            if (info.rewardCount > 0)
            {
                hasReward = true;
                break;
            }
        }
        activityTip.SetActive(hasReward);
    }

    /// <summary>
    /// 玩家的联盟变了：没有联盟时（每次登录一次）提示加入联盟
    /// </summary>
    public void OnUserUnionUpdate()
    {
        if (unionRecommend == null)
        {
            return;
        }
        // Shown only when unionId is 0 and the static hasRecommended flag is still false. After
        // one showing, later calls hide the prompt even if the player still has no union, and this
        // holds for every HUD created afterwards in the process.
        bool isShow = ANetModulesDataAtlas.userInfo.unionId == 0 && !hasRecommended;
        unionRecommend.SetActive(isShow);
        if (isShow)
        {
            hasRecommended = true;
        }
    }

    /// <summary>
    /// 主线任务的引导箭头
    /// </summary>
    public static void SetTaskArrowActive(bool active)
    {
        if (Instance != null && Instance.uiNode.taskArrow != null)
        {
            Instance.uiNode.taskArrow.SetActive(active);
        }
    }

    #endregion

    #region 建造队列

    /// <summary>
    /// 按当前城市的队列数据刷新各条队列：未开启的为 null，空闲的显示"空闲"
    /// </summary>
    public void RefreshBuildQueues()
    {
        CityInfo cityInfo;
        ANetModulesDataAtlas.cityDic.TryGetValue(ANetModulesDataAtlas.currentCityId, out cityInfo);
        // Each queue is first unlinked, then linked to the first BuildQueueData whose timerType
        // equals its dictionary key. With no current city, every queue ends idle. A linked queue
        // with a non-zero building id is left for UpdateBuildQueueEveryFrame to draw; queues with
        // no data or with id 0 get the idle look.
        foreach (KeyValuePair<string, BuildQueue> pair in buildQueueDic)
        {
            BuildQueue queue = pair.Value;
            queue.buildQueueLinker = null;
            if (cityInfo != null)
            {
                foreach (BuildQueueData queueData in cityInfo.buildQueueList)
                {
                    if (queueData.timerType == pair.Key)
                    {
                        queue.buildQueueLinker = queueData;
                        break;
                    }
                }
            }
            if (queue.buildQueueLinker == null || queue.buildQueueLinker.buildingDataBaseID == 0)
            {
                SetBuildQueueIdle(queue);
            }
        }
    }

    static void SetBuildQueueIdle(BuildQueue queue)
    {
        if (queue.buildQueueProgressBar != null)
        {
            queue.buildQueueProgressBar.fillAmount = 0;
        }
        if (queue.buildQueueCountdown != null)
        {
            queue.buildQueueCountdown.text = RedAlertTools.GetStringContentSafe("not_working");
        }
        SetPartActive(queue.buildQueueMianFei, false);
        SetPartActive(queue.buildQueueJianZhu, false);
        SetPartActive(queue.buildQueueTuBiao, false);
        SetPartActive(queue.buildQueueSleep, true);
        SetPartActive(queue.buildQueueIcon, true);
        queue.animatorHelper.oldState = queue.animatorHelper.newState;
        queue.animatorHelper.newState = 0;
    }

    static void SetPartActive(GameObject part, bool active)
    {
        if (part != null)
        {
            part.SetActive(active);
        }
    }

    /// <summary>
    /// 建造队列计时（GameTimerType.BuildQueue，名字为建筑 dataBaseId）：更新干这件活的队列的进度条与剩余时间
    /// </summary>
    public static bool UpdateBuildQueueEveryFrame(GameTimer timer)
    {
        if (Instance == null)
        {
            return false;
        }
        // The timer name is compared with each linked queue's building id as a string, so timer
        // "1005" updates the queue whose building id is 1005. Every match is updated, and the
        // method returns false in all cases.
        foreach (BuildQueue queue in Instance.buildQueueDic.Values)
        {
            if (queue.buildQueueLinker != null && queue.buildQueueLinker.buildingDataBaseID.ToString() == timer.timerName)
            {
                if (queue.buildQueueProgressBar != null)
                {
                    queue.buildQueueProgressBar.fillAmount = GetProgress(timer);
                }
                if (queue.buildQueueCountdown != null)
                {
                    queue.buildQueueCountdown.text = RATime.SecondsAsFormattedString(timer.leftSeconds);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 建筑升级/建造完成
    /// </summary>
    public void OnBuildingLevelUpComplete(BuildingInfo buildingInfo)
    {
        RefreshBuildQueues();
        RefreshDataBind("user_power");
    }

    /// <summary>
    /// 移到购买的建造队列正在建造的建筑，并打开它的菜单
    /// </summary>
    public void Move2SpecialBuilding()
    {
        BuildQueue queue;
        // Does nothing unless the QUEUE entry exists, is linked, and has a non-zero building id.
        if (!buildQueueDic.TryGetValue(ZaldeVexConst.QUEUE, out queue) || queue.buildQueueLinker == null
            || queue.buildQueueLinker.buildingDataBaseID == 0)
        {
            return;
        }
        ButtonBuilding.DisplayModuleList(queue.buildQueueLinker.buildingDataBaseID);
    }

    #endregion

    #region 外出部队（GameTimerManager 的计时回调）

    /// <summary>
    /// The three troop timer types share one update, and each returns false.
    /// </summary>
    public static bool UpdateExpeditionEveryFrame(GameTimer timer)
    {
        UpdateTroopCell(timer);
        return false;
    }

    public static bool UpdateCollectionTroopEveryFrame(GameTimer timer)
    {
        UpdateTroopCell(timer);
        return false;
    }

    public static bool UpdateCreationTroopEveryFrame(GameTimer timer)
    {
        UpdateTroopCell(timer);
        return false;
    }

    /// <summary>
    /// 外出部队列表里这支部队（计时名为部队 dataBaseId）的进度条与剩余时间
    /// </summary>
    static void UpdateTroopCell(GameTimer timer)
    {
        HUDEventCellMapper cell;
        // Timers that have no entry, or a null entry, in the adapter's hudEventCellMapper are
        // skipped.
        if (!ViewHUDExpeditionTroopsAdapter.hudEventCellMapper.TryGetValue(timer.timerName, out cell) || cell == null)
        {
            return;
        }
        if (cell.progressBar != null)
        {
            // The slider range is set to 0..1 on every update to match GetProgress.
            cell.progressBar.minValue = 0f;
            cell.progressBar.maxValue = 1f;
            cell.progressBar.value = GetProgress(timer);
        }
        if (cell.progressTime1 != null)
        {
            cell.progressTime1.text = RATime.SecondsAsFormattedString(timer.leftSeconds);
        }
    }

    static float GetProgress(GameTimer timer)
    {
        // Returns the elapsed fraction 1 − leftSeconds / last, clamped to 0..1. A timer with no
        // length (last 0 or less) counts as complete, which also avoids dividing by zero.
        if (timer.last <= 0)
        {
            return 1f;
        }
        return Mathf.Clamp01(1f - timer.leftSeconds / timer.last);
    }

    #endregion
}
