/*
 * One purchase record row. buyTime is bound through its UIBind attribute, and buyInfo is captured
 * in FormatString when the "text_record" key is seen; the adapter writes both.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewUnionBuyRecordMapper : ListViewCell
{
    public Text buyInfo;
    [UIBind("time_record")]
    public Text buyTime;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Captures buyInfo as a side effect and returns string.Empty for every key.
    /// </summary>
    public override string FormatString(DataBind databind)
    {
        switch (databind.key)
        {
            case "text_record":
                buyInfo = databind.GetComponent<Text>();
                break;
        }
        return string.Empty;
    }
}
