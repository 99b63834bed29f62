/*
 * Maps a fight report list cell's icon image and text, bound from the keys "icon1" and "text_1".
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;

public class ViewFightReportDorBMapper : ListViewCell
{
    [UIBind("icon1")]
    public Image icon;

    [UIBind("text_1")]
    public Text content;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
}
