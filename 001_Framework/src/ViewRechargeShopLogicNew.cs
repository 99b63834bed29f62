/*
 * Runs a recharge shop view with three tabs: hot, recommend and gold. Each tab shows banners from
 * one row block of the shared charges shop data. Awake caches the row blocks, and Bind collects
 * the UI components by key. StartEnd fills the hot tab at once, while the recommend and gold tabs
 * are filled the first time their toggle turns on, tracked by flags that OnDeSpawn resets.
 * SetComplexList builds a paged banner carousel with indicator toggles and previous/next buttons,
 * and SetSimpleList builds a plain list; both keep only banners whose condition expression
 * evaluates to true. RefreshDialog and the static GotoBanner rebuild lists through the static
 * instance.
 */
using Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewRechargeShopLogicNew : UIViewDataBind
{
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn. The static GotoBanner reaches the live
    /// view only through this field, so it must be non-null whenever a matching banner is found.
    /// </summary>
    public static ViewRechargeShopLogicNew instance;

    #region Config_Data
    protected Button hotFrontBtn;
    protected Button hotBehindBtn;
    protected Button recommendFrontBtn;
    protected Button recommendBehindBtn;
    protected Toggle hotToggleBtn;
    protected Toggle recommendToggleBtn;
    protected Toggle goldToggleBtn;
    protected ListViewDiff hotList;
    protected ListViewDiff recommendList;
    protected ListView goldList;
    protected ToggleGroup hotToggles;
    protected ToggleGroup recommendToggles;
    private RowBlock hotRowBlock;
    private RowBlock recommendRowBlock;
    private RowBlock goldRowBlock;
    private ChargesShopData chargesShopData;
    private GameObject Panel_hot;
    private GameObject Panel_Recommend;
    private GameObject Panel_gold;

    /// <summary>
    /// Built once and cached. The configured "resourcesImageServer" format string receives the
    /// platform name as {0} and the current language nick as {1}. The editor reports "Android", so
    /// editor runs resolve the same path as Android builds.
    /// </summary>
    public static string ImageUrl
    {
        get
        {
            // Only an empty cache triggers a rebuild, so the language is read once and a later
            // language change keeps the old URL.
            if (string.IsNullOrEmpty(imageUrl))
            {
                string platformFix = string.Empty;

                if (Application.isEditor)
                {
                    platformFix = "Android";
                }
                else
                {
                    platformFix = Application.platform.ToString();
                }
                imageUrl = string.Format(ANetConfig.GetStrValue("resourcesImageServer", ""), platformFix, Singleton<ALocalizeManager>.Instance.CurrentLanguageNick);
                Debug.LogError(string.Format("#################{0}", imageUrl));
            }
            return imageUrl;
        }
    }
    private static string imageUrl = string.Empty;
    /// <summary>
    /// Lazy-fill flags: the recommend and gold tabs are built only on their first switch-on after
    /// each spawn, and OnDeSpawn sets both back to true.
    /// </summary>
    private bool recommendNeedRefresh = true;
    private bool goldNeedRefresh = true;

    #endregion

    /// <summary>
    /// The row blocks are cached before the base class setup runs, so they are ready when StartEnd
    /// builds the lists.
    /// </summary>
    public override void Awake()
    {
        instance = this;
        GetChargesShopData();
        base.Awake();
    }

    /// <summary>
    /// A missing key leaves that row block null, and SetComplexList or SetSimpleList then returns
    /// without building the tab.
    /// </summary>
    private void GetChargesShopData()
    { 
        chargesShopData = ANetModulesDataAtlas.chargesShopData;
        ANetModulesDataAtlas.chargesShopData.rowBlockDic.TryGetValue("hot", out hotRowBlock);
        ANetModulesDataAtlas.chargesShopData.rowBlockDic.TryGetValue("recommend", out recommendRowBlock);
        ANetModulesDataAtlas.chargesShopData.rowBlockDic.TryGetValue("gold", out goldRowBlock);
    }
    /// <summary>
    /// Called per bound element and matches its key to a field; "gold_num_HUD" and unknown keys are
    /// ignored. Nothing is awaited, so the iterator ends immediately.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // Left buttons are stored as "behind" (previous page) and right buttons as "front"
            // (next page), matching the click handlers added in SetComplexList.
            case "Button_left1":
                hotBehindBtn = dataBind.GetComponent<Button>();
                break;
            case "Button_left2":
                recommendBehindBtn = dataBind.GetComponent<Button>();
                break;
            case "Button_right1":
                hotFrontBtn = dataBind.GetComponent<Button>();
                break;
            case "Button_right2":
                recommendFrontBtn = dataBind.GetComponent<Button>();
                break;
            case "gold_list":
                goldList = dataBind.GetComponent<ListView>();
                break;
            case "gold_num_HUD":
                break;
            case "hot_list":
                hotList = dataBind.GetComponent<ListViewDiff>();
                break;
            case "hot_toggle_group":
                hotToggles = dataBind.GetComponent<ToggleGroup>();
                break;
            case "recommend_toggle_group":
                recommendToggles = dataBind.GetComponent<ToggleGroup>();
                break;
            case "recommend_list":
                recommendList = dataBind.GetComponent<ListViewDiff>();
                break;
            case "Toggle_gold":
                goldToggleBtn = dataBind.GetComponent<Toggle>();
                break;
            case "Toggle_hot":
                hotToggleBtn = dataBind.GetComponent<Toggle>();
                break;
            case "Toggle_recommend ":
                recommendToggleBtn = dataBind.GetComponent<Toggle>();
                break;
            case "Panel_hot":
                Panel_hot = dataBind.gameObject;
                break;
            case "Panel_Recommend":
                Panel_Recommend = dataBind.gameObject;
                break;
            case "Panel_gold":
                Panel_gold = dataBind.gameObject;
                break;
            default:
                break;
        }
        yield break;
    }

    /// <summary>
    /// Only the hot tab is built here. The recommend listener builds its list before showing the
    /// panel, while the gold listener shows the panel first and then builds the list.
    /// </summary>
    public override void StartEnd()
    {
        #region Moudle_Data
        SetComplexList(hotRowBlock, hotList, hotToggles, hotFrontBtn, hotBehindBtn);
        recommendToggleBtn.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn && recommendNeedRefresh)
            {
                SetComplexList(recommendRowBlock, recommendList, recommendToggles, recommendFrontBtn, recommendBehindBtn);
                recommendNeedRefresh = false;
            }

            Panel_Recommend.SetActive(isOn);
        });

        goldToggleBtn.onValueChanged.AddListener((bool isOn) =>
        {
            Panel_gold.SetActive(isOn);
            if (isOn && goldNeedRefresh)
            {
                SetSimpleList(goldRowBlock, goldList);
                goldNeedRefresh = false;
            }
        });

        hotToggleBtn.onValueChanged.AddListener((bool isOn) =>
        {
            Panel_hot.SetActive(isOn);
        });        
        #endregion
    }

    /// <summary>
    /// Returns the number of unlocked banners, or 0 if the row block, list or toggle group is
    /// missing. Each call adds a new adapter component, so callers that rebuild remove the previous
    /// one with ClearCellsAndAdapter first.
    /// </summary>
    public int SetComplexList(RowBlock rowBlock, ListViewDiff listView, ToggleGroup toggles, Button fontBtn, Button behindBtn, bool isManuelInit = false)
    {
        if (rowBlock == null || listView == null || toggles == null)
        {
            return 0;
        }

        // Toggle i marks page i, so toggleArray is indexed in step with banners.
        Toggle[] toggleArray = toggles.GetComponentsInChildren<Toggle>();
        // The list's direct parent must carry a TickScrollRect.
        TickScrollRect parentScrollRect = listView.transform.parent.GetComponent<TickScrollRect>();
        parentScrollRect.offsetRatio = 0.1f;
        ChargesShopComplexAdapter adapter = listView.gameObject.AddComponent<ChargesShopComplexAdapter>();
        adapter.rowBlock = rowBlock;
        List<Banner> banners = new List<Banner>();         
        // In right-to-left languages the unlocked banners are stored reversed: A, B, C becomes C,
        // B, A. GotoBanner mirrors indices with Count - i - 1 to match.
        if (Singleton<ALocalizeManager>.Instance.IsRtl)
        {
            for (int i = rowBlock.bannerList.Count - 1; i >= 0; i--)
            {
                Banner banner = rowBlock.bannerList[i];
                // A banner with an empty condition is never shown; any other banner needs its
                // condition expression to evaluate to true.
                if (banner.bannerCondition != "" && (bool)ProtoExpression.ExecuteExpression(banner.bannerCondition))
                {
                    banners.Add(banner);
                }
            }
        }
        else
        {
            for (int i = 0; i < rowBlock.bannerList.Count; i++)
            {
                Banner banner = rowBlock.bannerList[i];
                if (banner.bannerCondition != "" && (bool)ProtoExpression.ExecuteExpression(banner.bannerCondition))
                {
                    banners.Add(banner);
                }
            }
        }
        adapter.banners = banners;
        adapter.parentScrollRect = parentScrollRect;
        listView.Adapter = adapter;
        // Only the rebuild paths pass true and initialize the list directly; the lazy fills from
        // StartEnd pass false.
        if (isManuelInit)
        {
            listView.Initialize();
        }
        // Surplus toggles are hidden: with 5 toggles and 3 banners, toggles 3 and 4 are switched
        // off.
        for (int i = 0; i < toggleArray.Length; i++)
        {
            if (i < banners.Count)
            {
                continue;
            }
            else
            {
                toggleArray[i].gameObject.SetActive(false);
            }
        }
        // Re-syncs the indicator and buttons on every scroll; the direct call below sets the
        // initial state.
        parentScrollRect.onValueChanged.AddListener((Vector2 vec2) =>
        {
            SetTogglesPoint(listView, banners, toggleArray, fontBtn, behindBtn);
        });
        SetTogglesPoint(listView, banners, toggleArray, fontBtn, behindBtn);
        behindBtn.onClick.AddListener(() =>
        {
            // Previous stops at page 0.
            int toIndex = listView.GetCurrentIndex() - 1;
            if (toIndex < 0)
            {
                return;
            }
            listView.GotoIndex(toIndex);
        });

        fontBtn.onClick.AddListener(() =>
        {
            // Next stops at the last page: with 3 banners on page 2, toIndex is 3 and the click
            // does nothing.
            int toIndex = listView.GetCurrentIndex() + 1;
            if (toIndex > banners.Count - 1)
            {
                return;
            }
            listView.GotoIndex(toIndex);
        });

        // RefreshDialog uses this count to clamp the page it restores.
        return banners.Count;
    }

    /// <summary>
    /// Turns on the toggle of the current page, turns the others off, and sets the buttons. Page 0
    /// hides previous, the last page hides next, and middle pages show both. An index of -1 means
    /// the page is read from the list view. Example: 3 banners on page 1 turns on toggle 1 and
    /// shows both buttons; a single banner hits the page-0 branch. With no banners nothing changes,
    /// and the loop returns early once banners outnumber toggles.
    /// </summary>
    private void SetTogglesPoint(ListView listView, List<Banner> banners, Toggle[] toggleArray, Button fontBtn, Button behindBtn, int index = -1)
    {
        for (int i = 0; i < banners.Count; i++)
        {
            int currentIndex = 0;
            if (index < 0)
            {
                currentIndex = listView.GetCurrentIndex();
            }
            else
            {
                currentIndex = index;
            }

            if (i < 0 || i >= toggleArray.Length)
            {
                return;
            }

            if (i == currentIndex)
            {
                toggleArray[i].isOn = true;
            }
            else
            {
                toggleArray[i].isOn = false;
            }

            if (currentIndex == 0)
            {
                fontBtn.gameObject.SetActive(true);
                behindBtn.gameObject.SetActive(false);
            }
            else if (currentIndex == banners.Count - 1)
            {
                fontBtn.gameObject.SetActive(false);
                behindBtn.gameObject.SetActive(true);
            }
            else
            {
                fontBtn.gameObject.SetActive(true);
                behindBtn.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Every switchDelay seconds this moves one page, bouncing between the ends. Each end is held
    /// for one extra interval: with 3 pages starting at 0 it visits 1, 2, 2, 1, 0, 0, 1.
    /// </summary>
    private static IEnumerator SwitchSlideBanner(ListView listView, float switchDelay)
    {
        bool toLeft = true;
        while (true)
        {
            yield return new WaitForSeconds(switchDelay);
            int index = listView.GetCurrentIndex();
            if (toLeft)
            {
                ++index;
            }
            else
            {
                --index;
            }
            if (index >= listView.Count)
            {
                --index;
                toLeft = false;
            }
            if (index <= -1)
            {
                ++index;
                toLeft = true;
            }
            listView.GotoIndex(index);
        }
    }

    /// <summary>
    /// Uses the same condition filter as SetComplexList, but always keeps the original order and
    /// adds no paging controls.
    /// </summary>
    public void SetSimpleList(RowBlock rowBlock, ListView listView, bool isManuelInit = false)
    {
        if (rowBlock == null || listView == null)
        {
            return;
        }

        ChargesShopSimpleAdapter adapter = listView.gameObject.AddComponent<ChargesShopSimpleAdapter>();
        adapter.rowBlock = rowBlock;
        List<Banner> banners = new List<Banner>();
        for (int i = 0; i < rowBlock.bannerList.Count; i++)
        {
            Banner banner = rowBlock.bannerList[i];
            if (banner.bannerCondition != "" && (bool)ProtoExpression.ExecuteExpression(banner.bannerCondition))
            {
                banners.Add(banner);
            }
        }
        adapter.banners = banners;
        listView.Adapter = adapter;
        if (isManuelInit)
        {
            listView.Initialize();
        }
    }

    /// <summary>
    /// Shows the spinner first. The image name is swapped for its versioned name when
    /// imageVersionMapper has one, then cut at the first '.', so "a.b.png" becomes "a". A local
    /// sprite under default/image/middle/Shop/ is used if present; otherwise the image is fetched
    /// from ImageUrl and the spinner is hidden in the completion callback.
    /// </summary>
    public static void FillBannerBG(Banner banner, MyImage image, GameObject spinnerSun)
    {
        spinnerSun.SetActive(true);

        string imageFullName = banner.bannerImage;
        ImageVersionShort imageVersion;
        if (ANetModulesDataAtlas.imageVersionMapper.TryGetValue(imageFullName, out imageVersion))
        {
            imageFullName = imageVersion.imageFullName;
        }
        string imageName = imageFullName.Split('.')[0];
        Sprite sprite = AResource.WeakLoad<Sprite>("default/image/middle/Shop/" + imageName);

        if (sprite != null)
        {
            spinnerSun.SetActive(false);
            image.sprite = sprite;
        }
        else
        {          
            image.SetNetImage(ImageUrl, imageName, () =>
            {

                spinnerSun.SetActive(false);
            });
        }       
    }

    /// <summary>
    /// Removes the old adapter and every cell so a fresh adapter can be attached. Unity's Destroy
    /// takes effect at the end of the frame, so capturing childCount up front keeps GetChild(i)
    /// valid throughout the loop.
    /// </summary>
    private void ClearCellsAndAdapter(ListView list)
    {
        ListDataAdapter previousAdapter = list.GetComponent<ListDataAdapter>();
        if (previousAdapter != null)
        {
            UnityEngine.Object.Destroy(previousAdapter);
        }
        int oldCellCount = list.transform.childCount;
        for (int i = 0; i < oldCellCount; ++i)
        {
            UnityEngine.Object.Destroy(list.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Rebuilds only the tab whose toggle is on.
    /// </summary>
    public void RefreshDialog()
    {
        int index = 0;
        if (hotToggleBtn.isOn)
        {
            ClearCellsAndAdapter(hotList);
            index = hotList.GetCurrentIndex();
            int count = SetComplexList(hotRowBlock, hotList, hotToggles, hotFrontBtn, hotBehindBtn, true);
            // Clamps the restored page to the new count: page 4 with only 3 banners left goes to
            // page 2.
            index = (index >= count ? count - 1 : index);
            hotList.GotoIndex(index);
        }
        else if (recommendToggleBtn.isOn)
        {
            ClearCellsAndAdapter(recommendList);
            index = recommendList.GetCurrentIndex();
            int count = SetComplexList(recommendRowBlock, recommendList, recommendToggles, recommendFrontBtn, recommendBehindBtn, true);
            index = (index >= count ? count - 1 : index);
            recommendList.GotoIndex(index);
        }
        else if (goldToggleBtn.isOn)
        {
            ClearCellsAndAdapter(goldList);
            // The gold list has no paging, so no position is restored.
            SetSimpleList(goldRowBlock, goldList, true);
        }
    }

    /// <summary>
    /// Returns true after scrolling to the first unlocked banner with this id in the hot or
    /// recommend row block, and false if none matches. A hot match only scrolls the list, while a
    /// recommend match also switches tabs.
    /// </summary>
    public static bool GotoBanner(string bannerId)
    {
        foreach (KeyValuePair<string, RowBlock> pair in ANetModulesDataAtlas.chargesShopData.rowBlockDic)
        {
            if (pair.Key == "hot")
            {
                List<Banner> allBanners = pair.Value.bannerList;
                List<Banner> unlockBanners = new List<Banner>();
                for (int i = 0; i < allBanners.Count; i++)
                {
                    Banner banner = allBanners[i];
                    // Applies the same filter as SetComplexList, so position i matches the page
                    // index used by the carousel.
                    if (banner.bannerCondition != "" && (bool)ProtoExpression.ExecuteExpression(banner.bannerCondition))
                    {
                        unlockBanners.Add(banner);
                    }
                }
                for (int i = 0; i < unlockBanners.Count; i++)
                {
                    if (unlockBanners[i].bannerId == bannerId)
                    {
                        // In right-to-left languages the index is mirrored: with 4 banners, i = 1
                        // becomes page 2.
                        instance.hotList.GotoIndex(Singleton<ALocalizeManager>.Instance.IsRtl ? unlockBanners.Count - i - 1 : i);
                        return true;
                    }
                }
            }
            else if (pair.Key == "recommend")
            {
                {
                    List<Banner> allBanners = pair.Value.bannerList;
                    List<Banner> unlockBanners = new List<Banner>();
                    for (int i = 0; i < allBanners.Count; i++)
                    {
                        Banner banner = allBanners[i];
                        if (banner.bannerCondition != "" && (bool)ProtoExpression.ExecuteExpression(banner.bannerCondition))
                        {
                            unlockBanners.Add(banner);
                        }
                    }
                    for (int i = 0; i < unlockBanners.Count; i++)
                    {
                        if (unlockBanners[i].bannerId == bannerId)
                        {
                            // Hides the hot panel (the list's grandparent) and shows the recommend
                            // one. The list is then cleared and rebuilt with direct initialization
                            // regardless of recommendNeedRefresh, so the target page exists before
                            // GotoIndex.
                            instance.hotList.transform.parent.parent.gameObject.SetActive(false);
                            instance.hotToggleBtn.isOn = false;
                            instance.recommendList.transform.parent.parent.gameObject.SetActive(true);
                            instance.recommendToggleBtn.isOn = true;
                            instance.ClearCellsAndAdapter(instance.recommendList);
                            instance.SetComplexList(instance.recommendRowBlock, instance.recommendList, instance.recommendToggles, instance.recommendFrontBtn, instance.recommendBehindBtn, true);
                            instance.recommendList.GotoIndex(Singleton<ALocalizeManager>.Instance.IsRtl ? unlockBanners.Count - i - 1 : i);                         
                            return true;
                        }
                    }
                }

            }
        }
        return false;
    }
    
    /// <summary>
    /// Re-registers this view as the instance when it is reused from a pool.
    /// </summary>
    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }
    
    /// <summary>
    /// Clears the instance and resets the lazy-fill flags so the next spawn rebuilds those tabs.
    /// Also drops pending web requests queued under the "DownFromNet" key.
    /// </summary>
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
        recommendNeedRefresh = true;
        goldNeedRefresh = true;
        Singleton<WebHttpManager>.Instance.ClearRequest("DownFromNet");
    }
}
