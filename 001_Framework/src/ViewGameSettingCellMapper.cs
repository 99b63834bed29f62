/*
 * Settings-list cell whose tag objects show whether sound effects, music and building names are
 * switched on in ANetModulesDataAtlas.gameSetting. A static list tracks the enabled cells, so
 * RefreshTag can rebind all of them after a setting changes.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 游戏设置列表的一格：开关标记跟随 ANetModulesDataAtlas.gameSetting
/// </summary>
public class ViewGameSettingCellMapper : ListViewCell
{
    /// <summary>
    /// Holds only enabled cells: OnEnable adds a cell and OnDisable removes it, so RefreshTag skips
    /// hidden cells.
    /// </summary>
    static List<ViewGameSettingCellMapper> cells = new List<ViewGameSettingCellMapper>();

    public override void OnEnable()
    {
        cells.Add(this);
        base.OnEnable();
    }

    public override void OnDisable()
    {
        cells.Remove(this);
        base.OnDisable();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        GameSetting setting = ANetModulesDataAtlas.gameSetting;
        switch (dataBind.key)
        {
            case "tag_soundeffect":
                // A tag is visible only when the value is 1; any other value hides it.
                dataBind.gameObject.SetActive(setting.soundeffect == 1);
                break;
            case "tag_music":
                dataBind.gameObject.SetActive(setting.music == 1);
                break;
            case "tag_buildname":
                dataBind.gameObject.SetActive(setting.displayBuildName == 1);
                break;
        }
        yield break;
    }

    /// <summary>
    /// 设置改动后刷新所有打开的设置格子的开关标记
    /// </summary>
    public static void RefreshTag()
    {
        for (int i = 0; i < cells.Count; i++)
        {
            cells[i].RefreshDataBind();
        }
    }
}
