/*
 * Shows an item detail view whose prize list is activated and captured during BindOnAwake, then
 * given its adapter in StartEnd. StartEnd therefore relies on the prize_list bind having run
 * first, or listView is still null.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
public class ViewShowItemDetailLogic : UIViewDataBind
{
    private ListView listView = null;
    protected override bool IsBindOnAwake
    {
        get
        {
            return true;
        }
    }

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
    public override void StartBegin()
    {
    }
    public override void StartEnd()
    {
        listView.Adapter = listView.gameObject.AddComponentSafe<ViewShowItemDetailAdapter>();
    }
    public override void BindOnAwake(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "prize_list":
                dataBind.gameObject.SetActive(true);
                listView = dataBind.GetComponentInChildren<ListView>();
                break;
            case "text_info":
                break;
        }
    }
}
