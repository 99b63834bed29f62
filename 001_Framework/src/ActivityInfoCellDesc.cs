/*
 * A list cell that keeps one Text, taken from the DataBind keyed "point_info".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using UnityEngine.UI;

public class ActivityInfoCellDesc : ListViewCell
{
    public Text desc;


    public override void StartBegin()
    {

    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "point_info":
                desc = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;

            // This key is matched but stores nothing, the same as an unknown key.
            case "time_underway":
                break;
        }
        yield break;
    }
}
