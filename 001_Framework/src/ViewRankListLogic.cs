/*
 * Fills a ranking view's bound text fields from static state on ViewHeroInfoRanwLogic, which must
 * be set before Bind runs: the player's own rank in the current ranking and that ranking's title.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// View rank list logic.
/// </summary>
public class ViewRankListLogic : UIViewDataBind
{

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "num_myRanking"://我的排名

                // Type 1 reads rankInfo and type 2 reads unionRankInfo; any other type leaves the
                // text unchanged. A rank of 0 shows the Not_available string instead.
                if (ViewHeroInfoRanwLogic.currentRank.type == 1)
                {
                    dataBind.Text.text = ViewHeroInfoRanwLogic.rankInfo.myRank != 0 ? ViewHeroInfoRanwLogic.rankInfo.myRank.ToString() : ADataAtlasManager.GetDataWithTypeById<Stringcontent>("Not_available").content;
                }
                else if (ViewHeroInfoRanwLogic.currentRank.type == 2)
                {
                    dataBind.Text.text = ViewHeroInfoRanwLogic.unionRankInfo.myRank == 0 ? ADataAtlasManager.GetDataWithTypeById<Stringcontent>("Not_available").content : ViewHeroInfoRanwLogic.unionRankInfo.myRank.ToString();
                }

                break;
            case "text_fight":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(ViewHeroInfoRanwLogic.currentRank.title);

                break;
            default:
                break;
        }
        yield break;

    }
}
