/*
 * Binds widgets in the union mine mapping view by key and wires its buttons. The "addTeam2" button
 * opens the expedition confirmation as a union collect with all other arguments null. The
 * "btn_retreat" entry only stores its Button.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewUnionSuperMineMapper:UIViewDataBind{

	protected override bool IsBindOverrited {
		get {
			return false;
		}
	}

    [UIBindAttribute("panel_addTeam")]
    public GameObject addPanel;

    [UIBindAttribute("panel_addTeam")]
    public Button addButton;

    [UIBindAttribute("panel_work")]
    public GameObject workPanel;

    [UIBindAttribute("player_icon")]
    public MyImage icon;

    [UIBindAttribute("player_name")]
    public Text player_name;

    [UIBindAttribute("troop_nmb")]
    public Text troop_nmb;

    public Button retreatButton;

	public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button)
	{
		switch (dataBind.key) {
		case "addTeam2":
			button.onClick.AddListener (() =>
				{
					ViewConfirmExpeditionLogic.SetExpeditionType(ViewConfirmExpeditionLogic.ExpeditionType.Expedition_UnionCollect, null, null, null);
				}
			);
			break;
        case "btn_retreat":
                {
                    // Only the reference is kept; this class attaches no click handler to the
                    // retreat button.
                    retreatButton = dataBind.GetComponent<Button>();
                }
                break;
        default:
			break;
		}
	}
}
