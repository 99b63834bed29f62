/*
 * Cell with a single text, bound by the key trap_num, for a trap count.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;

public class ViewForceDetailTrapsMapper : ListViewCell
{
	protected override bool IsBindOverrited {
		get { return false; }
	}

	[UIBindAttribute("trap_num")]
	public Text trapCount;
}
