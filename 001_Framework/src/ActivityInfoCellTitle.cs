/*
 * Records the title and description text widgets of a heading cell as their keys arrive in Bind.
 * Other keys are ignored, and the texts are not set here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Framework;
/// <summary>
/// 玩法介绍大标题
/// </summary>
public class ActivityInfoCellTitle : Framework.ListViewCell
{
    public Text title;
    public Text desc;
    

    public override IEnumerator<float> Bind(DataBind dataBind)
    {     
        switch (dataBind.key)
        {
            case "text_title":
                title = dataBind.GetComponent<Text>();
                break;
            case "text_desc":
                desc = dataBind.GetComponent<Text>();
                break;
        }

        yield break;
    }
}
