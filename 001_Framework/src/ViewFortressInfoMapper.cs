/*
 * Exposes a list cell's building icon, amount and level widgets, bound by UIBind keys, for the
 * adapter's rows.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;

public class ViewFortressInfoMapper : ListViewCell
{
    [UIBind("build_icon")]
    public MyImage icon;
    [UIBind("build_amount")]
    public Text amount;
    [UIBind("num_level")]
    public Text level;

    protected override bool IsBindOverrited
    {
        get { return false; }
    }
}
