/*
 * Holds the bound widgets of one head-picker cell and the numeric head id the list adapter
 * assigns, so the cell's click handler knows which head was picked.
 */
#region

using Framework;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class ViewChangeHeadCellMapper : ListViewCell {
    public byte id;
    [UIBindAttribute("hero_pic")] public Image icon;
    [UIBindAttribute("heroPicSelect")] public Button selectBtn;

    [UIBindAttribute("select")] public GameObject select;

    protected override bool IsBindOverrited {
        get { return false; }
    }
}
