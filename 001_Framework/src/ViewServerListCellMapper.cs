/*
 * Gathers the widgets of one server-list cell (panels, state markers, images, texts and a select
 * button), and UIBindAttribute ties each one to a named child object. It is a ListViewCell whose
 * IsBindOverrited returns false, and the class sets none of these values itself.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewServerListCellMapper : ListViewCell
{
	public string serverIndex;
  protected override bool IsBindOverrited
  {
    get
    {
      return false;
    }
  }

  [UIBindAttribute("Panel_me")]
    public GameObject panelMe;

  [UIBindAttribute("panel_alliancegroup")]
    public GameObject panelAlliance;

  [UIBindAttribute("state_red")]
    public GameObject panelStateRed;

  [UIBindAttribute("state_green")]
    public GameObject panelStateGreen;

  [UIBindAttribute("Panel_new")]
    public GameObject panelNew;

  [UIBindAttribute("banner")]
    public MyImage banner;

  [UIBindAttribute("serverIcon")]
    public MyImage serverIcon;

  [UIBindAttribute("server_id")]
    public Text serverId;

  [UIBindAttribute("server_name")]
    public Text serverName;

  [UIBindAttribute("text_rule_alliance")]
    public Text allianceName;

  [UIBindAttribute("leader_name")]
    public Text leaderName;

  [UIBindAttribute("text_safeguard_time")]
    public Text protectTimer;

  [UIBindAttribute("btn_serverbuild")]
    public Button selectServerBtn;
}
