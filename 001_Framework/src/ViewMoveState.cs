/// <summary>
/// Data-bind view that keeps a static reference to its live instance, set on start or spawn and
/// cleared on despawn; binding is not overridden.
/// </summary>
public class ViewMoveState : UIViewDataBind
{
	public static ViewMoveState instance;

	protected override bool IsBindOverrited
	{
		get
		{
			return false;
		}
	}

	public override void StartBegin()
	{
		ViewMoveState.instance = this;
	}

	public override void OnSpawn()
	{
		ViewMoveState.instance = this;
		base.OnSpawn();
	}

	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		ViewMoveState.instance = null;
	}
}
