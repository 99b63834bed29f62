/*
 * Holds one fight earnings list cell's UI parts, each field tied by its UIBind attribute to a key
 * ending in "_1": face value text and panel, name, background, icon and count.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewFightEarningCellMapper : ListViewCell
{
    [UIBind("face_value_1")]
    public Text faceValue;
    [UIBind("item_valuable_1")]
    public GameObject faceValuePanel;
    [UIBind("item_name_1")]
    public Text itemName;
    [UIBind("item_bg_1")]
    public MyImage bg;
    [UIBind("item_icon_1")]
    public MyImage icon;
    [UIBind("item_num_1")]
    public Text num;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
}
