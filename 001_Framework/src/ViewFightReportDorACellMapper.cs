/*
 * Binds a fight report cell's attack and defense panels, texts and images to keyed children
 * through attributes. IsBindOverrited returns false, as in the other cells.
 */
using UnityEngine.UI;
using UnityEngine;
using Framework;
public class ViewFightReportDorACellMapper : ListViewCell {
    [UIBindAttribute("panel_attack")]
    public GameObject panelAttack;
    [UIBindAttribute("panel_defense")]
    public GameObject panelDefense;

    [UIBindAttribute("text_attack")]
    public Text attackText;
    [UIBindAttribute("text_defense")]
    public Text defenseText;
    [UIBindAttribute("attackPic")]
    public Image attackSprite;
    [UIBindAttribute("defensePic")]
    public Image defenseSprite;

    protected override bool IsBindOverrited {
        get { return false; }
    }
}
