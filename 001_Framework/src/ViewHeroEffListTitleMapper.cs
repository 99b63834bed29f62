/*
 * Cell exposing one bound title text, with IsBindOverrited returning false.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewHeroEffListTitleMapper : ListViewCell
{
    [UIBind("title")]
    public Text title;
    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
}
