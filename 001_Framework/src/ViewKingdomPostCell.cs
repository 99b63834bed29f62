/*
 * Lays out one kingdom row of up to four posts. Bind collects the post, post-name and player-name
 * widgets by key suffixes 1 to 4. FillCell then shows a slot only when its post id is set, names
 * the post from the Governmentpost table, and names the first member whose fixedID matches.
 * Subclasses supply the post ids and the member list. FillCell empties the id list afterwards, so
 * the list must be refilled before each call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

/// <summary>
/// 王国界面的职位行（官员行、奴隶行）：一行最多 4 个职位，显示职位名与任职玩家
/// </summary>
public abstract class ViewKingdomPostCell : ListViewCell
{
    /// <summary>
    /// 本行的职位 id（Governmentpost）
    /// </summary>
    protected abstract List<string> PostIds { get; }

    /// <summary>
    /// 担任这些职位的玩家
    /// </summary>
    protected abstract List<KingdomMember> Members { get; }

    public Text[] postNames = new Text[4];
    public Text[] playerNames = new Text[4];
    public GameObject[] posts = new GameObject[4];

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        for (int i = 0; i < 4; i++)
        {
            // Keys are one-based: post_1 goes to slot 0.
            if (dataBind.key == "post_" + (i + 1))
            {
                posts[i] = dataBind.gameObject;
            }
            else if (dataBind.key == "post_name_" + (i + 1))
            {
                postNames[i] = dataBind.GetComponent<Text>();
            }
            else if (dataBind.key == "player_name_" + (i + 1))
            {
                playerNames[i] = dataBind.GetComponent<Text>();
            }
        }
        yield break;
    }

    public void FillCell()
    {
        for (int i = 0; i < 4; i++)
        {
            bool has = i < PostIds.Count && !string.IsNullOrEmpty(PostIds[i]);
            if (posts[i] != null)
            {
                posts[i].SetActive(has);
            }
            if (!has)
            {
                continue;
            }
            Governmentpost post = ADataAtlasManager.GetDataWithTypeById<Governmentpost>(PostIds[i]);
            if (postNames[i] != null)
            {
                // A post id that is missing from the table is shown as the raw id.
                SoldierHelper.SetI18NName(postNames[i], post != null ? post.name : PostIds[i]);
            }
            string holder = "";
            foreach (KingdomMember member in Members)
            {
                if (member.fixedID == PostIds[i])
                {
                    // Only the first matching member is used; with no match, holder stays an empty
                    // string.
                    holder = member.playerName;
                    break;
                }
            }
            if (playerNames[i] != null)
            {
                SoldierHelper.SetName(playerNames[i], holder);
            }
        }
        PostIds.Clear();
    }
}
