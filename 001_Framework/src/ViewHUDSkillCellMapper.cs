using System;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One city skill in the HUD skill list (ViewHUDSkillCellAdapter): icon, name, power fill, lock, cool-down timer and selection.
/// </summary>
public class ViewHUDSkillCellMapper : ListViewCell
{
    [UIBind("skill_icon")]
    public MyImage icon;
    [UIBind("skill_name")]
    public new Text name;
    [UIBind("skill_cd")]
    public MyImage CD;
    [UIBind("panel_select")]
    public GameObject panelSelect;
    [UIBind("panel_lock")]
    public GameObject panelLock;
    [UIBind("panel_timer")]
    public GameObject panelTimer;
    [UIBind("time")]
    public Text timer;
    [UIBind("btn_cell")]
    public Button cellBtn;

    //undoes what the adapter hooked on a timer for this cell
    public Action onDestroyAction;

    protected override bool IsBindOnAwake
    {
        get { return true; }
    }

    protected override bool IsBindOverrited
    {
        get { return false; }
    }

    public override void Destroy()
    {
        if (onDestroyAction != null)
        {
            onDestroyAction();
            onDestroyAction = null;
        }
    }
}
