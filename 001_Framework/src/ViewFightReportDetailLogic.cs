using UnityEngine;
using System.Collections.Generic;
using Framework;

public class ViewFightReportDetailLogic : UIViewDataBind
{
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "title_fight":
                break;
            case "report_list":
                break;
            case "pic_win":
                break;
            case "pic_fail":
                break;
        }
        yield break;
    }
}
