/*
 * Holds the message data and UI references shared by chat list cells; the subclasses fill these
 * fields from keyed DataBind children and button bindings.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewChatNormalMapper : ListViewCell {
    public ChatInfo.Chat chatInfo;
    public MyImage vipImage;
    public DataBind iconBtn;
    public MyImage icon;
    public Text alliance;
    public Text player_name;
    public Text vipLv;
    public string text;
    public DataBind chatBg;
    public Text time;
    public GameObject play;
    public GameObject stop;
    public GameObject unread;
    public string label;
}
