/*
 * Controls the city buff dialog. Bind puts a fresh ViewCityBuffAdapter on the buff list, and
 * StartBegin closes "modulesDialogWorld" and publishes the static instance. On close it asks
 * ViewConfirmExpeditionLogic to refresh its buffs. The static instance is set in StartBegin and
 * OnSpawn and cleared in OnDeSpawn; the adapter uses it to register timers and to trigger
 * refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using Framework;

public class ViewCityBuffLogic : UIViewDataBind
{
    public static ViewCityBuffLogic instance;

    #region Databind method
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "buff_list": //列表
                Framework.ListView list = dataBind.GetComponentInChildren<Framework.ListView>();
                ViewCityBuffAdapter tempList = list.gameObject.GetComponent<ViewCityBuffAdapter>();
                // Any earlier adapter is destroyed first, so the list object ends up with only the
                // new one.
                if (tempList != null)
                {
                    GameObject.Destroy(tempList);
                }
                list.Adapter = list.gameObject.AddComponent<ViewCityBuffAdapter>();
                break;
        }

        yield break;
    }
    #endregion

    public override void StartBegin()
    {
        AUIManager.CloseDialog("modulesDialogWorld");

        instance = this;
        GetComponent<Dialog>().AddBeginClose((dialog) =>
        {
            if (ViewConfirmExpeditionLogic.Instance != null)
            {
                ViewConfirmExpeditionLogic.Instance.RefreshBuff();
            }
        });
    }

    /// <summary>
    /// Called by the adapter when a buff timer finishes.
    /// </summary>
    public void RefreashDialog()
    {
        RefreshDataBind();
    }

    /// <summary>
    /// Filled by ViewCityBuffAdapter.FillItemData with each timed buff's timer. Destroy clears
    /// doEverySecond on every entry.
    /// </summary>
    public List<Timer> timerList = new List<Timer>();

    public override void Destroy()
    {
        for (int i = 0; i < timerList.Count; i++)
        {
            timerList[i].doEverySecond = null;
        }
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    /// <summary>
    /// The base call runs before the static reference is cleared.
    /// </summary>
    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
