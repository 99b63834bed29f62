/*
 * A dialog offering to continue as the new game or load an existing account. OpenDialog stores the
 * roles in static roleInfos for the list adapter, opens the prefab and sets the two callbacks on
 * its component. "New" runs OnNewFunc and closes the dialog. "Old" asks for confirmation, running
 * OnOldFunc on yes and logging out of Facebook on no. Destroying the dialog also logs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Framework;

public class ViewAccountScheduleLogic : UIViewDataBind
{
    public Action OnNewFunc;
    public Action OnOldFunc;
    public Button newButton;
    public Button oldButton;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "btn_new_gameSchedule":
                newButton = dataBind.gameObject.GetComponent<Button>();
                // Clearing first keeps a repeated Bind from stacking duplicate handlers.
                newButton.onClick.RemoveAllListeners();
                newButton.onClick.AddListener(() =>
                {
                    if (OnNewFunc != null)
                    {
                        OnNewFunc();
                    }
                    AUIManager.CloseDialog("accounttips_gameSchedule");
                });
                break;
            case "btn_old_gameSchedule":
                oldButton = dataBind.gameObject.GetComponent<Button>();
                oldButton.onClick.RemoveAllListeners();
                oldButton.onClick.AddListener(() =>
                {
                    // With no OnOldFunc set, the button does nothing and the dialog stays open.
                    if (OnOldFunc != null)
                    {
                        ACommonDialogUtils.Instance.ShowYesOrNoDialog("tips_gameSchedule", "ok", "cancel", OnOldFunc, () =>
                        {
                            FacebookHelper.Instance.LogOut();
                        }, "generalTips_yesORno");
                    }
                });
                break;
            case "playerList":
                break;
            default:
                break;
        }
        yield break;
    }
    public static List<AcconutInfo> roleInfos = new List<AcconutInfo>();
    public static void OpenDialog(Action onNew, Action onOld, List<AcconutInfo> roles)
    {
        // Stored before opening so the list adapter finds these roles when it initialises.
        roleInfos = roles;
        var diaolog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/accounttips_gameSchedule");
        var logic = diaolog.GetComponent<ViewAccountScheduleLogic>();
        // Set after the dialog opens; the buttons read these at click time, so the late assignment
        // still takes effect.
        logic.OnNewFunc = onNew;
        logic.OnOldFunc = onOld;
    }

    public void OnDestroy()
    {
        // Runs whenever the dialog is destroyed, including after the "new" choice closes it.
        FacebookHelper.Instance.LogOut();
    }
}
