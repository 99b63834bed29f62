/*
 * Runs a tech-upgrade dialog. StartBegin loads the selected tech, its current and next upgrade
 * rows and the building's level row, then adds up in AResourceLackCheck how much of each resource
 * the city still lacks. Bind fills each keyed widget from those fields, and BindModule enables or
 * greys the two study buttons. Research and CancelResearch send socket requests. Their handlers
 * store a result byte, and the DoEvent handler acts on it, rebuilding an open dialog through
 * Destroy and then StartBegin. Further classes lay out a per-tab tech tree, fill its header once
 * the tab index is known, and hold report data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;
using Talritec.UI;

/// <summary>
/// 研究界面字段处理逻辑
/// </summary>
public class ViewResearchTechLevelUpLogic : UIViewDataBind
{
    /// <summary>
    /// Set by StartBegin and OnSpawn and cleared by OnDeSpawn. The static handlers reach the open
    /// dialog through it and do nothing to the dialog while it is null.
    /// </summary>
    public static ViewResearchTechLevelUpLogic instance;
    /// <summary> 十个条件列表 </summary>
    public ViewLevelUpConditionInfoMapper[] conditionList;

    /// <summary> 科技 </summary>
    public Tech tech;
    /// <summary> 研究等级 </summary>
    public int techLevel = 0;
    /// <summary> 当前等级研究作用信息 </summary>
    public Techupgrade currentTechUpgradeInfo;
    /// <summary> 升级后研发作用信息 </summary>
    public Techupgrade nextTechUpgradeInfo;



    /// <summary> 计时器文本 </summary>
    Text timerText;
    /// <summary> 固定的研究所的等级信息 </summary>
    Buildinglevel fixedBuildinglevelInfo;
    /// <summary> 计时器 </summary>
    Timer timer;

    /// <summary>
    /// 用于响应技术升级请求的标志
    /// </summary>
    static byte techLevelUpResult;
    /// <summary>
    /// 用于响应取消研究升级请求的标志
    /// </summary>
    static byte cancelResearchResult;

    /// <summary>
    /// Both study buttons use one rule. A button is enabled with normal looks only when
    /// TryUpgradeForTech passes, the level is below maxPoints and the building's research component
    /// state equals 0. Otherwise it is disabled and greyed.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_study":
                if (ViewTechOrSkillTreeLogic.instance.TryUpgradeForTech(tech.id) && techLevel < tech.maxPoints  && ((Research)ANetModulesDataAtlas.currentBuilding.componentDic["research"]).state == 0)
                {
                    button.enabled = true;
                    ZaldeVexTools.MakeButtonNormal(button);
                }
                else
                {
                    button.enabled = false;
                    ZaldeVexTools.MakeButtonGrey(button);
                }
                break;
            case "btn_study_imme":
                if (ViewTechOrSkillTreeLogic.instance.TryUpgradeForTech(tech.id) && techLevel < tech.maxPoints && ((Research)ANetModulesDataAtlas.currentBuilding.componentDic["research"]).state == 0)
                {
                    button.enabled = true;
                    ZaldeVexTools.MakeButtonNormal(button);
                }
                else
                {
                    button.enabled = false;
                    ZaldeVexTools.MakeButtonGrey(button);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each key sets one widget from fields that StartBegin or RefreshNeedListDialog prepared. The
    /// coroutine never waits and finishes at yield break.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "tech_icon":
                var icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(tech.iconId);
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, tech.iconId);
                break;
            case "tech_name":
                dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(tech.name);
                break;
            case "title":
                dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(tech.name);
                break;
            case "tech_effect":
                dataBind.Text.text = ZaldeVexTools.GetStringContentFormat(tech.description);
                break;
            case "tech_level":
                // For example, level 3 of 10 shows "3/10".
                dataBind.Text.text = L2RUtils.MergeStr(techLevel.ToString(), "/" + tech.maxPoints.ToString());
                break;
            case "currentLevel_effect":
                // Index 1 of buffList holds the numeric effect. When datatype[0] is "2" it is
                // shown as a percent with one decimal, otherwise as a plain float.
                var currntBuff = float.Parse(currentTechUpgradeInfo.buffList[1]);
                if (tech.datatype[0] == "2")
                {
                    dataBind.Text.text = ZaldeVexTools.FloatToPercentString(currntBuff, 1);
                }
                else
                {
                    dataBind.Text.text = currntBuff.ToString();
                }
                break;
            case "nextLevel_effect":
                // At max level there is no next row to parse, so a placeholder is shown and the
                // method leaves the switch early.
                if (techLevel == tech.maxPoints)
                {
                    dataBind.Text.text = "--";
                    break;
                }
                var nextbuff = float.Parse(nextTechUpgradeInfo.buffList[1]);
                if (tech.datatype[0] == "2")
                {
                    dataBind.Text.text = ZaldeVexTools.FloatToPercentString(nextbuff, 1);
                }
                else
                {
                    dataBind.Text.text = nextbuff.ToString();
                }
                break;
            case "time_study":
                timerText = dataBind.GetComponent<Text>();
                if (techLevel == tech.maxPoints)
                {
                    timerText.text = "--:--:--";
                    break;
                }
                // The duration is researchTime × speed buff × (1 − building param 0) ÷ power-load
                // buff. For example, 1000 s × 1 × (1 − 0.2) ÷ 1 = 800 s, truncated to int and then
                // formatted.
                float timebuff = ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("C_ImpResSpeed") * (1 - float.Parse(fixedBuildinglevelInfo.paramList[0]));
                timebuff /= BuffAtlas.GetPowerLoadBuff(false);
                timerText.text = RATime.SecondsAsFormattedString((int)(nextTechUpgradeInfo.researchTime * timebuff));
                // Only when this building is researching this same tech does the shared timer take
                // over the text each frame. Otherwise the computed full duration stays.
                if (((Research)ANetModulesDataAtlas.currentBuilding.componentDic["research"]).state == ResearchState.eRSearching && ((Research)ANetModulesDataAtlas.currentBuilding.componentDic["research"]).techID == tech.id)
                {
                    if (timer != null)
                    {
                        // Destroy removes this handler again, so the dialog stops writing to
                        // timerText once it is torn down.
                        timer.doEveryFrame += SetTimer;
                    }
                }
                break;
            case "price_accelerate":
                // A fixed text; it is not computed from any state.
                dataBind.Text.text = "100";
                break;
            case "price_study_imme":
                if (nextTechUpgradeInfo != null)
                {
                    var _timebuff = ANetModulesDataAtlas.buffAtlas.GetBuffWithBuffId("C_ImpResSpeed") * (1 - float.Parse(fixedBuildinglevelInfo.paramList[0]));
                    _timebuff /= BuffAtlas.GetPowerLoadBuff(false);
                    // The price is the gold cost of the shortages AResourceLackCheck holds plus
                    // gold for the research time after free research time. It therefore depends on
                    // the shortage tally having run just before.
                    var cost = AResourceLackCheck.calculateResourceCost() + ZaldeVexTools.TimeChgMoney((int)(nextTechUpgradeInfo.researchTime * _timebuff), ZaldeVexTools.GetFreeResearchTime());
                    var text = dataBind.GetComponent<Text>();
                    // At max level the number is blanked, but the affordability colour below is
                    // still applied.
                    if (techLevel == tech.maxPoints)
                    {
                        text.text = "";
                    }
                    else
                    {
                        text.text = cost.ToString();
                    }

                    var shadow = text.GetComponent<Shadow>();
                    // Affordability is shown by style. A cost above the user's money gets one
                    // colour and loses its Shadow. Otherwise the text gets the other colour and
                    // gains a Shadow offset (3, −3) if none exists.
                    if (cost > ANetModulesDataAtlas.userInfo.money)
                    {
                        text.color = new Color(0.654902f, 0.2627451f, 0.2627451f);
                        if (shadow != null)
                        {
                            Destroy(text.GetComponent<Shadow>());
                        }
                    }
                    else
                    {
                        text.color = new Color(1f, 0.7921569f, 0.49803922f);
                        if (shadow == null)
                        {
                            shadow = text.gameObject.AddComponent<Shadow>();
                            shadow.effectDistance = new Vector2(3, -3);
                        }
                    }
                }

                break;
            case "need_list":
                dataBind.gameObject.SetActive(true);
                // Any existing adapter is destroyed and a new one is added, so each bind hands the
                // list view a fresh adapter instance.
                var listView = dataBind.GetComponentInChildren<ListView>();
                var adapter = listView.gameObject.GetComponent<ViewResearchTechLevelUpAdapter>();
                if (adapter != null)
                {
                    Destroy(adapter);
                }
                listView.Adapter = listView.gameObject.AddComponent<ViewResearchTechLevelUpAdapter>();

                break;
            default:
                break;
        }
        yield break;
    }

    /// <summary>
    /// The order matters. It sets instance and tech, loads the building-level row, reads the
    /// current level and row, handles max level, loads the next row, tallies shortages, subscribes
    /// to events and looks up the timer. Destroy undoes the subscriptions.
    /// </summary>
    public override void StartBegin()
    {
        instance = this;
        tech = ViewTechOrSkillTreeLogic.currentSelectedTech;
        //获取建筑等级表固定的信息
        fixedBuildinglevelInfo = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(ANetModulesDataAtlas.currentBuilding.buildingID + ANetModulesDataAtlas.currentBuilding.level);
        if (ANetModulesDataAtlas.techDic.ContainsKey(tech.id))
        {
            techLevel = ANetModulesDataAtlas.techDic[tech.id];
            AHostDataBuffer.Instance.GetTechUpgradeByTechIDAndTeckLevel(tech.id, techLevel, out currentTechUpgradeInfo);
        }
        else
        {
            techLevel = 0;
            var info = new Techupgrade();
            info.buffList = new List<string>();
            info.buffList.Add("x");
            info.buffList.Add("0");
            currentTechUpgradeInfo = info;
        }

        // At max level this dialog is destroyed and the max-level dialog opens with no transition,
        // but the rest of StartBegin still runs.
        if (ViewTechOrSkillTreeLogic.currentSelectedTech.maxPoints == techLevel)
        {
            //already research the top level
            AUIManager.DestroyDialog("researchTechLevelUp");
            var info = ADataAtlasManager.GetDataWithTypeById<View>("researchMaxLevel");
            var go = AUIManager.OpenDialog(info.path + info.uID, null, (dialog) => { dialog.openTransition = Dialog.TransitionStyle.none; });
        }
        // At max level this asks for level maxPoints+1. The loop below is guarded against a null
        // result.
        AHostDataBuffer.Instance.GetTechUpgradeByTechIDAndTeckLevel(tech.id, techLevel + 1, out nextTechUpgradeInfo);
        //将升级的所需资源减去当前的拥有资源，获取所需资源
        AResourceLackCheck.Init();
        // Each cost entry has the form "key:amount", and amounts of 0 or less are skipped. For
        // example, "food:500" against a city food of 320 adds 180 to foodNum. Keys other than
        // food, oil, metal and alloy add nothing.
        for (int i = 0; nextTechUpgradeInfo !=null && i < nextTechUpgradeInfo.researchCostList.Count; i++)
        {
            var info = nextTechUpgradeInfo.researchCostList[i];
            if (int.Parse(info.Split(':')[1]) <= 0)//只有大于0时才进行比较
            {
                continue;
            }
            var key = nextTechUpgradeInfo.researchCostList[i].Split(':')[0];
            var cVale = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic[key];
            var nVale = long.Parse(nextTechUpgradeInfo.researchCostList[i].Split(':')[1]);
            if (cVale < nVale)
            {
                var num = (int)(nVale - cVale);
                switch (key)
                {
                    case "food":
                        AResourceLackCheck.foodNum += num;
                        break;
                    case "oil":
                        AResourceLackCheck.oilNum += num;
                        break;
                    case "metal":
                        AResourceLackCheck.metalNum += num;
                        break;
                    case "alloy":
                        AResourceLackCheck.alloyNum += num;
                        break;
                }

            }
        }

        // 注册资源和金币变化事件处理器
        ANotifications.onResouceOnceChange += RefreshNeedListDialog;
        ANotifications.onGoldChange += RefreshNeedListDialog;
        // TryGetValue leaves timer null when no research timer is registered for this building.
        TimerManager.timerMapper.TryGetValue(ANetModulesDataAtlas.currentBuilding.dataBaseId + "RESEARCH", out timer);
    }

    /// <summary>
    /// Removes the timer and event handlers before base teardown. TechLevelHandlerDoEvent also
    /// calls it before StartBegin, so subscriptions are not added twice.
    /// </summary>
    public override void Destroy()
    {
        if (timer != null)
        {
            timer.doEveryFrame -= SetTimer;
        }
        ANotifications.onResouceOnceChange -= RefreshNeedListDialog;
        ANotifications.onGoldChange -= RefreshNeedListDialog;
        base.Destroy();
    }

    /// <summary>
    /// 资源和金币发生变化后刷新所需资源列表
    /// </summary>
    public void RefreshNeedListDialog()
    {
        // Repeats StartBegin's next-row lookup and shortage tally against current city resources
        // whenever resources or gold change. Any exception is logged and not rethrown, so event
        // dispatch goes on.
        try
        {
            AHostDataBuffer.Instance.GetTechUpgradeByTechIDAndTeckLevel(tech.id, techLevel + 1, out nextTechUpgradeInfo);
            //将升级的所需资源减去当前的拥有资源，获取所需资源
            AResourceLackCheck.Init();
            for (int i = 0; nextTechUpgradeInfo != null && i < nextTechUpgradeInfo.researchCostList.Count; i++)
            {
                var info = nextTechUpgradeInfo.researchCostList[i];
                if (int.Parse(info.Split(':')[1]) <= 0)//只有大于0时才进行比较
                {
                    continue;
                }
                var key = nextTechUpgradeInfo.researchCostList[i].Split(':')[0];
                var cVale = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].resouceDic[key];
                var nVale = long.Parse(nextTechUpgradeInfo.researchCostList[i].Split(':')[1]);
                if (cVale < nVale)
                {
                    var num = (int)(nVale - cVale);
                    switch (key)
                    {
                        case "food":
                            AResourceLackCheck.foodNum += num;
                            break;
                        case "oil":
                            AResourceLackCheck.oilNum += num;
                            break;
                        case "metal":
                            AResourceLackCheck.metalNum += num;
                            break;
                        case "alloy":
                            AResourceLackCheck.alloyNum += num;
                            break;
                    }
                }
            }
            // Only the two binds that depend on the shortage tally are refreshed.
            if (instance != null)
            {
                RefreshDataBind("need_list");
                RefreshDataBind("price_study_imme");
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            Debug.LogError(e.StackTrace);
        }

    }

    /// <summary>
    /// 设置计时器
    /// </summary>
    /// <param name="elapsedSeconds"></param>
    /// <param name="totalSeconds"></param>
    public void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        // Shows the remaining time, total minus elapsed, truncated. For example, 800 − 125.6 =
        // 674.4 becomes 674 s before formatting.
        timerText.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
    }

    /// <summary>
    /// 研究相关
    /// </summary>
    /// <param name="state">0为开始升级,1为立即升级</param>
    public static void Research(int state)
    {
        // The payload order is message code 8, city id, the building's 64-bit database id, the
        // selected tech id and the state. The second callback only logs that the request was sent.
        // Replies arrive at the handlers whose Net attribute carries the same code 8.
        ANetManager.SocketGameSend(writer =>
        {
            writer.WriteInt32(8);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            writer.WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
            writer.WriteString16(ViewTechOrSkillTreeLogic.currentSelectedTech.id);
            writer.WriteInt32(state);
        }, () =>
        {
            ADebug.Log("research levelup ,state: {0}, request has benn send",state);
        });
    }

    /// <summary>
    /// 取消研究升级
    /// </summary>
    public static void CancelResearch()
    {
        // Same layout as Research but with code 33 and without tech id or state. Replies reach the
        // handlers tagged 33.
        ANetManager.SocketGameSend(writer =>
        {
            writer.WriteInt32(33);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            writer.WriteInt64(ANetModulesDataAtlas.currentBuilding.dataBaseId);
        }, () =>
        {
            ADebug.Log("cancel research levelup request has benn send");
        });

    }

    /// <summary>
    /// 技术升级响应
    /// </summary>
    /// <param name="reader"></param>
    [Net(0, DoEvent.no, 8)]
    public static void TechLevelHandler(NetStream reader)
    {
        ADebug.Log("[TechLevelUp responsed]");
        // Only stores the result byte; the DoEvent.yes handler for code 8 acts on it.
        techLevelUpResult = reader.ReadByte();
    }

    /// <summary>
    /// 在主线程处理的技术升级响应
    /// </summary>
    [Net(0, DoEvent.yes, 8)]
    public static void TechLevelHandlerDoEvent()
    {
        // Only result 0 refreshes anything; every other value is ignored here.
        switch (techLevelUpResult)
        {
            case 0:
                //技术一级升级成功后刷新gui界面
                if (AUIManager.openedDialogs.ContainsKey("researchTechView"))
                {
                    //看科技树界面是否打开，如果打开，点击科技进阶界面后需刷新科技树界面
                    ViewTechOrSkillTreeLogic.instance.TechTreeRefresh();
                }
                // Destroy followed by StartBegin re-reads the new level from techDic and
                // subscribes again without duplicates. Toggling the effects panel off and on
                // re-enables it after the rebind.
                if (instance != null)
                {

                    instance.Destroy();
                    instance.StartBegin();
                    instance.RefreshDataBind();
                    var panelGo = instance.GetDataBind("Panel_effects").gameObject;
                    panelGo.SetActive(false);
                    panelGo.SetActive(true);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 取消研究响应
    /// </summary>
    /// <param name="reader"></param>
    [Net(0, DoEvent.no, 33)]
    public static void CancelResearchHandler(NetStream reader)
    {
        ADebug.Log("[CancelResearch responsed]");
        cancelResearchResult = reader.ReadByte();
    }
    /// <summary>
    /// 取消研究主线程处理
    /// </summary>
    [Net(0, DoEvent.yes, 33)]
    public static void CancelResearchHandlerDoEvent()
    {
        // Result 0 closes detailDialog if it is open. Any other result opens the general tips view
        // and sets its text to a failure message.
        switch (cancelResearchResult)
        {
            case 0:
                if (AUIManager.openedDialogs.ContainsKey("detailDialog"))
                {
                    //关闭详情界面
                    AUIManager.CloseDialog("detailDialog");
                }

                break;
            default:
                ///显示操作不成功
                AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
                ViewGeneralTipsLogic.Instance.textContent.text = "操作失败！";
                break;
        }
    }

    /// <summary>
    /// Pooled reuse sets instance again, matching StartBegin.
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

/// <summary>
/// 全局研究的总列表
/// </summary>
public class ViewResearchTechList : LayoutGroup
{
    /// <summary>
    /// −1 means not yet known. Start sets it from dialog.tabName and ViewResearchTechLogic.Destroy
    /// resets it. The header binds wait until it changes.
    /// </summary>
    public static int tabIndex = -1;


    [SerializeField]
    public Dialog dialog;

    [SerializeField]
    public GameObject[] cityTreePrefab;

    /// <summary> 设置每个预制体的宽高 </summary>
    [SerializeField]
    public Vector2[] cityTreePrefabSize;


    /// <summary>
    /// Does its work only in play mode, so nothing is instantiated while the layout group runs
    /// outside play.
    /// </summary>
    protected override void Start()
    {
        if (Application.isPlaying)
        {
            tabIndex = int.Parse(dialog.tabName);
            Initialize();
            base.Start();
        }
    }

    /// <summary>
    /// 根据选择加载城市科技树
    /// </summary>
    private void Initialize()
    {
        // tabIndex is 1-based. Tab "1" uses element 0 of both cityTreePrefab and
        // cityTreePrefabSize, so the two arrays must stay in the same order.
        var go = Object.Instantiate(cityTreePrefab[tabIndex - 1]);
        go.name = cityTreePrefab[tabIndex - 1].name;
        go.transform.SetParent(base.gameObject.transform);
        // Puts the tree's anchor at half its width and minus half its height. For example, size
        // (2000, 1200) gives (1000, −600).
        go.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(cityTreePrefabSize[tabIndex - 1].x / 2, -cityTreePrefabSize[tabIndex - 1].y / 2);
        go.transform.localScale = Vector3.one;
        RecalculateSize();
        GoBegin();
    }

    /// <summary>
    /// 计算科技树高度
    /// </summary>
    private void RecalculateSize()
    {
        // The height is the larger of the tree height and the parent height. For example, tree 900
        // and parent 1200 gives 1200.
        float height = cityTreePrefabSize[tabIndex - 1].y;
        RectTransform rect = base.transform.parent.GetComponent<RectTransform>();
        if (height < rect.sizeDelta.y)
        {
            height = rect.sizeDelta.y;
        }

        base.rectTransform.sizeDelta = new Vector2(base.rectTransform.sizeDelta.x, height);

    }

    /// <summary>
    /// 顶部往下移
    /// </summary>
    private void GoBegin()
    {
        RectTransform rect = base.transform.GetComponent<RectTransform>();
        // Offset = (parent height − own height) ÷ 2. For example, parent 1200 and own 1800 give
        // −300. Equal heights give 0.
        float disY = (base.transform.parent.GetComponent<RectTransform>().sizeDelta.y - rect.sizeDelta.y) / 2;
        base.transform.GetComponent<RectTransform>().localPosition = new Vector3(rect.localPosition.x, disY, rect.localPosition.z);
    }

    /// <summary>
    /// These empty overrides keep the layout system from resizing anything, so RecalculateSize and
    /// GoBegin alone set the geometry.
    /// </summary>
    public override void CalculateLayoutInputVertical()
    {
    }

    public override void SetLayoutHorizontal()
    {
    }

    public override void SetLayoutVertical()
    {
    }
}

/// <summary>
/// 全局研究Tab标头的字段处理逻辑
/// </summary>
public class ViewResearchTechLogic : UIViewDataBind
{
    public static ViewResearchTechLogic instance;

    /// <summary>
    /// "title" and "bottom_text" wait one frame at a time until tabIndex is set, then look up a
    /// string key ending in the tab index. The two title keys below only wait until
    /// researchTechView is open and set nothing.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "title":
                while (ViewResearchTechList.tabIndex == -1)
                {
                    yield return 0;
                }
                dataBind.Text.text = RedAlertTools.GetStringContentSafe("scienceTitle_" + ViewResearchTechList.tabIndex.ToString());
                break;
            case "bottom_text":
                while (ViewResearchTechList.tabIndex == -1)
                {
                    yield return 0;
                }
                dataBind.Text.text = RedAlertTools.GetStringContentSafe("researchTechView_bottomtext_" + ViewResearchTechList.tabIndex.ToString());
                break;
            case "main_title":
                while (!AUIManager.openedDialogs.ContainsKey("researchTechView"))
                {
                    yield return 0;
                }
                break;
            case "bttom_title":
                while (!AUIManager.openedDialogs.ContainsKey("researchTechView"))
                {
                    yield return 0;
                }
                break;
            default:
                break;
        }
    }

    public override void StartBegin()
    {
        instance = this;
    }

    public override void Destroy()
    {
        // Resets the shared tab index so the next opened tab's header waits for the new value.
        ViewResearchTechList.tabIndex = -1;
    }

    private void RefreashDialog()
    {
        instance.RefreshDataBind();
    }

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

/// <summary>
/// Holds a list of IdAndNum entries that starts out empty.
/// </summary>
public class ResourceReportRewards
{
    public List<IdAndNum> rewards = new List<IdAndNum>();
}

public class IdAndNum
{
    public string type;
    public string id;
    public int num;
}

public class ResourceReport
{
    public int collect;
    public string key;
    public int level;
    public int position;
    /// <summary>
    /// A map from string to inner string-to-int maps; it is null until assigned.
    /// </summary>
    public Dictionary<string, Dictionary<string, int>> packages;
    public string time;
}
