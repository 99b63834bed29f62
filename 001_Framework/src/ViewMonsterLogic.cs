using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The dialog of a city's defending monster (NPC) after a battle: the countdown (a MonsterCountdown GameTimer)
/// until it comes back, and closing when it ends.
/// </summary>
public class ViewMonsterLogic : UIViewDataBind
{
    public static ViewMonsterLogic instance;
    private Text countdownText;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "time":
                countdownText = dataBind.Text;
                break;
        }
        yield break;
    }

    public static bool UpdateMonsterCountdown(GameTimer timer)
    {
        if (instance != null && instance.countdownText != null)
        {
            instance.countdownText.text = RATime.SecondsAsFormattedString(timer.leftSeconds);
        }
        return false;
    }

    public static void EndMonsterCountdown(GameTimer timer)
    {
        if (instance != null)
        {
            AUIManager.CloseDialog(instance.dialog);
        }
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
