using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// The equipment slot dialog ("EquUnloadView"): the slot picked on the commander (selectedEquType); its "btn_make"
/// module opens the equipment that can be made for it (ViewEquMakeListLogic's list).
/// </summary>
public class ViewEquUnloadLogic : UIViewDataBind
{
    public static ViewEquUnloadLogic instance;
    public static ZaldeVexConst.EquipmentType selectedEquType = ZaldeVexConst.EquipmentType.arm;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "title":
                dataBind.Text.text = ZaldeVexTools.GetEquipmentTypeName(selectedEquType);
                break;
        }
        yield break;
    }

    /// <summary>
    /// Shows the slot again after equipment was put on, taken off or made.
    /// </summary>
    public void RefreshEquip()
    {
        RefreshDataBind();
        if (ViewEquMakeListLogic.instance != null)
        {
            ViewEquMakeListLogic.instance.RefreshEquip();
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
        instance = null;
    }
}
