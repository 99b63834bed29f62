/*
 * Looks up text-table strings, falling back to the id itself when no text exists. Shows that text
 * as a dialog tip or as a floating message. Also holds small guide actions that act on TaskGuide
 * when it exists.
 */
using Framework;
using UnityEngine;

/// <summary>
/// 文字表取值与通用提示
/// </summary>
public static class RedAlertTools
{
    /// <summary>
    /// 引导中的小操作（RedAlertTools.Instance.GuideFingerIdle() …），落在 TaskGuide 上
    /// </summary>
    public static readonly GuideActions Instance = new GuideActions();

    public class GuideActions
    {
        /// <summary>
        /// 引导手指（箭头、遮罩、高亮）改为闲置：收起当前的指示
        /// </summary>
        public void GuideFingerIdle()
        {
            // Does nothing when no guide is running.
            if (TaskGuide.Instance != null)
            {
                TaskGuide.Instance.ClearGuideIndicator();
            }
        }

        /// <summary>
        /// 士兵装备与招募引导的最后一步完成：结束这段引导，等待领奖
        /// </summary>
        public void SoldierEquipedAndOnRecruitFinished()
        {
            if (TaskGuide.Instance != null)
            {
                TaskGuide.Instance.BreakTaskGuide();
            }
        }
    }

    /// <summary>
    /// 文字表（Stringcontent）中 stringId 的内容；表中没有时返回 stringId 本身，不报错
    /// </summary>
    public static string GetStringContentSafe(this string stringId)
    {
        // Null and empty ids give an empty string, not the id.
        if (string.IsNullOrEmpty(stringId))
        {
            return string.Empty;
        }
        Stringcontent stringcontent = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(stringId);
        // A missing row, or a row with null content, returns the id itself. This lets a missing
        // entry show up on screen instead of failing.
        if (stringcontent == null || stringcontent.content == null)
        {
            return stringId;
        }
        return stringcontent.content;
    }

    /// <summary>
    /// 弹出通用提示框，内容为文字表中的 stringId
    /// </summary>
    public static void ShowGeneralTips(string stringId)
    {
        // The content is set in two places: generalTip for the prefab's binding, and the text
        // field afterwards. The field is only written when the view instance and its text exist.
        string content = GetStringContentSafe(stringId);
        // generalTips 绑定时以 generalTip 填它的 "{0}"
        ANetModulesDataAtlas.generalTip = new string[] { content };
        AUIManager.ShowTip("default/Game/Prefabs/UIView/generalTips");
        // Reset right after showing, so a later generalTips that has no content set does not reuse
        // this text.
        ANetModulesDataAtlas.generalTip = new string[] { string.Empty };
        if (ViewGeneralTipsLogic.Instance != null && ViewGeneralTipsLogic.Instance.textContent != null)
        {
            ViewGeneralTipsLogic.Instance.textContent.text = content;
        }
    }

    /// <summary>
    /// 效果提示：文字表中 stringId 的内容在屏幕中央飘起后消失
    /// </summary>
    public static void ShowEffectTips(string stringId)
    {
        // Falls back to the world origin when no UI camera transform is known.
        Vector3 center = AUIManager.uiCameraxFrom != null ? AUIManager.uiCameraxFrom.position : Vector3.zero;
        AUIManager.FlyText(center, GetStringContentSafe(stringId), Color.green, 30, null, 100);
    }

    /// <summary>
    /// 技能列表中的第一个技能单元格；第一组未展开时先展开
    /// </summary>
    public static SkillCellView GetFirstSkillCell(ListViewPro listView)
    {
        if (listView == null)
        {
            return null;
        }
        SkillCellView cell = listView.GetComponentInChildren<SkillCellView>();
        // When no cell exists yet, the first group is expanded to create its cells, then the
        // search runs again. The result is still null if that group has no SkillCellView.
        if (cell == null && listView.itemMainList.Count > 0)
        {
            listView.SwitchMinorGroup(0, true);
            cell = listView.GetComponentInChildren<SkillCellView>();
        }
        return cell;
    }
}
