/*
 * Drives a twelve-cell lucky wheel dialog. Setup copies the configured turntable, shuffles its
 * reward list into the cells, and fills each cell's icon, quality background and face value, plus
 * the copper and gem counts. A network event for message 96 records the won id and its cell index,
 * then starts a coroutine that steps a highlight toggle around the ring: it speeds up, runs a set
 * number of laps, then slows onto that cell. When it stops, DOTween sequences spawn acquire
 * doobers and then refresh the view or open a reward dialog. Reward ids won today are kept in
 * PlayerPrefs under a date prefix, and the static instance links the static handlers to the live
 * view.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 幸运转盘 Logic
/// </summary>
public class ViewLuckyTurnTabelLogic : UIViewDataBind
{
    /// <summary>
    /// Set in OnSpawn and StartBegin and cleared in OnDeSpawn; the static network, refresh and
    /// reward methods reach the view only through it.
    /// </summary>
    public static ViewLuckyTurnTabelLogic instance;
    /// <summary>
    /// 骰子速度
    /// </summary>
    public float speedInit = 1f;
    /// <summary>
    /// 骰子开始旋转5S后达到最大速度
    /// </summary>
    public float speedUpTime = 5f;
    /// <summary>
    /// 骰子最大速度每秒X个
    /// </summary>
    public float NumPerSecond = 12f;
    /// <summary>
    /// 骰子旋转X圈
    /// </summary>
    public float NumOfTurns = 5f;
    /// <summary>
    /// Used as the interval the slowdown moves toward: each slowdown step adds (speedDownTime -
    /// start interval) / realDestPos to the interval.
    /// </summary>
    public float speedDownTime = 3f;
    /// <summary>
    /// The cell that is lit now; the spin loops read it to count laps and to find where to stop.
    /// </summary>
    private int currentToggleIndex;
    /// <summary>
    /// These per-cell arrays have 12 slots, filled by BindOnAwake from key numbers 1 to 12;
    /// toggles.Length sets where the ring wraps.
    /// </summary>
    private Toggle[] toggles = new Toggle[12];
    private Text[] faceValues = new Text[12];
    private GameObject[] bgs = new GameObject[12];
    private MyImage[] bgImages = new MyImage[12];
    private Button[] iconBtn = new Button[12];
    /// <summary>
    /// Set only when the won entry is an item whose type is not 18; StartEnd moves the highlight
    /// back to the cell with this id.
    /// </summary>
    private string lastItemId = "";
    /// <summary>
    /// 停止的下标
    /// </summary>
    public static int stopIndex = 0;
    /// <summary>
    /// 按钮集合
    /// </summary>
    private List<Button> btnList = new List<Button>();
    /// <summary>
    /// icon飞出随机偏移集合
    /// </summary>
    private static float[] randomNum = new float[] { -40.0f, 60.0f, 20, -20, 40, -60 };
    /// <summary>
    /// A copy of the configured turntable with its item list shuffled. Cell i shows itemList[i],
    /// and the stop-index search uses the same list, so its order must stay fixed between setup and
    /// a spin.
    /// </summary>
    private Turntable currentTurnTable;
    private Animation closeAni;

    protected override bool IsBindOnAwake
    {
        get
        {
            return true;
        }
    }
    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Raw result string from the server, read as comma-separated fields: type, then id.
    /// </summary>
    public static string itemId;
    /// <summary>
    /// Origin point for the doober that RecieveReward spawns.
    /// </summary>
    public static Vector3 btnPos;
    private Button btn_start;
    private Text iconnum1;
    private Text iconnum2;

    /// <summary>
    /// Stored value is the short date string, a '$', then a JSON array of ids. If the date part is
    /// not today the method returns and leaves itemsId as it was. An empty stored string splits to
    /// one empty element, which fails the date check.
    /// </summary>
    private void GetItemsId()
    {
        string localData = PlayerPrefs.GetString("TodayTurnTableItemsId", "");
        string[] arr = localData.Split('$');
        if (arr.Length <= 0 || arr[0] != DateTime.Now.Date.ToShortDateString())
            return;
        // The substring skips the date text plus one character for the '$' separator.
        itemsId = JsonMapper.ToObject<List<string>>(localData.Substring(DateTime.Now.Date.ToShortDateString().Length + 1));
    }

    /// <summary>
    /// Reward ids already won today; a repeat win skips the reward dialog.
    /// </summary>
    private List<string> itemsId = new List<string>();
    public void SaveItemsId()
    {
        // Nothing is written while the list is empty, so an empty list never overwrites a stored
        // one.
        if (itemsId.Count > 0)
        {
            string json = DateTime.Now.Date.ToShortDateString() + "$" + JsonMapper.ToJson(itemsId);
            PlayerPrefs.SetString("TodayTurnTableItemsId", json);
        }
    }

    /// <summary>
    /// Both add-currency buttons set ANetModulesDataAtlas.propType and the use-props title from the
    /// "copper" or "gem" string entries before that dialog is used.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_addicon1":
                button.onClick.AddListener(() =>
                {
                    ANetModulesDataAtlas.propType = 9;
                    ViewUsePropsLogic.SetTitle(ADataAtlasManager.GetDataWithTypeById<Stringcontent>("copper").content);
                });
                break;
            case "btn_addicon2":
                button.onClick.AddListener(() =>
                {
                    ANetModulesDataAtlas.propType = 10;
                    ViewUsePropsLogic.SetTitle(ADataAtlasManager.GetDataWithTypeById<Stringcontent>("gem").content);
                });
                break;
        }
    }

    public void SetIcon(DataBind dataBind, int i)
    {
        // Each entry's text before ':' is split on ','; field 0 picks the branch, field 1 is the
        // config id, and field 2 is the amount.
        var strs = currentTurnTable.itemList[i].Split(':')[0].Split(',');
        // Each cell's Button is looked up once and then reused on later refreshes.
        if (iconBtn[i] == null)
        {
            iconBtn[i] = dataBind.GetComponent<Button>();
        }
        switch (strs[0])
        {
            case "item":
                var item = ADataAtlasManager.GetDataWithTypeById<Item>(strs[1]);
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, item.iconId);
                ZaldeVexTools.SetImageSprite(bgImages[i], ADataAtlasManager.GetDataWithTypeById<Itemquality>(item.itemLevel + "").bottom);
                // Items of type 18 get no detail button and are not added to btnList, so a spin
                // does not disable them.
                if (item.itemType != 18)
                {
                    var btn = iconBtn[i];
                    btnList.Add(btn);
                    // Clears old listeners first, because StartEnd calls SetIcon again on every
                    // refresh.
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(() =>
                    {
                        // The lambda captures strs, so each cell opens details for its own item id
                        // and amount.
                        ViewItemMoreInfoLogic.gameItemInfo = new GameItem(-1, strs[1], int.Parse(strs[2]), ZaldeVexConst.ItemType.props);
                        ViewItemMoreInfoLogic.isFromLucky = true;
                        UIViewDataBind.DoModule("prop_detail");
                    });
                }
                ZaldeVexTools.SetFaceValue(item, faceValues[i]);
                break;
            case "food":
            case "metal":
            case "oil":
            case "alloy":
            case "power":
                var res = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(strs[1]);
                ZaldeVexTools.SetImageSprite(dataBind.MyImage, res.iconId);
                ZaldeVexTools.SetImageSprite(bgImages[i], "whiteQualityBG");
                // Resource cells get an empty click handler, but they join btnList so a spin still
                // disables them.
                var btn2 = iconBtn[i];
                btnList.Add(btn2);
                btn2.onClick.RemoveAllListeners();
                btn2.onClick.AddListener(() =>
                {
                });
                var faceValue = faceValues[i];
                faceValue.gameObject.SetActive(true);
                // The amount is parsed as long here, while item amounts are parsed as int.
                faceValue.text = ZaldeVexTools.ToItemFaceString(long.Parse(strs[2]));
                break;
        }
    }

    /// <summary>
    /// 开始旋转
    /// </summary>
    public void BeginLucky()
    {
        // The close and start buttons stay locked until a DOTween callback or RefreshView restores
        // them after the spin.
        dialog.closeButton.interactable = false;
        ZaldeVexTools.MakeButtonGrey(btn_start);
        // Passes the static stopIndex, which the slowdown loop also compares against, so both
        // refer to the same cell.
        StartCoroutine(TurnAround(stopIndex));
    }
    /// <summary>
    /// 旋转流程
    /// </summary>
    public IEnumerator TurnAround(int stopNum)
    {
        // Filled from itemId once the wheel stops; actionUse only runs from a later sequence
        // callback, so it sees the parsed fields.
        string[] strs = null;
        // Final step for non-18 items: unlock the controls, then refresh on a repeat win, or open
        // the reward dialog and record and save the id on a new one.
        TweenCallback actionUse = () =>
        {
            dialog.closeButton.interactable = true;
            ZaldeVexTools.MakeButtonNormal(btn_start);
            foreach (var item in btnList)
            {
                item.enabled = true;
            }
            if (itemsId.Contains(strs[1]))
            {
                RefreshView();
            }
            else
            {
                AUIManager.OpenDialog("default/Game/Prefabs/UIView/luckyReward");
                if (!instance.itemsId.Contains(strs[1]))
                {
                    instance.itemsId.Add(strs[1]);
                    instance.SaveItemsId();
                }
            }
        };
        // Cell buttons are disabled so the cells can't be clicked while the wheel turns.
        foreach (var btn in btnList)
        {
            btn.enabled = false;
        }
        float speedUpOffset = 0.0f;
        // speed is the time since the last step and currentSpeed is the seconds per step, so a
        // smaller currentSpeed moves faster.
        float speed = 0;
        float nowSpeed = 1 / speedInit;
        float speedPreferred = 1 / NumPerSecond;
        // With the defaults (1/12 - 1) / 5 ≈ -0.183, so the interval shrinks by about 0.183 s
        // every second until it reaches about 0.083 s.
        float speedUp = (speedPreferred - nowSpeed) / speedUpTime;
        float currentSpeed = nowSpeed;
        var currentIndex = 0;
        // The loop ends right after the step from the last cell to cell 0 that completes the final
        // counted lap, so the highlight is on cell 0 when slowdown begins.
        while (currentIndex < NumOfTurns)
        {
            if (speed >= currentSpeed)
            {
                if (currentToggleIndex == toggles.Length - 1 && currentSpeed <= speedPreferred)
                {
                    currentIndex++;
                }
                LightUpNextToggle();
                speed = 0;
            }
            speed += Time.deltaTime;
            speedUpOffset += Time.deltaTime;
            // The interval shrinks only while it is above the target, and it can end one frame's
            // change below it.
            if (currentSpeed > speedPreferred)
            {
                currentSpeed += speedUp * Time.deltaTime;
            }
            yield return null;
        }
        // Steps forward from the current cell to the stop cell; a negative gap wraps around the
        // ring, for example from cell 3 to cell 1 gives -2, which becomes 10.
        int destPos = stopNum - currentToggleIndex;
        int realDestPos = destPos < 0 ? toggles.Length + destPos : destPos;
        int index = 0;
        // Short gaps get one extra lap: index = 1 makes the loop pass the stop cell once before
        // ending there, and realDestPos becomes 22 so each slowdown step adds less.
        if (realDestPos < 10)
        {
            realDestPos = 10 + toggles.Length;
            index = 1;
        }
        // Interval at the start of slowdown, the base for the per-step increment.
        float nowSpeed2 = currentSpeed;
        // Worked case from cell 0 to stop 4: steps 0→4, pass 4 (index becomes 0), go round to 4
        // again, 16 steps in all. For stop 11 there is no extra lap, so the wheel makes 11 steps.
        while (index > 0 || currentToggleIndex != stopIndex)
        {
            if (speed >= currentSpeed)
            {
                if (currentToggleIndex == stopIndex)
                {
                    index--;
                }
                LightUpNextToggle();
                speed = 0;
                // Each step lengthens the interval by the same amount, so the wheel slows linearly
                // per step.
                currentSpeed += (speedDownTime - nowSpeed2) / realDestPos;
            }
            speed += Time.deltaTime;
            speedUpOffset += Time.deltaTime;
            yield return null;
        }
        strs = itemId.Split(',');
        switch (strs[0])
        {
            case "item":
                // Type-18 items skip the doober and actionUse; after a 1 s delay they only unlock
                // the close button and refresh.
                if (ADataAtlasManager.GetDataWithTypeById<Item>(strs[1]).itemType != 18)
                {
                    lastItemId = strs[1];
                    // Only a repeat win spawns a doober here; a new win goes through the reward
                    // dialog, whose RecieveReward spawns it.
                    if (itemsId.Contains(strs[1]))
                    {
                        var item = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Item>(itemId.Split(',')[1]).iconId);
                        Vector3 p = toggles[currentToggleIndex].transform.position;
                        AUIManager.CreateDooberForAcquire(item, ZaldeVexConst.AcquireType.Item,
                        p);
                    }
                    // The 1 s pause lets the lit cell show before the result handling runs.
                    Sequence mySequence = DOTween.Sequence().AppendInterval(1f).AppendCallback(() => { actionUse(); });
                    mySequence.Play();
                }
                else
                {
                    // The start button and cell buttons are unlocked only through RefreshView,
                    // because StartBegin and StartEnd do that.
                    Sequence mySequence = DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
                    {
                        dialog.closeButton.interactable = true;
                        RefreshView();
                    });
                    mySequence.Play();
                }
                break;
            case "food":
            case "metal":
            case "oil":
            case "alloy":
            case "power":
                var icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Resourcestype>(strs[1]).iconId);
                Vector3 p1 = toggles[currentToggleIndex].transform.position;
                Sequence mySequence1 = DOTween.Sequence();
                // Five doobers use the first five horizontal offsets and appear 0.12 s apart from
                // the stopped cell.
                for (int i = 0; i < 5; i++)
                {
                    // pos is declared inside the loop, so each callback captures its own offset.
                    var pos = p1 + new Vector3(randomNum[i], 0, 0);
                    mySequence1.AppendCallback(() =>
                    {
                        AUIManager.CreateDooberForAcquire(icon, ZaldeVexConst.AcquireType.Resources, pos);
                    }).AppendInterval(0.12f);
                }
                // After 1.5 s the view rebuilds; cell buttons are turned back on when RefreshView
                // runs StartBegin.
                mySequence1.AppendInterval(1.5f).AppendCallback(() =>
                {
                    dialog.closeButton.interactable = true;
                    RefreshView();
                    ZaldeVexTools.MakeButtonNormal(btn_start);
                });
                mySequence1.Play();
                break;
        }
    }

    /// <summary>
    /// 点亮下一个开关
    /// </summary>
    public void LightUpNextToggle()
    {
        // Wraps from the last cell back to cell 0.
        if (currentToggleIndex >= (toggles.Length - 1))
        {
            LightUpToggleWithIndex(0);
        }
        else
        {
            LightUpToggleWithIndex(currentToggleIndex + 1);
        }
    }
    /// <summary>
    /// 把指定Index号的开关调亮
    /// </summary>
    public void LightUpToggleWithIndex(int index)
    {
        if (index < 0 || index >= toggles.Length)
        {
            ADebug.LogError("输入的index值不对");
        }
        toggles[index].isOn = true;
        // The spin loops read this index to count laps and to detect the stop cell.
        currentToggleIndex = index;

    }

    public static void SendTurnStartMessage()
    {

        // Sends message 96 with the current turntable id; the two handlers below read the reply.
        ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(96);
            writer.WriteString16(instance.currentTurnTable.id);
        }, ()=> {
            ADebug.Log("TurnStartMessage has benn send");
        });
    }
    /// <summary>
    /// These statics carry the result from the stream handler to the reward event.
    /// </summary>
    private static int turnStartResult;
    private static string id;
    [Net(NetTransterType.Stream, NetModuleType.ModuleUnknown, 96)]
    public static void TurnStartMessageHandler(NetStream reader)
    {
        turnStartResult = reader.ReadByte();
        // The id is read only when the result byte is 0.
        if (turnStartResult == 0)
        {
            id = reader.ReadString16();
        }
    }

    [Net(NetTransterType.Stream, NetModuleType.ModuleIdReward, 96)]
    public static void TurnStartMessageEvent()
    {
        // Uses turnStartResult and id left by TurnStartMessageHandler.
        if (turnStartResult == 0)
        {
            RefreshCopper();
            itemId = id;
            // Finds the first cell whose prefix before ':' equals the id. If none matches,
            // stopIndex keeps its old value, which StartBegin resets to 0.
            for (int i = 0; i < instance.currentTurnTable.itemList.Count; i++)
            {
                if (instance.currentTurnTable.itemList[i].Split(':')[0] == id)
                {
                    stopIndex = i;
                    break;
                }
            }
            instance.BeginLucky();
            // Shows one tip text or the other, depending on whether turns remain.
            if (ANetModulesDataAtlas.luckytableInfo.turnNums > 0)
            {
                instance.GetDataBind("text_tips2").gameObject.SetActive(false);
                instance.GetDataBind("text_tips").gameObject.SetActive(true);
            }
            else
            {
                instance.GetDataBind("text_tips2").gameObject.SetActive(true);
                instance.GetDataBind("text_tips").gameObject.SetActive(false);
            }
        }
    }

    public static void RecieveReward()
    {
        // Closes the reward dialog and flies the won item's icon from btnPos.
        AUIManager.CloseDialog("luckyReward");
        AUIManager.CreateDooberForAcquire(ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Item>(itemId.Split(',')[1]).iconId), ZaldeVexConst.AcquireType.Item,
            btnPos);
    }

    public static void RefreshView()
    {
        // In state 0 the wheel is rebuilt in place; in any other state the close animation plays
        // and OpenSudoku runs when it ends.
        if (ANetModulesDataAtlas.luckytableInfo.turntableState == 0)
        {
            instance.StartBegin();
            instance.RefreshDataBind();
            instance.StartEnd();
        }
        else
        {
            ZaldeVexTools.AddActionInAnimationEnd(instance.closeAni, "OpenSudoku");
            instance.closeAni.Play();
        }
    }

    /// <summary>
    /// Turning each background off and on again reruns its enable-time behaviour; null slots are
    /// skipped.
    /// </summary>
    public static void TurnAllCard()
    {
        if (instance)
        {
            foreach (var item in instance.bgs)
            {
                if (item)
                {
                    item.SetActive(false);
                    item.SetActive(true);
                }
            }
        }
    }

    public void OpenSudoku()
    {
        // The dialog path is the luckyChestView entry's path followed by its uID.
        AUIManager.OpenDialog(ADataAtlasManager.GetDataWithTypeById<View>("luckyChestView").path + ADataAtlasManager.GetDataWithTypeById<View>("luckyChestView").uID);
        AUIManager.CloseDialog(dialog);
    }

    /// <summary>
    /// Also subscribed to OnUserInfoChangedHandler; it does nothing while no instance is live.
    /// </summary>
    public static void RefreshCopper()
    {
        if (instance)
        {
            instance.iconnum1.text = ANetModulesDataAtlas.userInfo.copper.ToString();
            instance.iconnum2.text = ANetModulesDataAtlas.userInfo.gem.ToString();
        }
    }

    /// <summary>
    /// Must run before StartEnd, which needs currentTurnTable.
    /// </summary>
    public override void StartBegin()
    {
        GetItemsId();
        instance = this;
        stopIndex = 0;
        foreach (var item in btnList)
        {
            item.onClick.RemoveAllListeners();
            item.enabled = true;
        }
        // btnList is cleared because SetIcon adds the buttons again on every refresh.
        btnList.Clear();
        // Removing before adding keeps one subscription across repeated StartBegin calls.
        ANotifications.OnUserInfoChangedHandler -= RefreshCopper;
        ANotifications.OnUserInfoChangedHandler += RefreshCopper;

        currentTurnTable = new Turntable();
        Turntable tempTurntable = ADataAtlasManager.GetDataWithTypeById<Turntable>(ANetModulesDataAtlas.luckytableInfo.turntableId);
        currentTurnTable.id = tempTurntable.id;
        currentTurnTable.itemList = new List<string>();
        System.Random ran = new System.Random();
        foreach (var item in tempTurntable.itemList)
        {
            // Inserting each entry at a random position from 0 to the current count gives a random
            // order of the configured list.
            currentTurnTable.itemList.Insert(ran.Next(currentTurnTable.itemList.Count + 1), item);
        }
        closeAni = gameObject.GetComponent<Animation>();
        // Resets the close animation clip so a later close can play from the start.
        ZaldeVexTools.ResetAni(closeAni, "luckyTurntableview");
    }
    public override void StartEnd()
    {
        // The icon keys icon1..icon12 map to cells 0..11, which reads itemList[0..11], so the list
        // is expected to hold at least twelve entries.
        for (int i = 0; i < 12; i++)
        {
            SetIcon(GetDataBind("icon" + (i + 1)), i);
        }
        iconnum1.text = ANetModulesDataAtlas.userInfo.copper + "";
        iconnum2.text = ANetModulesDataAtlas.userInfo.gem + "";
        if (ANetModulesDataAtlas.luckytableInfo.turnNums > 0)
        {
            GetDataBind("text_tips2").gameObject.SetActive(false);
            GetDataBind("text_tips").gameObject.SetActive(true);
        }
        else
        {
            GetDataBind("text_tips2").gameObject.SetActive(true);
            GetDataBind("text_tips").gameObject.SetActive(false);
        }
        // Moves the highlight to the cell matching the last won id, so after the list is shuffled
        // again the light stays on the same prize.
        for (int i = 0; i < currentTurnTable.itemList.Count; i++)
        {
            if (currentTurnTable.itemList[i].Split(':')[0] == lastItemId)
            {
                toggles[currentToggleIndex].isOn = false;
                currentToggleIndex = i;
                toggles[currentToggleIndex].isOn = true;
                break;
            }
        }
        ZaldeVexTools.MakeButtonNormal(btn_start);
    }
    public override void Destroy()
    {
        // Undoes the subscription made in StartBegin.
        ANotifications.OnUserInfoChangedHandler -= RefreshCopper;
    }

    /// <summary>
    /// Key number n fills array slot n-1; toggle keys appear in text order, but the index mapping
    /// is the same.
    /// </summary>
    public override void BindOnAwake(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "cell_bg1":
                bgs[0] = dataBind.gameObject;
                bgImages[0] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg2":
                bgs[1] = dataBind.gameObject;
                bgImages[1] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg3":
                bgs[2] = dataBind.gameObject;
                bgImages[2] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg4":
                bgs[3] = dataBind.gameObject;
                bgImages[3] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg5":
                bgs[4] = dataBind.gameObject;
                bgImages[4] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg6":
                bgs[5] = dataBind.gameObject;
                bgImages[5] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg7":
                bgs[6] = dataBind.gameObject;
                bgImages[6] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg8":
                bgs[7] = dataBind.gameObject;
                bgImages[7] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg9":
                bgs[8] = dataBind.gameObject;
                bgImages[8] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg10":
                bgs[9] = dataBind.gameObject;
                bgImages[9] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg11":
                bgs[10] = dataBind.gameObject;
                bgImages[10] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg12":
                bgs[11] = dataBind.gameObject;
                bgImages[11] = dataBind.GetComponent<MyImage>();
                break;
            case "btn_start":
                btn_start = dataBind.GetComponent<Button>();
                break;
            case "iconnum1":
                iconnum1 = dataBind.GetComponent<Text>();
                break;
            case "iconnum2":
                iconnum2 = dataBind.GetComponent<Text>();
                break;
            // This key is matched but nothing is bound for it.
            case "Panel_goldbtn":
                break;
            case "toggle1":
                toggles[0] = dataBind.GetComponent<Toggle>();
                break;
            case "toggle10":
                toggles[9] = dataBind.GetComponent<Toggle>();
                break;
            case "toggle11":
                toggles[10] = dataBind.GetComponent<Toggle>();
                break;
            case "toggle12":
                toggles[11] = dataBind.GetComponent<Toggle>();
                break;
            case "toggle2":
                toggles[1] = dataBind.GetComponent<Toggle>();
                break;
            case "toggle3":
                toggles[2] = dataBind.GetComponent<Toggle>();
                break;
            case "toggle4":
                toggles[3] = dataBind.GetComponent<Toggle>();
                break;
            case "toggle5":
                toggles[4] = dataBind.GetComponent<Toggle>();
                break;
            case "toggle6":
                toggles[5] = dataBind.GetComponent<Toggle>();
                break;
            case "toggle7":
                toggles[6] = dataBind.GetComponent<Toggle>();
                break;
            case "toggle8":
                toggles[7] = dataBind.GetComponent<Toggle>();
                break;
            case "toggle9":
                toggles[8] = dataBind.GetComponent<Toggle>();
                break;
            case "face_value1":
                faceValues[0] = dataBind.GetComponent<Text>();
                break;
            case "face_value2":
                faceValues[1] = dataBind.GetComponent<Text>();
                break;
            case "face_value3":
                faceValues[2] = dataBind.GetComponent<Text>();
                break;
            case "face_value4":
                faceValues[3] = dataBind.GetComponent<Text>();
                break;
            case "face_value5":
                faceValues[4] = dataBind.GetComponent<Text>();
                break;
            case "face_value6":
                faceValues[5] = dataBind.GetComponent<Text>();
                break;
            case "face_value7":
                faceValues[6] = dataBind.GetComponent<Text>();
                break;
            case "face_value8":
                faceValues[7] = dataBind.GetComponent<Text>();
                break;
            case "face_value9":
                faceValues[8] = dataBind.GetComponent<Text>();
                break;
            case "face_value10":
                faceValues[9] = dataBind.GetComponent<Text>();
                break;
            case "face_value11":
                faceValues[10] = dataBind.GetComponent<Text>();
                break;
            case "face_value12":
                faceValues[11] = dataBind.GetComponent<Text>();
                break;
        }
    }

    public override void OnSpawn()
    {
        // Set before the base call so the static handlers can reach this view during spawn.
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after the base despawn, so static methods that check instance skip a despawned
        // view.
        instance = null;
    }

}
