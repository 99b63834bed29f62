/*
 * Records the four text widgets of a cell that shows two description and score pairs. The left
 * keys fill desc1 and score1, and the right keys fill desc2 and score2. Unknown keys are ignored,
 * and no text is written here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Framework;

/// <summary>
/// 玩法介绍方形按钮
/// </summary>
public class ActivityInfoCellScoreType : Framework.ListViewCell
{
    
    public Text desc1;
    public Text score1;
    public Text desc2;
    public Text score2;
   
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "text_nameleft":
                desc1 = dataBind.GetComponent<Text>();
                break;
            case "text_nameright":
                desc2 = dataBind.GetComponent<Text>();
                break;
            case "text_numleft":
                score1 = dataBind.GetComponent<Text>();
                break;
            case "text_numright":
                score2 = dataBind.GetComponent<Text>();
                break;
        }
        yield break;
    }
}
