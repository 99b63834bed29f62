/*
 * One language-list cell. Its fields bind by UI key, and the "language_cell" button is stored and
 * made to copy the cell's language into ViewGameSettingLogic.clickLanguage on click.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewLanguageListCellMapper : ListViewCell
{
    [UIBind("banner_icon")]
    public Image icon;

    [UIBind("language_name")]
    public Text language_name;

    [UIBind("Panel_select")]
    public GameObject selectPanel;

    public SystemLanguage language;

    public Button btn;

    protected override bool IsBindOverrited { get { return false; } }
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "language_cell":
                {
                    btn = button;
                    // The lambda reads this.language when clicked, so it uses the value
                    // FillItemData set last.
                    button.onClick.AddListener(() => { ViewGameSettingLogic.clickLanguage = this.language; });
                    break;
                }
        }
    }
}
