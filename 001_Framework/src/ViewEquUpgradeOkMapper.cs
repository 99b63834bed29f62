/*
 * List cell holding three bound texts, a property name and its value before and after, with
 * IsBindOverrited returning false.
 */
using Framework;

using UnityEngine;
using UnityEngine.UI;


public class ViewEquUpgradeOkMapper : ListViewCell
{
	[UIBind("text_property")]
	public Text propertyName;

	[UIBind("data_propertybefore")]
	public Text valueBefore;

	[UIBind("data_propertyafter")]
	public Text valueAfter;

	protected override bool IsBindOverrited
	{
		get
		{
			return false;
		}
	}
}
