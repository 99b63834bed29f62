/*
 * Keeps a static handle to the live join-union confirmation view. It is set in Awake and OnSpawn
 * and cleared in OnDeSpawn, so Instance is null while no spawned view exists.
 */
using UnityEngine;
using Framework;

public class ViewConfirmJoinUnionLogic : UIViewDataBind
{
    static public ViewConfirmJoinUnionLogic Instance { get { return instance; } }

    static private ViewConfirmJoinUnionLogic instance = null;

    private ViewConfirmJoinUnionLogic() { }

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }
    protected override bool IsBindOverrited
    {
        get
        {
            return false;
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
