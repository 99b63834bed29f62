/*
 * Hosts the union purchase record view. It exposes the current instance through a static Instance.
 * Its only binding finds the record ListView and attaches a ViewUnionBuyRecordAdapter to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Framework;

public class ViewUnionBuyRecordLogic : UIViewDataBind
{
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn.
    /// </summary>
    private static ViewUnionBuyRecordLogic instance;
    public static ViewUnionBuyRecordLogic Instance
    {
        get
        {
            return instance;
        }
    }
    public ListView listViewInstance;

    private ViewUnionBuyRecordLogic()
    {
    }

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "record_list":
                // GetComponentInChildren also checks the bound object itself and returns the first
                // ListView it finds.
                listViewInstance = dataBind.GetComponentInChildren<ListView>();
                // The attached adapter reads ViewUnionStoreLogic.Instance, not this class's
                // Instance.
                listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<ViewUnionBuyRecordAdapter>();
                break;
        }
        yield break;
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
