/*
 * A notification view whose Bind recognises the "ListView" and "Panel_goldbtn" keys but does
 * nothing for them or for any other key.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewMessageNotificationLogic : UIViewDataBind
{
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "ListView":
                break;
            case "Panel_goldbtn":
                break;
        }   
        yield break;
    }
}
