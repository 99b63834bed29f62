/*
 * Binds a list of equipment entries and a title label for a UI view, and refreshes the list when
 * user info changes. StartBegin subscribes RefreshEquip to the user-info notification and Destroy
 * removes it. The static instance is set on start and spawn and cleared on despawn, and
 * RefreshEquip works only through it.
 */
using System.Collections.Generic;

public class ViewEquMakeListLogic : UIViewDataBind
{
    public static ViewEquMakeListLogic instance;
    public ListViewPro lvp;
    public override void StartBegin()
    {
        instance = this;
        ANotifications.OnUserInfoChangedHandler += RefreshEquip;
    }
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "shop_list":
                {
                    // An existing adapter is destroyed before a new one is added, so rebinding
                    // does not stack adapters on the same object.
                    ViewEquMakeListAdapter listAdapter = dataBind.GetComponent<ViewEquMakeListAdapter>();
                    if (listAdapter != null)
                    {
                        UnityEngine.Object.Destroy(listAdapter);
                    }
                    listAdapter = dataBind.gameObject.AddComponent<ViewEquMakeListAdapter>();
                    lvp = dataBind.GetComponent<ListViewPro>();
                    lvp.Adapter = listAdapter;
                    // Swaps the open and close visuals of the main cell at mainIndex; a cell
                    // without EquInfoCellMapper is left as is, and the callback returns true
                    // either way.
                    lvp.OnItemExtendChange = (mainitemList, mainIndex, isOpen) =>
                    {
                        EquInfoCellMapper mapper = mainitemList[mainIndex].GetComponent<EquInfoCellMapper>();
                        if (mapper != null)
                        {
                            if (isOpen)
                            {
                                mapper.open.SetActive(true);
                                mapper.close.SetActive(false);
                            }
                            else
                            {
                                mapper.open.SetActive(false);
                                mapper.close.SetActive(true);
                            }
                        }
                        return true;
                    };
                }
                break;
            case "title":
                {
                    dataBind.Text.text = Framework.ZaldeVexTools.GetEquipmentTypeName(ViewEquUnloadLogic.selectedEquType);
                }
                break;
        }
        yield break;
    }

    public override void Destroy()
    {
        ANotifications.OnUserInfoChangedHandler -= RefreshEquip;
    }
    public void RefreshEquip()
    {
        // Acts through the static instance, not this, so nothing refreshes unless a view is
        // spawned and its list is bound.
        if (instance != null && instance.lvp != null)
        {
            instance.lvp.RefreshMinorCells(null);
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
        // Cleared after the base despawn, which turns RefreshEquip into a no-op until the next
        // spawn.
        instance = null;
    }
}
