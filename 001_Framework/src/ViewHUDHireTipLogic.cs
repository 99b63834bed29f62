/*
 * Countdown tip view that shows the remaining seconds in a bound Text and closes the
 * "generalTips_info_Left" dialog when its timer ends. Bind captures the "tips_time" Text. The
 * static CountdownFunc and OnEndFunc use _instance, which is set in Awake and OnSpawn, cleared in
 * OnDeSpawn, and skipped while null.
 */
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System.Collections.Generic;

public class ViewHUDHireTipLogic:UIViewDataBind
{
    private static ViewHUDHireTipLogic _instance = null;

    public Text leftTime;
    
    ViewHUDHireTipLogic()
    {
    }
    
    public static ViewHUDHireTipLogic Instance
    {
        get { return _instance;}
    }

    public override void Awake()
    {
        _instance = this;
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
    }
    
    public override void OnDisable()
    {
        base.OnDisable();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch(dataBind.key)
        {
        case "tips_time":
            // CountdownFunc writes to this Text, so "tips_time" must be bound before the timer
            // ticks.
            leftTime = dataBind.GetComponent<Text>();
            break;
        }

        yield break;
    }

    public override void StartEnd()
    {
    }

    public static bool CountdownFunc(GameTimer timer)
    {
        if ( Instance != null )
        {
            Instance.leftTime.gameObject.SetActive(true);
            // leftSeconds is truncated to whole seconds before formatting.
            Instance.leftTime.text = RATime.SecondsAsFormattedString((int)timer.leftSeconds);
        }
        return false;
    }
    
    public static void OnEndFunc(GameTimer timer)
    {
        if(Instance != null)
        {
            // Closes the dialog by its name, not through this instance.
            AUIManager.CloseDialog("generalTips_info_Left");
        }
    }

    public override void OnSpawn()
    {
        _instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        _instance = null;
    }
}
