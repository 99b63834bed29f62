/*
 * Fills one resource-output row: the info's type picks a localized label key and colour, and the
 * four amounts are written as text.
 */
using UnityEngine;
using UnityEngine.UI;

//单行 地域产出
public class ResOutInfoCellView : UIViewDataBind
{
    [UIBindAttribute("name"), HideInInspector]
    public Text _NameText;
    [UIBindAttribute("food"), HideInInspector]
    public Text _FoodText;
    [UIBindAttribute("metal"), HideInInspector]
    public Text _MetalText;
    [UIBindAttribute("oil"), HideInInspector]
    public Text _OilText;
    [UIBindAttribute("alloy"), HideInInspector]
    public Text _AlloyText;

    public void UpdateUI(ResOutInfo info)
    {
        // White is the default colour, and an empty key is used for any type not listed below.
        Color color = Color.white;
        string typeText = string.Empty;
        // Types 0 to 4 are output sources and upkeep, shown in white. Type 5 is the total row, and
        // every text in it turns gold (255, 192, 0).
        switch (info.Type)
        {
            case 0:
                typeText = "territory_yield_tips";
                break;
            case 1:
                typeText = "building_yield_tips";
                break;
            case 2:
                typeText = "alliance_yield_tips";
                break;
            case 3:
                typeText = "city_yield_tips";
                break;
            case 4:
                typeText = "maintain_consume_tips";
                break;
            case 5:
                color = new Color(255 / 255.0f, 192 / 255.0f, 0 / 255.0f);
                typeText = "text_TotalOutput";
                break;
        }

        // The colour is set on each text every time, because a reused row may have been the gold
        // total row before.
        _FoodText.color = color;
        _FoodText.text = info.Food.ToString();

        _MetalText.color = color;
        _MetalText.text = info.Metal.ToString();

        _OilText.color = color;
        _OilText.text = info.Oil.ToString();

        _AlloyText.color = color;
        _AlloyText.text = info.Alloy.ToString();

        _NameText.color = color;
        _NameText.text = RedAlertTools.GetStringContentSafe(typeText);
    }
}
