/*
 * An official row: its post ids are held in officialNames, and the holders of those posts are
 * looked up in the kingdom's officials list.
 */
using System.Collections.Generic;

/// <summary>
/// 王国界面的官员行
/// </summary>
public class ViewKingdomOfficialCell : ViewKingdomPostCell
{
    //  本行的职位 id（Governmentpost）
    public List<string> officialNames = new List<string>();

    protected override List<string> PostIds
    {
        get { return officialNames; }
    }

    protected override List<KingdomMember> Members
    {
        get { return ViewKingdomLogic.kingdom.officials; }
    }
}
