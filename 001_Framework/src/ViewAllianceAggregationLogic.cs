/*
 * Lets the player pick a gathering duration for a mass expedition. Each of four buttons gets a
 * click handler that configures the expedition, opens the war view and closes the time dialog.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewAllianceAggregationLogic : UIViewDataBind
{
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        // Keys other than the four duration buttons bind nothing.
        switch (dataBind.key)
        {
            case "btn_5min":
                {
                    AddAggregationEvent(dataBind, 5 * 60);
                }
                break;
            case "btn_10min":
                {
                    AddAggregationEvent(dataBind, 10 * 60);
                }
                break;
            case "btn_30min":
                {
                    AddAggregationEvent(dataBind, 30 * 60);
                }
                break;
            case "btn_60min":
                {
                    AddAggregationEvent(dataBind, 60* 60);
                }
                break;
        }
        yield break;
    }
    /// <summary>
    /// time is in seconds and is passed on as a string; e.g. btn_30min gives 30 * 60 = 1800, so
    /// "1800" reaches SetExpeditionType.
    /// </summary>
    protected void AddAggregationEvent(DataBind dataBind,int time)
    {
        Button clickbtn = dataBind.gameObject.GetComponent<Button>();
        clickbtn.onClick.AddListener(()=>
        {
            //行军部署界面
            ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_Mass, null, time.ToString(), null);

            ACustomExpression.ShowView(new object[] { "getWarView", "default" });
            Framework.AUIManager.CloseDialog("AllianceAggregation_time");
        });
    }

}
