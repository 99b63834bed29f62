/*
 * Shows one territory row, for either a player city or a resource field. UpdateUI resets the four
 * resource icons, writes the coordinates and durability, then passes the row to a type-specific
 * overload. StartBegin wires the coordinate button to a confirmation dialog, which closes two
 * dialogs and moves the world view to the row's tile. The button reads the info stored by the last
 * UpdateUI, so UpdateUI must run before the button can be pressed.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ManorCellView : UIViewDataBind
{
    [UIBindAttribute("icon1"), HideInInspector]
    public MyImage _Icon1;
    [UIBindAttribute("icon2"), HideInInspector]
    public MyImage _Icon2;
    [UIBindAttribute("icon3"), HideInInspector]
    public MyImage _Icon3;
    [UIBindAttribute("icon4"), HideInInspector]
    public MyImage _Icon4;
    [UIBindAttribute("text_name"), HideInInspector]
    public Text _NameText;
    [UIBindAttribute("text_type"), HideInInspector]
    public Text _TypeText;
    [UIBindAttribute("text_coordinate"), HideInInspector]
    public Text _CoordinateText;
    /// <summary>
    /// This binds to the same "text_coordinate" node as _CoordinateText, so tapping the coordinate
    /// text starts the jump.
    /// </summary>
    [UIBindAttribute("text_coordinate"), HideInInspector]
    public Button _CoordinateBtn;
    [UIBindAttribute("text_Durable"), HideInInspector]
    public Text _DurableText;

    /// <summary>
    /// Set by UpdateUI and read only when the jump is confirmed, so a reused cell jumps to whatever
    /// it last showed.
    /// </summary>
    private ManorBaseInfo _Info = null;

    public override void StartBegin()
    {
        base.StartBegin();

        _CoordinateBtn.AddSingleListener(
            () =>
            {
                SecondConfirmView.Create()
                    .SetTipsUseStringContent("")
                    .SetInfoUseStringContent("Coordinates_jump_tips", _Info.X + "," + _Info.Y)
                    .SetTips(string.Empty)
                    .SetSureAction(() => 
                    {
                        AUIManager.CloseDialog("PowerView");
                        AUIManager.CloseDialog("hero_info");

                        // Tile coordinates become a world position, and the camera's current z is
                        // kept so only x and y change.
                        Vector2 world2D = MapTool.Tile2World(new Vector2(_Info.X, _Info.Y));

                        Vector3 world3D = new Vector3(world2D.x, world2D.y, ASceneManager.Instance.MainWorldCamera.transform.position.z);

                        // Inside the city the scene first switches to the world map, and the move
                        // runs in the switch's callback; the HUD buttons are swapped to match the
                        // new scene.
                        if (ASceneManager.Instance.isInCity)
                        {
                            ACustomExpression.HideUINode(("HUD"), ("worldButton"));
                            ACustomExpression.ShowUINode(("HUD"), ("cityButton"));
                            ASceneManager.Instance.Switch2World(() =>
                                ViewHUDLogic.Instance.LetsGoHome(world3D, world2D, true, false, null, true), false);
                        }
                        else
                        {
                            ViewHUDLogic.Instance.LetsGoHome(world3D, world2D, true, false, null, true);
                        }

                    });
            });
    }

    public void UpdateUI(ManorBaseInfo info)
    {
        _Info = info;

        // All icons are hidden first because the cell may be reused; the ManorInfo overload turns
        // back on only the resources it finds.
        _Icon1.SetActive(false);
        _Icon2.SetActive(false);
        _Icon3.SetActive(false);
        _Icon4.SetActive(false);
        _CoordinateText.text = string.Format("({0},{1})", info.X, info.Y);
        _DurableText.text = L2RUtils.MergeStr(info.CurDurability, "/", info.MaxDurability);
        // Any info that is not a PlayerCityInfo is handled as a ManorInfo.
        if (info is PlayerCityInfo)
            UpdateUI(info as PlayerCityInfo);
        else
            UpdateUI(info as ManorInfo);
    }

    private void UpdateUI(PlayerCityInfo info)
    {
        _NameText.text = info.Name;
        _TypeText.text = string.Empty;
    }

    private void UpdateUI(ManorInfo info)
    {
        // The resource-field row is looked up by info.Id. Each entry of total is split on ':' and
        // only the first part picks an icon, so "oil:120" shows icon 3. Names that match no case
        // are ignored.
        Resourcefield resourceInfo = ADataAtlasManager.GetDataWithTypeById<Resourcefield>(info.Id);
        for(int i = 0; i < resourceInfo.total.Count; ++i) 
        {
            string res = resourceInfo.total[i].Split(':')[0];
            switch (res)
            {
                case "food":
                    _Icon1.SetActive(true);
                    break;

                case "metal":
                    _Icon2.SetActive(true);
                    break;

                case "oil":
                    _Icon3.SetActive(true);
                    break;

                case "alloy":
                    _Icon4.SetActive(true);
                    break;
            }
        }
        // The localized name is used as a format pattern, with the level filled in as {0}.
        _NameText.text = string.Format(RedAlertTools.GetStringContentSafe(resourceInfo.name), resourceInfo.level);
        _TypeText.text = "LV." + resourceInfo.level;
    }
}
