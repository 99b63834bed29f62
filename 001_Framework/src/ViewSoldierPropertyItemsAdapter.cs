/*
 * Fills list cells with a soldier property's name and value: GetCount reports propertyList's size,
 * and FillItemData writes row cellindex into the cell's ViewSoldierPropertyCellMapper labels,
 * passing non-empty names and type-2 values through ZaldeVexTools.GetStringContentFormat.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;

public class ViewSoldierPropertyItemsAdapter : ListViewAdapter
{
    List<ArmyProperty> propertyList = new List<ArmyProperty>();

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewSoldierPropertyCellMapper mapper = item.GetComponent<ViewSoldierPropertyCellMapper>();

        // A cell missing either label is skipped entirely, so no half-filled row is written.
        if (mapper.propertyName == null || mapper.propertyValue == null)
        {
            return;
        }

        if (propertyList[cellindex].propertyName == "")
        {
            mapper.propertyName.text = "";
        }
        else
        {
            mapper.propertyName.text = ZaldeVexTools.GetStringContentFormat(propertyList[cellindex].propertyName);
        }
        if (propertyList[cellindex].property == "")
        {
            mapper.propertyValue.text = "";
        }
        else
        {
            // Type 1 shows the string as stored and type 2 formats it; any other type leaves the
            // label's earlier text in place.
            if (propertyList[cellindex].propertyType == 1)
            {
                mapper.propertyValue.text = propertyList[cellindex].property;
            }
            else if (propertyList[cellindex].propertyType == 2)
            {
                mapper.propertyValue.text = ZaldeVexTools.GetStringContentFormat(propertyList[cellindex].property);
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
