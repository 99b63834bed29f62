/*
 * A title cell for a server-area group. Bind stores the two arrow objects and the area title text
 * by key so other code can toggle and label the group. Bind ends without yielding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewAccountManaSerListTitleMapper : Framework.ListViewCell
{
    public GameObject close;
    public GameObject open;
    public Text title_serverarea;
    
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "arrow_close":
                open = dataBind.gameObject;
                break;
            case "arrow_open":
                close = dataBind.gameObject;
                break;
            case "btn_class":
                break;
            case "title_serverarea":
                // The title text is kept so the list code can write the area name into it.
                title_serverarea = dataBind.GetComponent<Text>();
                break;
            default:
                break;
        }
        yield break;
    }
}
