/*
 * Fills each ViewFixCellMapper cell with the name and value of one ArmyProperty from propertyList,
 * and reports the list's size as the cell count.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;

public class ViewFixCellAdapter : ListViewAdapter
{
	private List<ArmyProperty> propertyList = new List<ArmyProperty>();

	public override void FillItemData(GameObject item, int cellindex)
	{
		ViewFixCellMapper component = item.GetComponent<ViewFixCellMapper>();
		// A cell lacking either text is left untouched. An empty name clears the text, and any
		// other name is localized.
		if (!(component.propertyName == null) && !(component.propertyValue == null))
		{
			if (this.propertyList[cellindex].propertyName == "")
			{
				component.propertyName.text = "";
			}
			else
			{
				component.propertyName.text = RedAlertTools.GetStringContentSafe(this.propertyList[cellindex].propertyName);
			}
			// An empty value clears the text, type 1 is shown raw and type 2 is localized. Any
			// other type keeps the previous text, which may belong to an earlier cell.
			if (this.propertyList[cellindex].property == "")
			{
				component.propertyValue.text = "";
			}
			else if (this.propertyList[cellindex].propertyType == 1)
			{
				component.propertyValue.text = this.propertyList[cellindex].property;
			}
			else if (this.propertyList[cellindex].propertyType == 2)
			{
				component.propertyValue.text = RedAlertTools.GetStringContentSafe(this.propertyList[cellindex].property);
			}
		}
	}

	public override int GetCount()
	{
		return this.propertyList.Count;
	}

	public override void Initialize()
	{
	}
}
