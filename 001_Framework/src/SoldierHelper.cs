/*
 * Fills one soldier cell of the UI from config tables. FillSoldier looks up the troop's Army row
 * and hides the cell's panel when that row is missing. Otherwise it shows the panel and hands each
 * widget to a small setter. Each setter skips a null widget, so a cell prefab may leave out any of
 * its parts.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 填写兵种/通用单元格的小工具：名称、多语言名称、图标、品质底图、射程、等级
/// </summary>
public static class SoldierHelper
{
    /// <summary>
    /// 以多语言 id 设置文字
    /// </summary>
    public static void SetI18NName(Text text, string stringId)
    {
        if (text != null)
        {
            text.text = ZaldeVexTools.GetStringContentFormat(stringId);
        }
    }

    /// <summary>
    /// 直接设置文字
    /// </summary>
    public static void SetName(Text text, string name)
    {
        if (text != null)
        {
            text.text = name;
        }
    }

    /// <summary>
    /// 以图标表（Iconlist）id 设置图片
    /// </summary>
    public static void SetIcon(Image image, string iconId)
    {
        // An empty icon id leaves the image's current sprite unchanged rather than clearing it.
        if (image != null && !string.IsNullOrEmpty(iconId))
        {
            ZaldeVexTools.SetImageSprite(image, iconId);
        }
    }

    /// <summary>
    /// 射程图标
    /// </summary>
    public static void SetAttackRange(Image image, string armyId)
    {
        // The icon id is built by prefix, e.g. army id "a1" gives "attackRange_a1".
        SetIcon(image, "attackRange_" + armyId);
    }

    /// <summary>
    /// 兵种品质底图（按兵种阶级取品质表的底图）
    /// </summary>
    public static void SetQuality(Image image, string armyId)
    {
        Army army = ADataAtlasManager.GetDataWithTypeById<Army>(armyId);
        if (army == null)
        {
            return;
        }
        // The quality table is keyed by the army's rank as text, so rank 3 reads row "3". A
        // missing Army row or quality row leaves the image as it was.
        Itemquality quality = ADataAtlasManager.GetDataWithTypeById<Itemquality>(army.rank.ToString());
        if (quality != null)
        {
            SetIcon(image, quality.bottom);
        }
    }

    /// <summary>
    /// 兵种等级（阶级）标记：写到它下面的文字
    /// </summary>
    public static void SetLevel(GameObject level, int rank)
    {
        if (level == null)
        {
            return;
        }
        // Only the first Text found on the level object or its children is written.
        Text text = level.GetComponentInChildren<Text>();
        if (text != null)
        {
            text.text = rank.ToString();
        }
    }

    /// <summary>
    /// 按部队填写一个兵种单元格
    /// </summary>
    public static void FillSoldier(Troop troop, Soldier soldier)
    {
        Army army = ADataAtlasManager.GetDataWithTypeById<Army>(troop.armyFixedId);
        if (army == null)
        {
            if (soldier.panel != null)
            {
                soldier.panel.SetActive(false);
            }
            return;
        }
        if (soldier.panel != null)
        {
            soldier.panel.SetActive(true);
        }
        SetIcon(soldier.icon, army.id);
        SetI18NName(soldier.name, army.armyName);
        SetIcon(soldier.armyType, "armyType_" + army.armyType);
        SetQuality(soldier.quality, army.id);
        SetAttackRange(soldier.attackRange, army.id);
        SetLevel(soldier.level, army.rank);
        // The count comes from the troop, not the army row, so two troops of the same army can
        // show different counts.
        SetName(soldier.count, troop.count.ToString());
    }
}
