/*
 * Fills list cells like the plain property adapter but adds a change marker: GetCount reports
 * propertyList's size, and FillItemData writes row cellindex into the cell's labels and toggles
 * its green and red arrow objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;

public class ViewSoldierSkillLearnAdapter : ListViewAdapter
{
    List<ArmyProperty> propertyList = new List<ArmyProperty>();

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewSoldierPropertyCellMapper mapper = item.GetComponent<ViewSoldierPropertyCellMapper>();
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
        // An empty value hides both arrows, so neither is left over from whatever the cell showed
        // before.
        if (propertyList[cellindex].property == "")
        {
            mapper.propertyValue.text = "";
            mapper.panelGreen.SetActive(false);
            mapper.panelRed.SetActive(false);
        }
        else
        {
            if (propertyList[cellindex].propertyType == 1)
            {
                mapper.propertyValue.text = propertyList[cellindex].property;
                // extraPropertyType picks the marker: 1 shows green with extraProperty in the
                // increase label, 2 shows red with it in the decrease label, and 3 shows neither;
                // other values leave the arrows and labels as they were.
                if (propertyList[cellindex].extraPropertyType == 1)
                {
                    mapper.panelGreen.SetActive(true);
                    mapper.panelRed.SetActive(false);
                    mapper.propertyExtraValue.text = propertyList[cellindex].extraProperty;
                }
                else if (propertyList[cellindex].extraPropertyType == 2)
                {
                    // For example, a row with property "120", propertyType 1, extraProperty "-5"
                    // and extraPropertyType 2 shows 120, the red arrow and -5.
                    mapper.panelGreen.SetActive(false);
                    mapper.panelRed.SetActive(true);
                    mapper.propertyDecreaseValue.text = propertyList[cellindex].extraProperty;
                }
                else if (propertyList[cellindex].extraPropertyType == 3)
                {
                    mapper.panelGreen.SetActive(false);
                    mapper.panelRed.SetActive(false);
                }
            }
            else if (propertyList[cellindex].propertyType == 2)
            {
                // Formatted values never show an arrow, whatever extraPropertyType holds.
                mapper.panelGreen.SetActive(false);
                mapper.panelRed.SetActive(false);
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
