/*
 * A list cell for a push-notification entry. It binds the description and name texts by key and
 * holds the Pushnotification it displays, for use by its toggle buttons.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewMessageNotificationCellMapper : ListViewCell
{
    [UIBindAttribute("news_info")]
    public Text desc = null;
    [UIBindAttribute("news_name")]
    public Text news_name = null;

    public Pushnotification pushNotification;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch(dataBind.key)
        {
            case "btn_on":
            case "btn_off":
                // Both the on and the off button set this cell as
                // ANotificationManager.currentMapper when clicked. Keys other than these two get
                // no listener.
                button.onClick.AddListener(() =>
                {
                    ANotificationManager.currentMapper = this;
                });
                break;
            default:
                break;
        }
    }
}
