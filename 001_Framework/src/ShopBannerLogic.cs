/*
 * Advances a banner list one page each time ShopBannerAdapter.delay seconds pass, wrapping back to
 * the first page.
 */
using Framework;
using UnityEngine;

/// <summary>
/// 商城/活动界面顶部的广告轮播：每 ShopBannerAdapter.delay 秒翻到下一张
/// </summary>
public class ShopBannerLogic : MonoBehaviour
{
    public const string PREFAB_PATH = "default/Game/Prefabs/UIView/shopBanner";

    private ListView listView;
    private float elapsed = 0f;

    /// <summary>
    /// 在 parent 下放一个轮播广告
    /// </summary>
    public static GameObject SetBanner(RectTransform parent)
    {
        // The prefab is created under parent, and the timer starts only after Initialize finds the
        // list.
        return AUIManager.InstantiatePrefab(parent.gameObject, PREFAB_PATH, true);
    }

    /// <summary>
    /// 重新开始计时（广告列表刷新后调用，使每张停留的时间相同）
    /// </summary>
    public void Initialize()
    {
        elapsed = 0f;
        // Until this is called, listView is null and Update does nothing.
        listView = GetComponentInChildren<ListView>();
    }

    void Update()
    {
        // No paging happens for zero or one banner, or when the delay is zero or less.
        if (listView == null || listView.Count <= 1 || ShopBannerAdapter.delay <= 0)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed >= ShopBannerAdapter.delay)
        {
            // The count restarts at zero, so any extra time past delay is dropped.
            elapsed = 0f;
            // The modulo wraps around the end. With 3 banners on index 2, (2 + 1) % 3 = 0 goes
            // back to the first.
            listView.GotoIndex((listView.GetCurrentIndex() + 1) % listView.Count);
        }
    }
}
