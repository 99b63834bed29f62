/*
 * A row in the account-choice dialog's list. Bind keeps the text fields and head image by key.
 * FillData writes one account's city level, name, fight info, server name and head icon into them.
 * FillData dereferences all five fields, so it must run after every key has been bound.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;

public class ViewAccountScheduleCellMapper : ListViewCell
{
    public MyImage icon;
    public Text playerName, cityLevel, fightInfo, severName;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "info_castle_level":
                cityLevel = dataBind.GetComponent<Text>();
                break;
            case "info_fight_name":
                fightInfo = dataBind.GetComponent<Text>();
                break;
            case "info_player_name":
                playerName = dataBind.GetComponent<Text>();
                break;
            case "info_server_name":
                severName = dataBind.GetComponent<Text>();
                break;
            case "Panel_roleinfo":
                break;
            case "player_head":
                icon = dataBind.GetComponent<MyImage>();
                break;
            default:
                break;
        }
        yield break;
    }
    /// <summary>
    /// Numbers are shown with ToString; the head image is resolved from info.icon by the helper.
    /// </summary>
    public void FillData(AcconutInfo info)
    {
        cityLevel.text = info.cityLevel.ToString();
        playerName.text = info.playerName;
        fightInfo.text = info.fightInfo.ToString();
        severName.text = info.serverName;
        ZaldeVexTools.GetHeadIcon(icon, info.icon);
    }
}
