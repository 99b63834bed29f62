/*
 * A list cell for a kingdom rank group header. Its Bind method looks up each bound element by key
 * and keeps it in a field: the rank icon, the name, the count, the open and close arrows, and the
 * official and slave marker objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewKingdomTitleCell:ListViewCell
{
    public MyImage titleIcon;
    public Text titleName;
    public Text titleCount;
    public GameObject open, close, officialIcon, slaveIcon;  //展开标记

    /// <summary>
    /// Keys that are not listed leave their field unchanged.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "class_icon":
                titleIcon = dataBind.GetComponent<MyImage>();
                break;
            case "class_name":
                titleName = dataBind.GetComponent<Text>();
                break;
            case "icon_official":
                officialIcon = dataBind.gameObject;
                break;
            case "icon_slave":
                slaveIcon = dataBind.gameObject;
                break;
            case "class_num":
                titleCount = dataBind.GetComponent<Text>();
                break;
            case "arrow_open":
                open = dataBind.gameObject;
                break;
            case "arrow_close":
                close = dataBind.gameObject;
                break;
        }
        yield break;
    }

}
