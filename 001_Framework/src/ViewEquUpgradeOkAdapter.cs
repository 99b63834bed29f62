/*
 * Fills the rows of a UI list that compares an item's buff values before and after an upgrade. The
 * row count and data come from the static lists currentEquipBuff and oldEquipBuff on
 * ViewEquUpgradeOkLogic. Those lists must be filled before the list asks for rows, and they are
 * paired by index. Each row shows the buff name, the old value and a signed change. When the old
 * list has no entry at that index, the row shows the current value in green instead. MultiEqupInfo
 * pairs a GameItem with its Equip record.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using System;


public class MultiEqupInfo
{
    public GameItem netInfo;
    public Equip fixedInfo;

    public MultiEqupInfo(GameItem netInfo,Equip fixedInfo)
    {
        this.netInfo = netInfo;
        this.fixedInfo = fixedInfo;
    }
    
}

public class ViewEquUpgradeOkAdapter : ListDataAdapter {

    /// <summary>
    /// Set by the first row that gets filled. The colors read from that row become the defaults
    /// restored on every later fill.
    /// </summary>
    private bool defaultColorsSaved;
    private Color defaultBeforeColor;
    private Color defaultAfterColor;
	
	public override void Initialize() {
		
	}
	
	public override int GetCount() {
        return ViewEquUpgradeOkLogic.currentEquipBuff.Count;
	}
	
	/// <summary>
	/// Colors and the visibility of the change label are reset before branching because row objects
	/// may be reused. Without the reset, a red, green or hidden state from an earlier row would
	/// carry over.
	/// </summary>
	public override void FillItemData(GameObject item, int cellindex) {
        ViewEquUpgradeOkMapper viewEquUpgradeOkMapper = item.GetComponent<ViewEquUpgradeOkMapper>();
        if (viewEquUpgradeOkMapper.propertyName == null || viewEquUpgradeOkMapper.valueBefore == null)
        {
            ADebug.Log("some component is miss");
            return;
        }
        if (!defaultColorsSaved)
        {
            defaultBeforeColor = viewEquUpgradeOkMapper.valueBefore.color;
            defaultAfterColor = viewEquUpgradeOkMapper.valueAfter.color;
            defaultColorsSaved = true;
        }
        viewEquUpgradeOkMapper.valueBefore.color = defaultBeforeColor;
        viewEquUpgradeOkMapper.valueAfter.color = defaultAfterColor;
        viewEquUpgradeOkMapper.valueAfter.gameObject.SetActive(true);
        Buff buff=ADataAtlasManager.GetDataWithTypeById<Buff>(ViewEquUpgradeOkLogic.currentEquipBuff[cellindex].id);
        viewEquUpgradeOkMapper.propertyName.text = ZaldeVexTools.GetStringContentFormat(buff.buffName);
        float result;
        // Type 0 effects are shown as percentages with two decimals. For example, old "0.1" and
        // current "0.15" give a result of 0.05, which is shown with a leading "+".
        if (buff.buffdatatype == 0)
        {

            if (cellindex < ViewEquUpgradeOkLogic.oldEquipBuff.Count)
            {
                viewEquUpgradeOkMapper.valueBefore.text = ZaldeVexTools.FloatToPercentString(float.Parse(ViewEquUpgradeOkLogic.oldEquipBuff[cellindex].effect), 2);
                result = float.Parse(ViewEquUpgradeOkLogic.currentEquipBuff[cellindex].effect) - float.Parse(ViewEquUpgradeOkLogic.oldEquipBuff[cellindex].effect);
                if (result < 0)
                {
                    viewEquUpgradeOkMapper.valueAfter.color = Color.red;
                    viewEquUpgradeOkMapper.valueAfter.text = ZaldeVexTools.FloatToPercentString(result, 2);
                }
                else if (result > 0)
                {
                    viewEquUpgradeOkMapper.valueAfter.text = "+" + ZaldeVexTools.FloatToPercentString(result, 2);
                }
                else if (result == 0)
                {

                    // When the value did not change, the change label is hidden entirely.
                    viewEquUpgradeOkMapper.valueAfter.gameObject.SetActive(false);
                }
            }

            else
            {
                // An index past the end of the old list means the buff is new after the upgrade.
                // Its current value is shown in green and no change label is shown.
                viewEquUpgradeOkMapper.valueBefore.text = ZaldeVexTools.FloatToPercentString(float.Parse(ViewEquUpgradeOkLogic.currentEquipBuff[cellindex].effect), 2);
                viewEquUpgradeOkMapper.valueBefore.color = Color.green;
                viewEquUpgradeOkMapper.valueAfter.gameObject.SetActive(false);
            }
        }

        //buff类型不是0
        else
        {
            // Other types show the raw effect strings. Here a zero change falls into the else
            // branch and is shown as "+0".
            if (cellindex < ViewEquUpgradeOkLogic.oldEquipBuff.Count)
            {
                viewEquUpgradeOkMapper.valueBefore.text = ViewEquUpgradeOkLogic.oldEquipBuff[cellindex].effect;
                result = float.Parse(ViewEquUpgradeOkLogic.currentEquipBuff[cellindex].effect) - float.Parse(ViewEquUpgradeOkLogic.oldEquipBuff[cellindex].effect);
                if (result < 0)
                {
                    viewEquUpgradeOkMapper.valueAfter.color = Color.red;
                    viewEquUpgradeOkMapper.valueAfter.text =result.ToString();
                }
                else
                {
                    viewEquUpgradeOkMapper.valueAfter.text = "+"+result.ToString();
                }
            }
            else
            {
                viewEquUpgradeOkMapper.valueBefore.text = ViewEquUpgradeOkLogic.currentEquipBuff[cellindex].effect;
                viewEquUpgradeOkMapper.valueBefore.color = Color.green;
                viewEquUpgradeOkMapper.valueAfter.gameObject.SetActive(false);
            }
        }
	}
	
}
