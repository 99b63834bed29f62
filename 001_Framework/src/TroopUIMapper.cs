/*
 * Drives a troop slot's UI from game data. FillMapper chooses between the lock, add and army
 * panels for a slot. ShowState picks the countdown with the fewest seconds left and shows its
 * state panel. ShowState stores that panel's label in currentTime, which SetTimer then writes on
 * each frame callback of the countdown, so ShowState must run before any timer tick.
 */
using System;
using UnityEngine;
using Framework;

public class TroopUIMapper
{
    #region Varities
    public GameObject       armyPanel;
    public GameObject       conscriptionPanel;
    public GameObject       fatiguePanel;
    public GameObject       injuredPanel;
    public UnityEngine.UI.Text      conscriptionTime;
    public UnityEngine.UI.Text      fatigueTime;
    public UnityEngine.UI.Text      injuredTime;
    public GameObject addPanel;
    public GameObject lockPanel;
    public CardsUIMapper        armyMapper      = new CardsUIMapper();
    private UnityEngine.UI.Text currentTime;

    #endregion

    #region Functions
    public void FillMapper(
      TroopSlot ts
      )
    {
      // Every call first resets to the locked look, and slots whose IsUnLock is not 1 keep it.
      armyPanel.SetActive(false);
      addPanel.SetActive(false);
      lockPanel.SetActive(true);
      if (ts.IsUnLock ==1)
      {
              if (ts.ArmyId != string.Empty)
              {
                lockPanel.SetActive(false);
                armyPanel.SetActive(true);
                // An id missing from userArmys still shows the army panel, just without filled
                // card data.
                if (ANetModulesDataAtlas.userArmys.ContainsKey(ts.ArmyId))
                  armyMapper.FillCardUIMapper(ANetModulesDataAtlas.userArmys[ts.ArmyId]);
              }
          else
          {
            lockPanel.SetActive(false);
            addPanel.SetActive(true);
          }
      }
    }

    public void ShowState(Cards cards,Action action)
    {

        //define type that has Min left Seconds
        {
            int minTime = 0;
            string type = string.Empty;
            // Scans for the smallest leftSeconds, cast to int; for example, entries of 40 and 12
            // pick the one at 12.
            foreach (var pair in cards.countDown)
            {
                if (minTime == 0 || pair.Value.leftSeconds < minTime)
                {
                    type = pair.Key;
                    minTime = (int)pair.Value.leftSeconds;
                }
            }
            //hide all state panel
            conscriptionPanel.SetActive(false);
            fatiguePanel.SetActive(false);
            injuredPanel.SetActive(false);
            //show state panel
            if (type != string.Empty)
            {
                // An unmatched type shows no panel and leaves currentTime as an earlier call set
                // it, or null on the first call.
                switch (type)
                {
                    case "ARMY_CONSTRIPT":
                        conscriptionPanel.SetActive(true);
                        currentTime=conscriptionTime;
                        break;
                    case "ARMY_INJURED":
                        injuredPanel.SetActive(true);
                        currentTime = injuredTime;
                        break;
                    case "ARMY_TIRED":
                        fatiguePanel.SetActive(true);
                        currentTime = fatigueTime;
                        break;
                }

                if (currentTime != null)
                {
                    cards.countDown[type].doEveryFrame += SetTimer;
                    action += () =>
                    {
                        cards.countDown[type].doEveryFrame -= SetTimer;
                    };
                }
            }
        }
    }

    /// <summary>
    /// Set the Specific text label show the left time
    /// </summary>
    /// <param name="elapsedSeconds"></param>
    private void SetTimer(float elapsedSeconds, float totalSeconds)
    {
        // Remaining time is total minus elapsed, truncated to whole seconds; for example, 90.0
        // total and 30.5 elapsed shows 59 seconds.
        currentTime.text = RATime.SecondsAsFormattedString((int)(totalSeconds - elapsedSeconds));
    }
    #endregion
} 
