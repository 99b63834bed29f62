/*
 * Timestamp cell for the chat list; its Text binds by attribute key.
 */
using UnityEngine.UI;
using Framework;
public class ViewChatTimeCellMapper : ListViewCell {
    [UIBindAttribute("they_content")]
    public Text time;

    protected override bool IsBindOverrited {
        get { return false; }
    }
}
