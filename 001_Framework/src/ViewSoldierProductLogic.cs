using Framework;
using UnityEngine;

/// <summary>
/// The soldier production (training) dialog of a barracks building.
/// </summary>
public class ViewSoldierProductLogic : UIViewDataBind
{
    public static ViewSoldierProductLogic instance;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    /// <summary>
    /// Shows the soldiers' numbers again after a change (e.g. soldiers fired), without starting the dialog anew.
    /// </summary>
    public void RefreshDialogWithoutStartBegin()
    {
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
