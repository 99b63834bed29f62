/*
 * Holds references to the parts of one row in the soldier list; each field is tagged with a bind
 * key naming its element. It also carries the troop's id and cell index. When a cell is chosen,
 * ViewSelectSoldiersAdapter reads troopFixedId and the troopNumbers text.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewSelectSoldiersMapper : ListViewCell
{
    [UIBindAttribute("soldier_icon")]
    public MyImage troopIcon;
    [UIBindAttribute("icon_soldiertag")]
    public MyImage armyType;

    [UIBindAttribute("soldier_levelBg")]
    public GameObject troopLvBg;
    [UIBindAttribute("soldier_level1")]
    public MyImage troopLevelIcon1;
    [UIBindAttribute("soldier_level2")]
    public MyImage troopLevelIcon2;
    [UIBindAttribute("soldier_level3")]
    public MyImage troopLevelIcon3;

    [UIBindAttribute("attackRange")]
    public MyImage troopAttackRange;

    [UIBindAttribute("nameBg")]
    public MyImage troopBackground;
    [UIBindAttribute("soldier_name")]
    public Text troopName;
    /// <summary>
    /// The adapter parses this text as the troop count, so it must show a plain integer.
    /// </summary>
    [UIBindAttribute("soldier_num")]
    public Text troopNumbers;
    [UIBindAttribute("soldier_select")]
    public GameObject troopSelect;
    [UIBindAttribute("btn_select")]
    public Transform troopButton;

    /// <summary>
    /// Used as the key in the owning view's expeditionSoldiersDic and compared against
    /// previousSoldier's id.
    /// </summary>
    public string troopFixedId;
    public int troopCellIndex;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }


} // class ViewSelectSoldiersMapper
