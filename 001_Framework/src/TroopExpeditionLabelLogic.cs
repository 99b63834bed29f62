/*
 * Shows a remaining-time label for an expedition line, but only when the line's expedition leader
 * has the same joyId as the local user. Bind picks up the Text and the panel object by their
 * data-bind keys. SetTimer then either hides the panel or hooks a per-frame callback onto the
 * line's timer that rewrites the text. Bind must have run before SetTimer, because SetTimer uses
 * panelTimer directly.
 */
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class TroopExpeditionLabelLogic : UIViewDataBind
{
    public static TroopExpeditionLabelLogic instance;
    public WorldExpeditionLine worldExpeditionLine;
    public Text timerText;
    private GameObject panelTimer;
    void Awake()
    {
        // The static reference is set on Awake, so a later instance replaces an earlier one.
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "myTroops_coordinate": timerText = dataBind.GetComponent<Text>(); break;
            case "Panel_myTroops": panelTimer = dataBind.gameObject;break;
        }
        yield return 0;
    }
    public void SetTimer(WorldExpeditionLine lineInfo)
    {
        worldExpeditionLine = lineInfo;
        if (worldExpeditionLine.linkExpedition.getLeader().playerInfo.joyId == ANetModulesDataAtlas.userInfo.joyId)
        {
            panelTimer.SetActive(true);
            Timer t = worldExpeditionLine.expeditionTimer;
            if (t != null)
            {
                // Clearing doEveryFrame before adding keeps a single callback, so repeated
                // SetTimer calls on the same timer do not stack text updates.
                t.doEveryFrame = null;
                t.doEveryFrame += delegate (float elapsedSeconds, float totalSeconds)
                {
                    // Remaining whole seconds, truncated: 100 total with 37.6 elapsed gives 62.
                    int remainingTime = (int)(totalSeconds - elapsedSeconds);
                    string result = RATime.SecondsAsFormattedString(remainingTime);
                    this.timerText.text = ZaldeVexTools.GetStringContentFormat(result);
                };
            }
        }
        else
        {
            panelTimer.SetActive(false);
        }
        
    }

}
