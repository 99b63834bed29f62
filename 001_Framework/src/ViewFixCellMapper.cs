/*
 * Binds the property name and value texts of a list cell by UIBind key, and keeps the most
 * recently started cell in a static instance.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewFixCellMapper : ListViewCell
{
	public static ViewFixCellMapper instance;

	[UIBind("txt_attributes")]
	public Text propertyName;

	[UIBind("attribute_info")]
	public Text propertyValue;

	protected override bool IsBindOverrited
	{
		get
		{
			return false;
		}
	}

	public override void StartBegin()
	{
		ViewFixCellMapper.instance = this;
	}
}
