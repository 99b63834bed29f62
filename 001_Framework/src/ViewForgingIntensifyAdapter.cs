/*
 * Fills list cells with name and value text from two static lists shared by every adapter
 * instance. The cell count follows nameList, so valueList needs at least as many entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;
using UnityEngine.UI;

public class ViewForgingIntensifyAdapter : ListDataAdapter
{
    public static List<string> nameList = new List<string>();
    public static List<string> valueList = new List<string>();

    public override void Initialize()
    {
    }

    public override void FillItemData(GameObject item, int cellindex)
    {
        var itemMapper = item.GetComponent<ViewForgingIntensifyCellMapper>();
        // Cells whose mapper lacks either text field are skipped and keep their old text.
        if( itemMapper.propertyName == null || itemMapper.propertyValue == null)
        {
            ADebug.Log("some component is miss");
            return;
        }
        itemMapper.propertyName.text = nameList[cellindex];
        itemMapper.propertyValue.text = valueList[cellindex];

    }
         
    public override int GetCount()
    {
        return nameList.Count;
    }
}
