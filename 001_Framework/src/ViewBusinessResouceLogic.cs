/*
 * Runs the trade center dialog. StartBegin looks up the current building's trade timer under its
 * database id plus "TRADE" and hooks SetTimer to the timer's per-frame event, which writes the
 * remaining time into the text bound by "time". The trade request takes a copy of the slider
 * counts at call time and pairs them, in order, with resource names. The reset request names the
 * trade center building. RemoveCallback unhooks the timer and runs on Destroy.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The trade center dialog: sends resources (food, metal, oil, alloy, picked on the dialog's GearSliderGroup, less the tax)
/// to the player picked (ANetModulesDataAtlas.selectedJoyID), and resets the trade cool-down.
/// The "ExecuteTrading" expressions call its two requests.
/// </summary>
public class ViewBusinessResouceLogic : UIViewDataBind
{
    //request ids: send resources to a player; reset the trade cool-down with gold
    public const int TRADE_RESOURCE = 44;
    public const int RESET_TRADE_CD = 45;
    /// <summary>
    /// Order matters: slider i's count is sent under RESOURCES[i].
    /// </summary>
    public static readonly string[] RESOURCES = { "food", "metal", "oil", "alloy" };

    public static ViewBusinessResouceLogic instance;

    private GearSliderGroup sliderGroup;
    private Timer tradeTimer;
    private Text timeText;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        // Reset first so that a building without a trade timer, or no current building at all,
        // leaves the time text empty.
        tradeTimer = null;
        if (ANetModulesDataAtlas.currentBuilding != null)
        {
            TimerManager.timerMapper.TryGetValue(ANetModulesDataAtlas.currentBuilding.dataBaseId + "TRADE", out tradeTimer);
        }
        if (tradeTimer != null)
        {
            tradeTimer.doEveryFrame += SetTimer;
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "resource_sliders":
                sliderGroup = dataBind.GetComponentInChildren<GearSliderGroup>();
                break;
            case "time":
                timeText = dataBind.Text;
                timeText.text = tradeTimer == null ? "" : RATime.SecondsAsFormattedString(tradeTimer.leftSeconds);
                break;
        }
        yield break;
    }

    private void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        if (timeText != null)
        {
            // Shows total minus elapsed, truncated: 90.7 seconds left shows as 90.
            timeText.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
        }
    }

    public void SendTradeResouceMessage()
    {
        if (sliderGroup == null || sliderGroup.countArray == null)
        {
            return;
        }
        long targetJoyId = ANetModulesDataAtlas.selectedJoyID;
        // Cloned so the writer uses a copy of the counts taken when the method is called.
        long[] counts = (long[])sliderGroup.countArray.Clone();
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            writer.WriteInt32(TRADE_RESOURCE);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            writer.WriteInt64(targetJoyId);
            // Sends only as many pairs as both arrays have: five slider counts send four pairs,
            // three counts send three.
            int count = Mathf.Min(counts.Length, RESOURCES.Length);
            writer.WriteInt32(count);
            for (int i = 0; i < count; i++)
            {
                writer.WriteString16(RESOURCES[i]);
                writer.WriteInt64(counts[i]);
            }
        }, delegate ()
        {
            ADebug.Log("SendTradeResouceMessage message has been send");
        });
    }

    public void SendResetTradeCDMessage()
    {
        // With no current building, the id sent is 0.
        long tradeCenterId = ANetModulesDataAtlas.currentBuilding == null ? 0 : ANetModulesDataAtlas.currentBuilding.dataBaseId;
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            writer.WriteInt32(RESET_TRADE_CD);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            writer.WriteInt64(tradeCenterId);
        }, delegate ()
        {
            ADebug.Log("SendResetTradeCDMessage message has been send");
        });
    }

    /// <summary>
    /// Unhooks the dialog from the trade timer (before the building's timers are replaced).
    /// </summary>
    public void RemoveCallback()
    {
        // Does nothing when no timer is hooked, so a second call changes nothing.
        if (tradeTimer != null)
        {
            tradeTimer.doEveryFrame -= SetTimer;
            tradeTimer = null;
        }
    }

    public void RefreshDialog()
    {
        // Looks the timer up again before the fields are rebound, so the time text reads the
        // building's current timer.
        StartBegin();
        RefreshDataBind();
    }

    public override void Destroy()
    {
        RemoveCallback();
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
