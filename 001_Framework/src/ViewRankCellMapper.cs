/*
 * Maps one ranking cell: the name_rank label plus the Rankinglist entry it shows, and a click on
 * btn_rankCell hands that entry to ViewHeroInfoRanwLogic.currentRank.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewRankCellMapper : ListViewCell
{
    [UIBindAttribute("name_rank")]
    public Text rankName;
    public Rankinglist rankList;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_rankCell":
                button.onClick.AddListener(delegate
                {
                    // rankList is read at click time, so the entry most recently assigned to this
                    // cell is the one passed on.
                    ViewHeroInfoRanwLogic.currentRank = this.rankList;
                });
                break;
        }
    }
}
