/*
 * Declares a data-bound fight report cell view whose only member returns false for
 * IsBindOverrited.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ViewFightReportCellInfoMapper : UIViewDataBind
{
    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
}
