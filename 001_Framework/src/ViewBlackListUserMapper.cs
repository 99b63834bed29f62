/*
 * List cell for a blocked user, whose cancel button records the cell's id as the current user in
 * ViewShieldindUsersLogic.
 */
using UnityEngine.UI;
using Framework;

public class ViewBlackListUserMapper : ListViewCell {
    [UIBind("hero_icon")]
    public MyImage icon;
    [UIBind("hero_name")]
    public Text userName;
    [UIBind("alliance_name")]
    public Text unionName;
    public long id;
    protected override bool IsBindOverrited {
        get { return false; }
    }

    public override void BindModule(DataBind dataBind, Button button) {
        switch (dataBind.key) {
        case "btn_cancel":
            // The lambda reads id at click time, so it uses the value the cell holds then.
            button.onClick.AddListener(()=> {
                ViewShieldindUsersLogic.currentUserId = id;
            });
            break;
        }
    }
}
