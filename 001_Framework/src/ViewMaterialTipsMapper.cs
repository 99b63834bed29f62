/*
 * A list cell that binds a material name text and a time text by key, with IsBindOverrited
 * returning false.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewMaterialTipsMapper : ListViewCell
{
    [UIBindAttribute("tips_materialName")]
    public Text tips_materialName = null;
    [UIBindAttribute("tips_time")]
    public Text time = null;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
}
