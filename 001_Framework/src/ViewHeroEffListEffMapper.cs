/*
 * Binds the name and value texts of an effect child row, which the effect list adapter fills.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewHeroEffListEffMapper : ListViewCell
{
    [UIBind("project_name")]
    public Text project_name;
    [UIBind("project_num")]
    public Text num;
    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
}
