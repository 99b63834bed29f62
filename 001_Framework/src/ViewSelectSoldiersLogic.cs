/*
 * Hosts the soldier picker dialog. A static instance is set on Awake and on spawn and cleared on
 * despawn. Binding "soldier_list" attaches a new ViewSelectSoldiersAdapter to the child ListView.
 * previousSoldier is static shared state that the adapter reads to tell a repeated pick from a
 * replacement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework;

/// <summary>
/// X 军营页面
/// </summary>
public class ViewSelectSoldiersLogic : UIViewDataBind
{
    static ViewSelectSoldiersLogic instance; 
    
    public static ExpeditionSoldier previousSoldier;

    ViewSelectSoldiersLogic()
    {
        
    }

    public static ViewSelectSoldiersLogic Instance
    {
        get
        {
            return instance;
        }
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
            case "soldier_list":
                ListView list = dataBind.GetComponentInChildren<ListView>();
                list.Adapter = list.gameObject.AddComponent<ViewSelectSoldiersAdapter>();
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
