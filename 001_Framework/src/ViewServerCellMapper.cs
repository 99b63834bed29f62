/*
 * Holds references to the widgets of one server entry, and UIBindAttribute ties each one to a
 * named child object. ViewServerInfoAdapter.FillItemData fills the texts, turns on the tags and
 * wires the toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewServerCellMapper : UIViewDataBind
{
  protected override bool IsBindOverrited
  {
    get
    {
      return false;
    }
  }

  /// <summary>
  /// FillItemData sets this to the server name, not to its id.
  /// </summary>
  public string serverIndex;

  [UIBindAttribute("server_num")]
    public Text ServerNum;

  [UIBindAttribute("server_name")]
    public Text serverName;

  [UIBindAttribute("tag_new")]
    public GameObject TagNew;

  [UIBindAttribute("tag_sign")]
    public GameObject TagSign;

  [UIBindAttribute("tag_full")]
    public GameObject TagFull;

  [UIBindAttribute("tag_maintain")]
    public GameObject TagMaintain;

  [UIBindAttribute("tag_busy")]
    public GameObject TagBusy;

  [UIBindAttribute("tag_prepare")]
    public GameObject TagPrepare;

  [UIBindAttribute("tag_close")]
    public GameObject TagClose;
    
  [UIBindAttribute("toggle_server")]
    public Toggle toggle;
}
