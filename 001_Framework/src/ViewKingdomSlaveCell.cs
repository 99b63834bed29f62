/*
 * A slave row: its post ids are held in slaveNames, and the holders of those posts are looked up
 * in the kingdom's slaves list.
 */
using System.Collections.Generic;

/// <summary>
/// 王国界面的奴隶（囚犯）行
/// </summary>
public class ViewKingdomSlaveCell : ViewKingdomPostCell
{
    //  本行的职位 id（Governmentpost）
    public List<string> slaveNames = new List<string>();

    protected override List<string> PostIds
    {
        get { return slaveNames; }
    }

    protected override List<KingdomMember> Members
    {
        get { return ViewKingdomLogic.kingdom.slaves; }
    }
}
