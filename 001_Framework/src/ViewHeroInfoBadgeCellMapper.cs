/*
 * Badge cell pairing a bound icon image with a particle object that the honor adapter toggles per
 * medal.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewHeroInfoBadgeCellMapper : ListViewCell
{
    [UIBind("badge_cell")]
    public MyImage icon;
    [UIBind("badge_tx")]
    public GameObject particles;
    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
}
