using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

/// <summary>
/// 王国界面的奴隶（囚犯）行：一行最多 4 个职位，显示职位名与任职玩家
/// </summary>
public class ViewKingdomSlaveCell : ListViewCell
{
    //  本行的职位 id（Governmentpost）
    public List<string> slaveNames = new List<string>();
    public Text[] postNames = new Text[4];
    public Text[] playerNames = new Text[4];
    public GameObject[] posts = new GameObject[4];

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        for (int i = 0; i < 4; i++)
        {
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
            bool has = i < slaveNames.Count && !string.IsNullOrEmpty(slaveNames[i]);
            if (posts[i] != null)
            {
                posts[i].SetActive(has);
            }
            if (!has)
            {
                continue;
            }
            Governmentpost post = ADataAtlasManager.GetDataWithTypeById<Governmentpost>(slaveNames[i]);
            if (postNames[i] != null)
            {
                SoldierHelper.SetI18NName(postNames[i], post != null ? post.name : slaveNames[i]);
            }
            string holder = "";
            foreach (KingdomMember member in ViewKingdomLogic.kingdom.slaves)
            {
                if (member.fixedID == slaveNames[i])
                {
                    holder = member.playerName;
                    break;
                }
            }
            if (playerNames[i] != null)
            {
                SoldierHelper.SetName(playerNames[i], holder);
            }
        }
        slaveNames.Clear();
    }
}
