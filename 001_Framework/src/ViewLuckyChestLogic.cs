/*
 * Runs a nine-cell lucky chest board: the player shuffles the board, then flips cells one at a
 * time until they give up. BindModule and BindOnAwake cache the per-cell buttons, images, texts
 * and particle objects into nine-slot arrays, where a key ending in n goes to slot n-1. StartEnd
 * draws the board from ANetModulesDataAtlas.luckytableInfo through SetSudoku and SetIconSprite.
 * Shuffle, flip and give-up requests go out over the game socket. Each reply is handled by a
 * static pair of methods that share a static result byte and the static instance. Cell buttons are
 * disabled while a request or animation is pending and re-enabled when it completes.
 */
using System;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using DG.Tweening;
using UnityEngine.Events;

public class ViewLuckyChestLogic : UIViewDataBind
{
    /// <summary>
    /// Static handle to the live view, because the network handlers and SetSudoku are static. It is
    /// set in StartBegin and OnSpawn and cleared in OnDeSpawn.
    /// </summary>
    public static ViewLuckyChestLogic instance;

    //抽奖背景动画组件
    private Animation openAni;
    /// <summary>
    /// Taken from the "shufflerPanel" binding in StartBegin. ShuffleEvent plays it and
    /// CloseShufflerAni stops it.
    /// </summary>
    private Animation shufflerAni;
    //没显示过的物品显示时的背景
    private MyImage[] itemBgs = new MyImage[9];
    //已显示了的物品的底背景
    private MyImage[] cellBgs = new MyImage[9];
    //已显示了的物品的icon
    private MyImage[] icons = new MyImage[9];
    //已显示了的物品的icon上的数值
    private Text[] values = new Text[9];
    //已经显示了的物品的乘数背景
    private MyImage[] multiBgs = new MyImage[9];
    //已经显示了的物品的乘数内容
    private Text[] multiContents = new Text[9];
    //抽奖时的粒子
    private GameObject[] lizi = new GameObject[9];

    //抽奖按钮
    private Button[] turnCardBtns = new Button[9];
    //当前第几次翻开方块
    private int currentIndex;
    //spendText 的文字内容
    private string spendTextContent;
    /// <summary>
    /// Bound from "text_tips2" in StartEnd. Its text as first loaded is kept in spendTextContent
    /// and used as the format template.
    /// </summary>
    private Text spendText;
    //icon数量
    private Text iconnum2;

    protected override bool IsBindOnAwake { get { return true; } }
    protected override bool IsBindOverrited { get { return false; } }

    /// <summary>
    /// World position of the most recently clicked box, written by the box click listeners.
    /// TurnCardEvent spreads reward doobers around this point.
    /// </summary>
    public static Vector3 btnPos;

    /// <summary>
    /// The nine box keys are handled the same way: the button is stored at slot n-1, and its click
    /// records the box position and that zero-based index. For example, "btn_box5" fills slot 4 and
    /// sets currentIndex to 4, and SendTurnCardMessage later sends that index.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_box1":
                turnCardBtns[0] = button;
                button.onClick.AddListener(() => {
                    btnPos = dataBind.transform.position;
                    currentIndex = 0;
                });
                break;
            case "btn_box2":
                turnCardBtns[1] = button;
                button.onClick.AddListener(() => {
                    btnPos = dataBind.transform.position;
                    currentIndex = 1;
                });
                break;
            case "btn_box3":
                turnCardBtns[2] = button;
                button.onClick.AddListener(() => {
                    btnPos = dataBind.transform.position;
                    currentIndex = 2;
                });
                break;
            case "btn_box4":
                turnCardBtns[3] = button;
                button.onClick.AddListener(() =>
                {
                    btnPos = dataBind.transform.position;
                    currentIndex = 3;
                });
                break;
            case "btn_box5":
                turnCardBtns[4] = button;
                button.onClick.AddListener(() =>
                {
                    btnPos = dataBind.transform.position;
                    currentIndex = 4;
                });
                break;
            case "btn_box6":
                turnCardBtns[5] = button;
                button.onClick.AddListener(() =>
                {
                    btnPos = dataBind.transform.position;
                    currentIndex = 5;
                });
                break;
            case "btn_box7":
                turnCardBtns[6] = button;
                button.onClick.AddListener(() =>
                {
                    btnPos = dataBind.transform.position;
                    currentIndex = 6;
                });
                break;
            case "btn_box8":
                turnCardBtns[7] = button;
                button.onClick.AddListener(() =>
                {
                    btnPos = dataBind.transform.position;
                    currentIndex = 7;
                });
                break;
            case "btn_box9":
                turnCardBtns[8] = button;
                button.onClick.AddListener(() =>
                {
                    btnPos = dataBind.transform.position;
                    currentIndex = 8;
                });
                break;
            // This button only sets ANetModulesDataAtlas.propType to 10 here and does nothing else
            // in this class.
            case "btn_addicon2":
                button.onClick.AddListener(() =>
                {
                    ANetModulesDataAtlas.propType = 10;
                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Caches components by binding key into the nine-slot arrays. The SetSudoku, SetIconSprite and
    /// event handlers index these arrays from 0 to 8 without null checks, so every numbered key
    /// from 1 to 9 must exist in the view.
    /// </summary>
    public override void BindOnAwake(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // These keys, and the other empty cases below, are matched but cache nothing.
            case "btn_box1":
                break;
            case "btn_box2":
                break;
            case "btn_box3":
                break;
            case "btn_box4":
                break;
            case "btn_box5":
                break;
            case "btn_box6":
                break;
            case "btn_box7":
                break;
            case "btn_box8":
                break;
            case "btn_box9":
                break;
            case "cell_bg1":
                cellBgs[0] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg2":
                cellBgs[1] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg3":
                cellBgs[2] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg4":
                cellBgs[3] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg5":
                cellBgs[4] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg6":
                cellBgs[5] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg7":
                cellBgs[6] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg8":
                cellBgs[7] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg9":
                cellBgs[8] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon1":
                icons[0] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon2":
                icons[1] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon3":
                icons[2] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon4":
                icons[3] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon5":
                icons[4] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon6":
                icons[5] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon7":
                icons[6] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon8":
                icons[7] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon9":
                icons[8] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_valuable1":
                break;
            case "cell_valuable2":
                break;
            case "cell_valuable3":
                break;
            case "cell_valuable4":
                break;
            case "cell_valuable5":
                break;
            case "cell_valuable6":
                break;
            case "cell_valuable7":
                break;
            case "cell_valuable8":
                break;
            case "cell_valuable9":
                break;
            case "face_value1":
                values[0] = dataBind.GetComponent<Text>();
                break;
            case "face_value2":
                values[1] = dataBind.GetComponent<Text>();
                break;
            case "face_value3":
                values[2] = dataBind.GetComponent<Text>();
                break;
            case "face_value4":
                values[3] = dataBind.GetComponent<Text>();
                break;
            case "face_value5":
                values[4] = dataBind.GetComponent<Text>();
                break;
            case "face_value6":
                values[5] = dataBind.GetComponent<Text>();
                break;
            case "face_value7":
                values[6] = dataBind.GetComponent<Text>();
                break;
            case "face_value8":
                values[7] = dataBind.GetComponent<Text>();
                break;
            case "face_value9":
                values[8] = dataBind.GetComponent<Text>();
                break;
            // Gem count label. StartEnd and RefreshNum write to it.
            case "iconnum2":
                iconnum2 = dataBind.GetComponent<Text>();
                break;
            case "itemBg1":
                itemBgs[0] = dataBind.GetComponent<MyImage>();
                break;
            case "itemBg2":
                itemBgs[1] = dataBind.GetComponent<MyImage>();
                break;
            case "itemBg3":
                itemBgs[2] = dataBind.GetComponent<MyImage>();
                break;
            case "itemBg4":
                itemBgs[3] = dataBind.GetComponent<MyImage>();
                break;
            case "itemBg5":
                itemBgs[4] = dataBind.GetComponent<MyImage>();
                break;
            case "itemBg6":
                itemBgs[5] = dataBind.GetComponent<MyImage>();
                break;
            case "itemBg7":
                itemBgs[6] = dataBind.GetComponent<MyImage>();
                break;
            case "itemBg8":
                itemBgs[7] = dataBind.GetComponent<MyImage>();
                break;
            case "itemBg9":
                itemBgs[8] = dataBind.GetComponent<MyImage>();
                break;
            case "Panel_goldbtn":
                break;
            case "shareBtn":
                break;
            case "multipleBg1":
                multiBgs[0] = dataBind.GetComponent<MyImage>();
                break;
            case "multipleBg2":
                multiBgs[1] = dataBind.GetComponent<MyImage>();
                break;
            case "multipleBg3":
                multiBgs[2] = dataBind.GetComponent<MyImage>();
                break;
            case "multipleBg4":
                multiBgs[3] = dataBind.GetComponent<MyImage>();
                break;
            case "multipleBg5":
                multiBgs[4] = dataBind.GetComponent<MyImage>();
                break;
            case "multipleBg6":
                multiBgs[5] = dataBind.GetComponent<MyImage>();
                break;
            case "multipleBg7":
                multiBgs[6] = dataBind.GetComponent<MyImage>();
                break;
            case "multipleBg8":
                multiBgs[7] = dataBind.GetComponent<MyImage>();
                break;
            case "multipleBg9":
                multiBgs[8] = dataBind.GetComponent<MyImage>();
                break;
            case "panel_effect1":
                break;
            case "panel_effect2":
                break;
            case "panel_effect3":
                break;
            case "panel_effect4":
                break;
            case "panel_effect5":
                break;
            case "panel_effect6":
                break;
            case "panel_effect7":
                break;
            case "panel_effect8":
                break;
            case "panel_effect9":
                break;
            case "text_multiple1":
                multiContents[0] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple2":
                multiContents[1] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple3":
                multiContents[2] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple4":
                multiContents[3] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple5":
                multiContents[4] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple6":
                multiContents[5] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple7":
                multiContents[6] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple8":
                multiContents[7] = dataBind.GetComponent<Text>();
                break;
            case "text_multiple9":
                multiContents[8] = dataBind.GetComponent<Text>();
                break;
            case "lizi1":
                lizi[0] = dataBind.gameObject;
                break;
            case "lizi2":
                lizi[1] = dataBind.gameObject;
                break;
            case "lizi3":
                lizi[2] = dataBind.gameObject;
                break;
            case "lizi4":
                lizi[3] = dataBind.gameObject;
                break;
            case "lizi5":
                lizi[4] = dataBind.gameObject;
                break;
            case "lizi6":
                lizi[5] = dataBind.gameObject;
                break;
            case "lizi7":
                lizi[6] = dataBind.gameObject;
                break;
            case "lizi8":
                lizi[7] = dataBind.gameObject;
                break;
            case "lizi9":
                lizi[8] = dataBind.gameObject;
                break;
        }
    }

    /// <summary>
    /// Registers the view as the shared instance, subscribes to user-info changes, and fetches both
    /// Animation components before any handler can use them.
    /// </summary>
    public override void StartBegin()
    {
        instance = this;

        // Paired with the unsubscribe in Destroy, so gem updates stop reaching this view once it
        // is destroyed.
        ANotifications.OnUserInfoChangedHandler += RefreshNum;

        openAni = gameObject.GetComponent<Animation>();
        shufflerAni = GetDataBind("shufflerPanel").GetComponent<Animation>();
        // Passes the name of the empty CloseOpenAni callback, so nothing happens when the opening
        // animation ends.
        ZaldeVexTools.AddActionInAnimationEnd(openAni, "CloseOpenAni");
        //关闭点击icon后弹出的界面
        AUIManager.CloseDialog("resPropsView");
        //关闭放弃后弹出的确认窗口
        AUIManager.CloseDialog("secondConfirmation");

    }

    /// <summary>
    /// Removes the RefreshNum subscription that StartBegin added.
    /// </summary>
    public override void Destroy()
    {
        ANotifications.OnUserInfoChangedHandler -= RefreshNum;
    }

    //打开动画播放完
    public void CloseOpenAni()
    {


    }

    //抽奖背景动画播放完
    public void CloseShufflerAni()
    {
        // Runs through Invoke from ShuffleEvent once the shuffle clip has played. The cell buttons
        // stay disabled until this point.
        shufflerAni.Stop();
        //开启物品抽奖item事件
        OpenTurnCardBtn();
    }

    //开启抽奖item
    public void OpenTurnCardBtn()
    {
        // Enables the Button component on all nine cells, including cells that SetIconSprite
        // disabled earlier.
        for (int i = 0; i < 9; i++)
        {
            instance.turnCardBtns[i].enabled = true;
        }
    }

    //关闭抽奖item
    public void CloseTurnCardBtn()
    {
        for (int i = 0; i < 9; i++)
        {
            instance.turnCardBtns[i].enabled = false;
        }
    }

  
    //这个瓶子的价值 2^(opennum-1)
    public void SetSpendText(int i)
    {
        // The argument is the number of cells opened so far. Zero hides the tip, 1 to 8 shows it
        // with a value of 2^(i-1), and 9 or more hides it and retitles the give-up button.
        if (i == 0)
        {
            spendText.gameObject.SetActive(false);
        }
        else if (i < 9)
        {
            spendText.gameObject.SetActive(true);
            // Example: with three cells opened, Math.Pow(2, 2) gives 4, which is placed into the
            // {0} slot of the template captured in StartEnd.
            spendText.text = string.Format(spendTextContent, Math.Pow(2, i - 1));
        }
        else
        {
            spendText.gameObject.SetActive(false);
            // Once all nine cells are open, the give-up button text is swapped for the localized
            // "restartSudoku" string.
            GetDataBind("text_giveUpBtn").GetComponent<Text>().text = RedAlertTools.GetStringContentSafe("restartSudoku");
        }
    }

    /// <summary>
    /// Runs after the bindings exist. It fills the gem label, captures the tip template and draws
    /// the board.
    /// </summary>
    public override void StartEnd()
    {
        iconnum2.text = ANetModulesDataAtlas.userInfo.gem.ToString();
        // spendText must be bound before SetSudoku, because SetSudoku calls SetSpendText, which
        // dereferences it.
        spendText = GetDataBind("text_tips2").GetComponent<Text>();
        // Captured once, before any SetSpendText call replaces the text. Later calls therefore
        // format from the original template and not from a previously formatted string.
        spendTextContent = spendText.text;

        SetSudoku();

    }

    //发送打乱Message
    public static void SendShuffleMessage()
    {
        // The first callback writes the payload, which is only the code 114 that the
        // Shuffle/ShuffleEvent attributes also carry. The second callback only logs.
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(114);
        }, () =>
        {
            ADebug.Log("Shuffle Message has benn send");
        });
    }

    //发送翻卡Message
    public static void SendTurnCardMessage()
    {
        // Sends code 115 followed by the zero-based box index recorded by the last box click.
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(115);
            writer.WriteInt32(instance.currentIndex);
        }, () =>
        {
            ADebug.Log("Shuffle Message has benn send");
        });
        // The cells are disabled as soon as the request is queued. TurnCardEvent re-enables them
        // on both success and failure.
        instance.CloseTurnCardBtn();
    }

    //发送放弃Message
    public static void SendGiveUpMessage()
    {
        // Sends code 116, which GiveUp and GiveUpEvent handle.
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(116);
        }, () =>
        {
            ADebug.Log("Shuffle Message has benn send");
        });
    }

    //发送打乱事件
    static int shuffleResult;
    /// <summary>
    /// Stores the reply byte in a static field. ShuffleEvent reads that field, so it depends on
    /// this method running first for the same reply.
    /// </summary>
    [NetAttribute(0, 0, 114)]
    public static void Shuffle( NetStream reader)
    {
        shuffleResult = reader.ReadByte();
    }
    //0成功
    [NetAttribute(0, 1, 114)]
    public static void ShuffleEvent()
    {
        // Any non-zero result leaves the board untouched.
        if (shuffleResult == 0)
        {
            //隐藏打乱item
            instance.GetDataBind("shuffleBtn").gameObject.SetActive(false);

            //显示放弃item
            instance.GetDataBind("giveUpBtn").gameObject.SetActive(true);
            
            //关闭所有item背景
            for (int i = 0; i < 9; i++)
            {
                instance.itemBgs[i].gameObject.SetActive(false);
                instance.multiBgs[i].gameObject.SetActive(false);
            }

            //开启打乱物品动画
            instance.shufflerAni.Play();
            // The buttons are re-enabled 0.2 seconds after the clip length. For example, a 1.5 s
            // clip calls CloseShufflerAni at 1.7 s.
            float time = instance.shufflerAni.clip.length;
            instance.Invoke("CloseShufflerAni", time + 0.2f);
        }
    }

    //发送翻卡事件
    static int turnCardResult;
    /// <summary>
    /// Saves the flip result byte for TurnCardEvent, in the same pattern as Shuffle.
    /// </summary>
    [NetAttribute(0, 0, 115)]
    public static void TurnCard(NetStream reader)
    {
        turnCardResult = reader.ReadByte();
    }
    //0成功
    [NetAttribute(0, 1, 115)]
    public static void TurnCardEvent()
    {
        // On success, after a 0.3 s DOTween delay, the callback re-enables the cells, refreshes
        // gems, reveals the newest opened item and spawns rewards.
        if (turnCardResult == 0)
        {
            //主要功能 ： 翻卡  
            Sequence delayStart = DOTween.Sequence().AppendInterval(0.3f).AppendCallback(delegate
            {
                instance.OpenTurnCardBtn();

                RefreshNum();

                // Treats the last entry of alreadyOpenItems as the cell just flipped, so the list
                // must already include it when this callback runs.
                LuckTable.SudokuItemInfo LastItem = ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems[ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems.Count - 1];
   
                instance.itemBgs[LastItem.pos].gameObject.SetActive(true);
        
                //翻卡动画
                Animation anim = instance.GetDataBind("btn_box" + (LastItem.pos + 1)).GetComponent<Animation>();
                // The animation is looked up by one-based key. For example, pos 4 plays the
                // animation on "btn_box5".
                anim.Play();
               
                // Item ids have the form "count|id". arr[0] is parsed as the int passed to
                // SetIconSprite, and arr[1] is the item table key.
                string[] arr = LastItem.itemId.Split('|');   

                //得到点击的物品信息
                Item item = ADataAtlasManager.GetDataWithTypeById<Item>(arr[1]);
                //设置icon
                SetIconSprite(item, LastItem.pos, int.Parse(arr[0]));

                //关闭所有icon上的粒子效果
                for (int i = 0; i < 9; i++)
                {
                    instance.lizi[i].SetActive(false);
                }

                //1.如果翻出的是乘数 ,开启icon上的粒子效果
                if (item.itemType == 99)
                {
                    // Items of type 99 are shown as multipliers. Only the multiplier just flipped
                    // keeps its particle effect on, after all nine were cleared above.
                    instance.lizi[LastItem.pos].SetActive(true);
                    
                }
                //2.不是乘数 --> 获取到了奖励，飞下方
                else
                {
                    //确定获得物品的数量，如 翻X*2 = 翻出2个物品
                    int doobers = 1;
                    // The reward count is 1 unless the previously opened item was a multiplier. In
                    // that case its effectAfterUse is parsed as the count, so a previous "2"
                    // produces two doobers.
                    if (ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems.Count >= 2)
                    {
                        //上一个icon的信息
                        LuckTable.SudokuItemInfo LasterItem = ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems[ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems.Count - 2];
                        string[] LasterArr = LasterItem.itemId.Split('|');

                        //得到上一个icon物品信息(icon上面的 "·X")
                        Item LasterItemModule = ADataAtlasManager.GetDataWithTypeById<Item>(LasterArr[1]);
                        if (LasterItemModule.itemType == 99)
                        {
                            doobers = int.Parse(LasterItemModule.effectAfterUse);
                        }

                    }

                    //几个doober
                    for (int j = 0; j < doobers; j++)
                    {
                        //粒子钻出下面的大盒子动画部分
                        //假定doober都从这个坐标出来散开
                        Vector3 startPos = new Vector3(btnPos.x + UnityEngine.Random.Range(-100f, 100f), btnPos.y + UnityEngine.Random.Range(-100f, 100f), btnPos.z);
                        //散开时间
                        float time1 = UnityEngine.Random.Range(0.2f, 0.5f);
                        //修改轨迹
                        float time2 = UnityEngine.Random.Range(1f, 400f);

                        // Each doober starts up to 100 units from btnPos on x and y, with a random
                        // spread time of 0.2 to 0.5 s and a random path value of 1 to 400.
                        AUIManager.CreateDooberForAcquire(ADataAtlasManager.GetDataWithTypeById<Iconlist>(item.iconId), ZaldeVexConst.AcquireType.Item, startPos,
                        0f, true, true, 0, "doober", time1, time2, 0.3f, 0.8f);
                    }

                }

                // Updates the tip using the new open count, for example showing 8 after the fourth
                // flip.
                instance.SetSpendText(ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems.Count);

            }).Play();

        }
        else
        {
            // On failure, the cells disabled by SendTurnCardMessage are re-enabled after the same
            // 0.3 s delay.
            Sequence delayStart = DOTween.Sequence().AppendInterval(0.3f).AppendCallback(delegate
            {
                instance.OpenTurnCardBtn();
            }).Play();
        }
    }

    //发送放弃事件
    static int giveupResult;
    //0成功
    [NetAttribute(0, 0, 116)]
    public static void GiveUp(NetStream reader)
    {
        // Saves the give-up result byte for GiveUpEvent.
        giveupResult = reader.ReadByte();
    }
    [NetAttribute(0, 1, 116)]
    public static void GiveUpEvent()
    {
        // On success, the "luckyTurntableView" dialog is opened from its table path plus uID and
        // this dialog is closed. Other results do nothing.
        if (giveupResult == 0)
        {
            //UI操作，放弃
            Dialog diag = instance.gameObject.GetComponent<Dialog>();          
            View view = ADataAtlasManager.GetDataWithTypeById<View>("luckyTurntableView");
            AUIManager.OpenDialog(view.path + view.uID);
            AUIManager.CloseDialog(diag);

        }
    }

    /// <summary>
    /// Redraws the board from turntableState. State 1 shows all nine prizes face up, and state 2
    /// shows only the cells already opened. Any other state leaves the board as it is.
    /// </summary>
    public static void SetSudoku()
    {
        //刷新界面
        if (ANetModulesDataAtlas.luckytableInfo.turntableState == 1)
        {
            //未打乱
            //显示打乱item
            instance.GetDataBind("shuffleBtn").gameObject.SetActive(true);
            //隐藏放弃item
            instance.GetDataBind("giveUpBtn").gameObject.SetActive(false);
            instance.openAni.enabled = true;
            //全部当新的来显示
            for (int i = 0; i < 9; i++)
            {
                instance.lizi[i].gameObject.SetActive(false);
                // sudokuItems is indexed 0 to 8 directly, so it must hold at least nine "count|id"
                // strings.
                string itemId = ANetModulesDataAtlas.luckytableInfo.sudokuItems[i];
                Item item = ADataAtlasManager.GetDataWithTypeById<Item>(itemId.Split('|')[1]);
                if (item == null)
                    ADebug.LogError("item表里找不到 {0} ", itemId.Split('|')[1]);
                else
                    SetIconSprite(item, i, int.Parse(itemId.Split('|')[0]));
          
            }

            // Zero hides the spend tip before any cell has been opened.
            instance.SetSpendText(0);

        }
        else if (ANetModulesDataAtlas.luckytableInfo.turntableState == 2)
        {
            //已打乱
            //隐藏打乱item
            instance.GetDataBind("shuffleBtn").gameObject.SetActive(false);
            //显示放弃item
            instance.GetDataBind("giveUpBtn").gameObject.SetActive(true);

            // Each cell is first hidden, then shown again only if some entry in alreadyOpenItems
            // has that pos.
            for (int i = 0; i < 9; i++)
            {
                instance.itemBgs[i].gameObject.SetActive(false);
                instance.lizi[i].gameObject.SetActive(false);

                // This is called once per cell with the same count, so the result is the same as a
                // single call.
                instance.SetSpendText(ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems.Count);


                // Searches for the opened entry at this cell. The break below stops after the
                // first match.
                for (int j = 0; j < ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems.Count; j++)
                {
                    //找到已经翻开的物品
                    if (i == ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems[j].pos)
                    {
                        string itemId = ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems[j].itemId;
                        Item item = ADataAtlasManager.GetDataWithTypeById<Item>(itemId.Split('|')[1]);
                        if (item == null)
                        {
                            ADebug.LogError("item表里找不到 {0} ", itemId.Split('|')[1]);
                            // An id missing from the item table is logged, and the search moves on
                            // to the next entry, so the cell stays hidden unless a later entry
                            // matches.
                            continue;
                        }
                        SetIconSprite(item, i, int.Parse(itemId.Split('|')[0]));

                        //找到最后一个翻开的物品
                        if (j == ANetModulesDataAtlas.luckytableInfo.alreadyOpenItems.Count - 1 && item.itemType == 99)
                        {
                            // The particle effect is restored only when the most recent opened
                            // item is a multiplier, which matches the rule TurnCardEvent uses
                            // right after a flip.
                            instance.lizi[i].SetActive(true);
                        }

                        break;
                    }
                }
              
            }
        }
      
    }


    //刷新界面
    public static void RefreshNum()
    {
        // Uses Unity's object truth test, so nothing happens when no view is registered or the
        // view has been destroyed.
        if (instance)
        {

            instance.iconnum2.text = ANetModulesDataAtlas.userInfo.gem.ToString();

        }
    }

  

    //设置icon的信息，背景，icon，value（animation无）
    public static void SetIconSprite(Item item, int i, int num)
    {
        // A null item leaves the cell as it is.
        if (item == null)
            return;
        instance.itemBgs[i].gameObject.SetActive(true);

        //重置一下背景
        instance.itemBgs[i].color = new Color(1f, 1f, 1f, 1f);

        // Disables the cell so it cannot be flipped again. OpenTurnCardBtn enables all cells again
        // later.
        instance.turnCardBtns[i].enabled = false;
        //1.如果这个物品是乘数
        if (item.itemType == 99)
        {
            instance.cellBgs[i].gameObject.SetActive(false);
            instance.multiBgs[i].gameObject.SetActive(true);

            instance.multiContents[i].color = new Color(1f, 1f, 1f, 1f);
            // Shows the multiplier as "x" followed by effectAfterUse, for example "x2".
            instance.multiContents[i].text = "x" + item.effectAfterUse;
        }
        //2.如果是其他物品
        else
        {
            //显示icon背景
            instance.cellBgs[i].gameObject.SetActive(true);
            instance.cellBgs[i].color = new Color(1f, 1f, 1f, 1f);
            // The cell background sprite comes from the Itemquality row whose key is the item
            // level as a string.
            ZaldeVexTools.SetImageSprite(instance.cellBgs[i], ADataAtlasManager.GetDataWithTypeById<Itemquality>(item.itemLevel.ToString()).bottom);
 
            //重置一下icon
            instance.icons[i].color = new Color(1f, 1f, 1f, 1f);

            //给icon上添加点击功能
            Button button = instance.icons[i].GetComponent<Button>();
            if (button == null)
            {
                // The Button is added only once per icon. Clearing the listeners stops repeated
                // redraws from stacking click handlers.
                button = instance.icons[i].gameObject.AddComponent<Button>();
            }
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(delegate 
            {
                // Sets the static fields that the detail view reads, then opens it through the
                // "prop_detail" module.
                ViewItemMoreInfoLogic.gameItemInfo = new GameItem(-1L, item.id, 1L, ZaldeVexConst.ItemType.props);

                ViewItemMoreInfoLogic.isFromLucky = true;
                
                UIViewDataBind.DoModule("prop_detail");
            });

            //重置一下values
            instance.values[i].color = new Color(1f, 1f, 1f, 1f);
            // The value text is filled by ZaldeVexTools.SetFaceValue from the item itself; num is
            // not used here.
            ZaldeVexTools.SetFaceValue(item, instance.values[i], null);

            //乘数内容不显示            
            instance.multiBgs[i].gameObject.SetActive(false);

            // Item icon sprites are set last, after the multiplier overlay has been hidden.
            ZaldeVexTools.SetImageSprite(instance.icons[i], item.iconId);

        }
    }

    /// <summary>
    /// Re-registers the view as the shared instance when it is taken from the pool, before the base
    /// spawn logic runs.
    /// </summary>
    public override  void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }
    public override  void OnDeSpawn()
    {
        // Clears instance after the base despawn, so RefreshNum and similar checks see no view.
        base.OnDeSpawn();
        instance = null;
    }
}
