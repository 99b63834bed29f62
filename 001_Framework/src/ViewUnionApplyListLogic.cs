/*
 * Runs the union application view. It exposes the current instance through a static Instance,
 * which the adapter reads. Bind stores the two panels and the notice text, finds the list view and
 * attaches a ViewUnionApplyListAdapter to it. While enabled, the view listens for union data
 * updates and either reveals the list panel or refreshes the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Framework;

public class ViewUnionApplyListLogic : UIViewDataBind
{
    /// <summary>
    /// Set in Awake and OnSpawn and cleared in OnDeSpawn, so it points at the live view only
    /// between spawn and despawn.
    /// </summary>
    private static ViewUnionApplyListLogic instance;
    public static ViewUnionApplyListLogic Instance { get { return instance; } }
    
    public Text noApply;
    public ListView listViewInstance;
    public GameObject panelNobody;
    public GameObject panelSomebody;

    private ViewUnionApplyListLogic()
    {
    }

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    /// <summary>
    /// Subscribes on enable and unsubscribes on disable, so updates are only handled while the view
    /// is active.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        UnionInfo.OnUserUnionInfoDataUpdate += OnUserUnionUpdate;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        UnionInfo.OnUserUnionInfoDataUpdate -= OnUserUnionUpdate;
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            // String switch cases are case-sensitive, so "panel_text" and "Panel_text" are
            // separate keys: one stores the empty panel, and the other takes its child Text.
            case "panel_text":
                panelNobody = dataBind.gameObject;
                break;
            case "Panel_text":
                noApply = dataBind.GetComponentInChildren<Text>();
                // The no-applicants text is hidden only when applications exist at bind time.
                if (UnionInfo.UserUnion.applyInfoList.Count > 0)
                {
                    noApply.gameObject.SetActive(false);
                }
                break;
            case "Panel_list":
                panelSomebody = dataBind.gameObject;
                break;
            case "applyList":
                
                // Expects a child named "Grid" holding a ListView.
                listViewInstance = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
                // On an active object, adding the adapter runs its OnEnable, which reads Instance.
                // Awake has already set Instance by then.
                listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<ViewUnionApplyListAdapter>();
                break;
        }
        yield break;
    }

    /// <summary>
    /// If the list panel is hidden, this only activates it and does not refresh the list; if it is
    /// already showing, the list data is refreshed.
    /// </summary>
    public void OnUserUnionUpdate()
    {
        if (!panelSomebody.activeSelf)
        {
            panelSomebody.SetActive(true);
        }
        else
            listViewInstance.RefreshData(null);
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
