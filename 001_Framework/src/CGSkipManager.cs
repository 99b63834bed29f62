/*
 * Binds the skip button of the CG view so that one click skips the guide CG through
 * CGStrongLightManager and hides the button.
 */
using UnityEngine;
using System.Collections;
using Framework;
using UnityEngine.UI;
using System.Collections.Generic;

public class CGSkipManager : UIViewDataBind
{
    public static CGSkipManager instance;

    /// <summary>
    /// 跳过按钮
    /// </summary>
    Button skipBtn;

    void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        skipBtn = GetDataBind("skipBtn").GetComponent<Button>();
        // Clearing before adding keeps a single click handler if StartBegin runs again.
        skipBtn.onClick.RemoveAllListeners();
        skipBtn.onClick.AddListener(() =>
        {
            CGStrongLightManager.SkipCgAndSwitchToWorld();
            skipBtn.gameObject.SetActive(false);
        });

    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        yield break;
    }
}
