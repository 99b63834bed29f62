/*
 * Drives the locked-plot overlay for one baseland under a host transform. Assigning HostTR runs
 * Initalize, which looks up the baseland's config and finds the overlay children by name. It makes
 * a tap on the lock show the unlock condition, and a tap on the openable marker open a
 * confirmation dialog that sends the unlock request. It also draws the required level as one or
 * two digit sprites. The constructor sets baselandID before HostTR because Initalize uses it for
 * the lookup.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class LockArea
{
    public string baselandID;

    private Transform _host;

    public GameObject showLock;
    public GameObject openable;
    public GameObject levelInfo;
    public GameObject unlockEffect;
    
    /// <summary>
    /// Each assignment reruns Initalize on the given host, which finds the children again and adds
    /// the click listeners again.
    /// </summary>
    public Transform HostTR
    {
        set
        {
            _host = value;
            Initalize();
        }
        get { return _host; }
    }
    public LockArea(string baselandId,Transform host)
    {
        baselandID = baselandId;
        HostTR = host;
    }
    private void Initalize()
    {
        Baseland baseland = ADataAtlasManager.GetDataWithTypeById<Baseland>(baselandID);
        // If the id has no config entry, every GameObject field keeps its previous value and no
        // listener is added.
        if (baseland == null) return;
        // The results of FindDeepChild are dereferenced directly, so the host must contain
        // levelBG, ziyuankaiqi, unlock and openable.
        levelInfo = ZaldeVexTools.FindDeepChild(HostTR, "levelBG").gameObject;
        unlockEffect = ZaldeVexTools.FindDeepChild(HostTR, "ziyuankaiqi").gameObject;
        showLock = ZaldeVexTools.FindDeepChild(HostTR, "unlock").gameObject;
        showLock.GetComponent<Button>().onClick.AddListener(delegate
        {
            AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
            // The placeholder in the unlockBaselandCondition string is filled with the baseland's
            // unlockCondition.
            ViewGeneralTipsLogic.Instance.textContent.text = string.Format(ADataAtlasManager.GetDataWithTypeById<Stringcontent>("unlockBaselandCondition").content, baseland.unlockCondition.ToString());
        });
        openable = ZaldeVexTools.FindDeepChild(HostTR, "openable").gameObject;
        openable.GetComponent<Button>().onClick.AddListener(delegate
        {
            AGuide.GuideTestComplete("clickbutton_BuildFunction");
            View item = ADataAtlasManager.GetDataWithTypeById<View>("secondConfirmation");
            Dialog dialog = AUIManager.OpenDialog(item.path + item.uID);
            ViewSecondConfirmMapper mapper = dialog.gameObject.GetComponent<ViewSecondConfirmMapper>();
            mapper.GetDataBind("time_text").gameObject.SetActive(false);
            mapper.time.gameObject.SetActive(false);
            mapper.panelGold.SetActive(true);
            mapper.value.text = baseland.unlockPrice.ToString();
            // When the price exceeds the user's money, the price text is recoloured and its Shadow
            // component removed. The confirm button is still wired in that case.
            if (baseland.unlockPrice > ANetModulesDataAtlas.userInfo.money)
            {
                mapper.value.color = new Color(0.6549020f, 0.2627451f, 0.2627451f);
                GameObject.Destroy(mapper.value.GetComponent<Shadow>());
            }
            mapper.funcDesc.text = RedAlertTools.GetStringContentSafe("ok");
            mapper.info.text = RedAlertTools.GetStringContentSafe("unlockBaseland");
            mapper.confirmBtn.onClick.AddListener(delegate
            {
                AUIManager.CloseDialog(dialog);
                Singleton<AHostDataBuffer>.Instance.UnlockBaselandId = baselandID;
                // The request body is the int 90 followed by the baseland id, written with
                // WriteString16. The second callback only logs.
                ANetManager.SocketGameSend(delegate(NetStream writer)
                {
                    writer.WriteInt32(90);
                    writer.WriteString16(baselandID);
                }, delegate
                {
                    ADebug.Log("unlock baseland request has been send!");
                });
            });
        });
       // unlockCondition is split into tens and ones. 23 gives levelNum 2 and levelSingele 3,
       // while 7 gives 0 and 7. Each digit selects the sprite keyed "citybuildlv" followed by that
       // digit.
       int  levelNum = baseland.unlockCondition / 10;
       int levelSingele = baseland.unlockCondition % 10;
        Transform imageContent = levelInfo.transform.Find("panel_digit");
        Transform imageSignle = levelInfo.transform.Find("panel_single");
        // Two digits use panel_digit, with the tens sprite on image1 and the ones sprite on
        // image10. One digit uses panel_single and its image1 only.
        if (levelNum > 0)
        {
            imageContent.gameObject.SetActive(true);
            imageSignle.gameObject.SetActive(false);
            MyImage images = imageContent.Find("image1").GetComponent<MyImage>();
            Iconlist iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>("citybuildlv" + levelNum);
            images.sprite = AResource.LoadSpriteFromPrefab(iconlist.foldername, iconlist.uID);
            MyImage imageO = imageContent.Find("image10").GetComponent<MyImage>();
            Iconlist iconlist1 = ADataAtlasManager.GetDataWithTypeById<Iconlist>("citybuildlv" + levelSingele);
            imageO.sprite = AResource.LoadSpriteFromPrefab(iconlist1.foldername, iconlist1.uID);
        }
        else
        {
           imageContent.gameObject.SetActive(false);
            imageSignle.gameObject.SetActive(true);
            MyImage imageO = imageSignle.Find("image1").GetComponent<MyImage>();
            Iconlist iconlist1 = ADataAtlasManager.GetDataWithTypeById<Iconlist>("citybuildlv" + levelSingele);
            imageO.sprite = AResource.LoadSpriteFromPrefab(iconlist1.foldername, iconlist1.uID);
        }
    }
}
