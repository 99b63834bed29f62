/*
 * Data-bind view whose Bind binds no keys and returns right away.
 */
using Framework;

public class ViewMoveConfirm : UIViewDataBind
{
	public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
	{
		yield break;
	}
}
