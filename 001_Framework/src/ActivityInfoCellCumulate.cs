/*
 * Holds the text and avatar widgets of a list cell. Bind stores the component found on each
 * DataBind into the field that matches its key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using UnityEngine.UI;

public class ActivityInfoCellCumulate : ListViewCell
{
    public Text desc1;
    public Text score;
    public Text desc2;
    public Text desc3;
    public Framework.MyImage avatar;

    public override void StartBegin()
    {

    }

    /// <summary>
    /// Keys that match no case are ignored. The method yields no values, so the enumerator finishes
    /// on its first step.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "avatar":
                avatar = dataBind.GetComponent<Framework.MyImage>();
                break;

            case "text_mypoint":
                desc1 = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;

            case "num_mypoint":
                score = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;

            case "text_myranking":
                desc2 = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;

            case "num_myranking":
                desc3 = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
        }
        yield break;
    }
}
