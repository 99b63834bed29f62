/*
 * Hosts the generic props dialog. It attaches a new ViewUsePropsAdapter to the prop_list ListView,
 * applies an optional title, and rebinds everything when items change. Bind marks the adapter with
 * isRefresh, and StartEnd clears that flag. The title is static and is reset in Destroy, so
 * SetTitle must be called before each opening for a custom title to show.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewUsePropsLogic : UIViewDataBind
{
    /// <summary>
    /// Exposed read-only through Instance. It is set in Awake and OnSpawn, and cleared in Destroy
    /// and OnDeSpawn.
    /// </summary>
    private static ViewUsePropsLogic instance;
    private static string title = "";

    public ListView listViewInstance;

    private ViewUsePropsLogic()
    {
    }

    public static ViewUsePropsLogic Instance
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
            case "prop_list":
                {
                    listViewInstance = dataBind.GetComponentInChildren<ListView>();
                    //绑定适配器
                    listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<ViewUsePropsAdapter>();
                    ViewUsePropsAdapter adapter = listViewInstance.Adapter as ViewUsePropsAdapter;
                    adapter.isRefresh = true;
                    break;
                }
        }
        yield break;
    }

    public override void StartEnd()
    {

        // Assumes Bind has already set listViewInstance through the prop_list key; otherwise this
        // line throws.
        ViewUsePropsAdapter adapter = listViewInstance.Adapter as ViewUsePropsAdapter;
        adapter.isRefresh = false;

        // An empty title leaves the prefab's own text in place.
        if (title != "")
        {
            GetDataBind("title").GetComponent<Text>().text = title;
        }
        // Every item change rebinds all keys, which attaches a new adapter to the list.
        ANotifications.onItemChange += this.RefreshDataBind;
    }



    public override void Destroy()
    {
        ANotifications.onItemChange -= this.RefreshDataBind;
        // Resetting the title means the next opening shows the default text unless SetTitle is
        // called again.
        title = "";
        instance = null;
    }

    public static void SetTitle(string title)
    {
        ViewUsePropsLogic.title = title;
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
