using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The repair dialog of a defense building (GrandeCannon, LaserTower, TeslaCoil): its durability and the repair button.
/// Refreshed by the repair/out-fire replies (ViewDefenseLogic) and by the building's state changes (ButtonBuilding).
/// </summary>
public class ViewFixLogic : UIViewDataBind
{
    public static ViewFixLogic instance;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "property_list":
                ListView listView = dataBind.GetComponentInChildren<ListView>();
                listView.Adapter = listView.gameObject.AddComponentSafe<ViewFixCellAdapter>();
                break;
            case "btn_fix":
                Button button = dataBind.GetComponent<Button>();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() =>
                {
                    ViewDefenseLogic.SendEnhanceDefenseMessage(1, 0);
                });
                break;
        }
        yield break;
    }

    public void Refreash()
    {
        StartBegin();
        RefreshDataBind();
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
