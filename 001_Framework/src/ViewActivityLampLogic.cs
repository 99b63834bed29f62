/*
 * Runs the lantern activity panel as a cycle. When lanternCount is above zero, the lantern button
 * disables itself, lights the panel, plays its animation and requests reward 0. The server's reply
 * stores an item id, and the DOEVENT handler shows the box with that item's icon. Clicking the box
 * re-enables the lantern and hides the box after 1.2 seconds. StartBegin reads LanternGatherInfo,
 * and Bind caches widgets and fills the count, title and help text. A PlayerPrefs flag plays the
 * guide animation only on the first open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework;
using DG.Tweening;
using UnityEngine.Events;

public class ViewActivityLampLogic : UIViewDataBind {
    private const string opendLantern = "opendLantern";

    public static ViewActivityLampLogic instance;

    private LanternGatherInfo lanternGatherInfo;
    private Animator lanternAnimator;
    private Animator boxAnimator;
    private UnityEngine.UI.Button lanternBtn;
    private UnityEngine.UI.Button boxBtn;
    private Framework.MyImage boxIcon;
    private GameObject panelLight;
    private GameObject panelBoxEffect;

    private bool isOpendLantern;

    public override void Awake()
    {
        instance = this;
        // Read before StartBegin sets the key to 1, so only the first open on this device sees the
        // guide.
        int temp = PlayerPrefs.GetInt(opendLantern, 0);
        isOpendLantern = temp == 0 ? false : true;
        base.Awake();
    }

    public override void StartBegin()
    {
        PlayerPrefs.SetInt(opendLantern, 1);
        PlayerPrefs.Save();

        ActivityDetailInfo activityDetailInfo;
        // Missing LanternGather data leaves the info null; the binds then skip their texts, and
        // the lantern button does nothing.
        if (ANetModulesDataAtlas.activityInfo.activityDetailInfoMapper.TryGetValue("LanternGather", out activityDetailInfo))
        {
            lanternGatherInfo = (LanternGatherInfo)activityDetailInfo;
        }
        else
        {
            lanternGatherInfo = null;
        }
    }

    public override void StartEnd()
    {
        if (!isOpendLantern)
        {
            lanternAnimator.Play("caidengzhiying", 0, 0.0f);
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "button_helpme":
                UnityEngine.UI.Button button_helpme = dataBind.GetComponent<UnityEngine.UI.Button>();

                // Help text is captured at bind time; RemoveAllListeners stops repeated binds from
                // stacking handlers.
                string temp = string.Empty;
                if (lanternGatherInfo != null)
                {
                    temp = lanternGatherInfo.helpDesc;
                }
                button_helpme.onClick.RemoveAllListeners();
                button_helpme.onClick.AddListener(() =>
                {
                    AUIManager.ShowHelpTip("generalTips_detail", temp);
                });
                break;
            case "panelLight":
                panelLight = dataBind.gameObject;
                break;
            case "boxBtn":
                this.boxBtn = dataBind.GetComponent<UnityEngine.UI.Button>();
                this.boxBtn.onClick.RemoveAllListeners();
                this.boxBtn.onClick.AddListener(BoxOnclickAction);
                break;
            case "box_icon":
                boxIcon = dataBind.GetComponent<Framework.MyImage>();
                // box_icon carries both the icon image and the box animator, so one bind fills
                // both fields.
                boxAnimator = dataBind.GetComponent<Animator>();
                break;
            case "lamp_num":
                if (lanternGatherInfo != null)
                {
                    dataBind.Text.text = lanternGatherInfo.lanternCount.ToString();
                }
                break;
            case "btn_lamp":
                this.lanternBtn = dataBind.GetComponent<UnityEngine.UI.Button>();
                this.lanternBtn.onClick.RemoveAllListeners();
                this.lanternBtn.onClick.AddListener(this.LanternOnclickAction);
                break;
            case "title":
                if (lanternGatherInfo != null)
                {
                    dataBind.Text.text = lanternGatherInfo.name;
                }
                break;
            case "lanternAnimator":
                lanternAnimator = dataBind.GetComponent<Animator>();
                break;
            case "panelBoxEffect":
                panelBoxEffect = dataBind.gameObject;
                break;
            default:
                break;
        }
        yield break;
    }

    private void BoxOnclickAction()
    {
        // Disables the box against a second click and lets the lantern be used again; the box
        // object is hidden only after the 1.2-second interval.
        instance.boxBtn.enabled = false;
        this.lanternBtn.enabled = true;
        this.panelLight.SetActive(false);
        instance.boxAnimator.Play("caidengbaoxiang2", 0, 0.0f);

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(1.2f).AppendCallback(new TweenCallback(() =>
        {
            instance.boxBtn.gameObject.SetActive(false);
        }));
        sequence.Play();

        return;
    }

    /// <summary>
    /// Item id from the latest lantern reward response; the DOEVENT handler reads it to pick the
    /// box icon.
    /// </summary>
    private static string itemId;

    private void LanternOnclickAction()
    {
        if (lanternGatherInfo != null)
        {
            // With lanterns left, the button stays disabled until BoxOnclickAction re-enables it.
            // With none left, a general tip shows the localized actvt.lantern.none text.
            if (lanternGatherInfo.lanternCount > 0)
            {
                this.lanternBtn.enabled = false;
                this.panelLight.SetActive(true);
                this.lanternAnimator.Play("caidengdiandi", 0, 0.0f);
                ViewActivityCenterLogic.GetActivityReward(ViewActivityCenterAdapter.activityId, 0);
            }
            else
            {
                string summonSuccessedContent = Framework.ZaldeVexTools.GetStringContentFormat("actvt.lantern.none");
                // The tip is opened first, and its text is set afterwards through the tip's static
                // instance.
                AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
                ViewGeneralTipsLogic.Instance.textContent.text = summonSuccessedContent;
            }
        }
    }

    public void RefreshDialog()
    {
        // Reloads the info and rebinds lamp_num so the shown count matches the new data.
        StartBegin();
        RefreshDataBind("lamp_num");
    }

    [Framework.Net((int)ProtocolType.ACTIVITY, ProtocolType.CODE, (int)MsgType.ACTIVITY_LANTERNREWARD)]
    public static void ActivityLanternRewardInfoHandler(Framework.NetStream reader)
    {
        ADebug.Log("ActivityLanternRewardInfo");
        // Only stores the id; the visible work happens in the DOEVENT handler for the same
        // message.
        itemId = (reader as HighPerformanceNetStream).ReadString16();
        ADebug.Log(string.Format("itemId:{0}", itemId));
    }

    [Framework.Net((int)ProtocolType.ACTIVITY, ProtocolType.DOEVENT, (int)MsgType.ACTIVITY_LANTERNREWARD)]
    public static void ActivityLanternRewardInfoDoevent(Framework.NetStream reader)
    {
        Item itemProperty = ADataAtlasManager.GetDataWithTypeById<Item>(itemId);
        // An unknown item id leaves the previous icon in place, but the box is still shown and its
        // animation started.
        if (itemProperty != null)
        {
            ZaldeVexTools.SetImageSprite(instance.boxIcon, itemProperty.iconId);
        }
        instance.boxBtn.gameObject.SetActive(true);
        instance.boxBtn.enabled = true;
        instance.boxAnimator.enabled = true;
        instance.boxAnimator.Play("caidengbaoxiang", 0, 0.0f);
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {

        base.OnDeSpawn();

        // Cleared after base.OnDeSpawn; OnSpawn sets it again when the view is reused.
        instance = null;
    }
}
