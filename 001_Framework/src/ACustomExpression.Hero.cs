/*
 * Maps the expressions of the hero screens to static calls on the view logic classes and HeroNet,
 * and each returns 0. The rename and head-change expressions send what the view has stored. The
 * skill learn and reset expressions take one "type" argument, converted to int.
 */
using System;
using Framework;

/// <summary>
/// 角色界面按钮（Module 表）用到的表达式：改名、换头像、学习与重置角色技能
/// </summary>
public static partial class ACustomExpression
{
    /// <summary>
    /// 改名界面的改名按钮：用输入的名字改名（名字已经检查可用，按钮才可点）
    /// </summary>
    public static object HeroRename(object[] args)
    {
        ProtoExpression.CheckArgCount("HeroRename", args);
        HeroNet.SendRename(1, ViewHeroRenameLogic.rename);
        return 0;
    }

    /// <summary>
    /// 换头像界面的确认按钮：换成选中的头像
    /// </summary>
    public static object ChangeHeroHead(object[] args)
    {
        ProtoExpression.CheckArgCount("ChangeHeroHead", args);
        ViewChangeHeadLogic.SendChangeHeadMessage(0);
        return 0;
    }

    /// <summary>
    /// 技能学习界面：当前技能升一级，RoleSkillLearn(类型)
    /// </summary>
    public static object RoleSkillLearn(object[] args)
    {
        ProtoExpression.CheckArgCount("RoleSkillLearn", args, "type");
        // Convert.ToInt32 accepts the argument as a number or as numeric text.
        ViewHeroSkillLearnLogic.RoleSkillLearn(Convert.ToInt32(args[0]));
        return 0;
    }

    /// <summary>
    /// 技能界面：重置一棵技能树，RoleSkillReset(技能树，即 SkillType 的值)
    /// </summary>
    public static object RoleSkillReset(object[] args)
    {
        ProtoExpression.CheckArgCount("RoleSkillReset", args, "type");
        ViewHeroSkillLearnLogic.RoleSkillReset(Convert.ToInt32(args[0]));
        return 0;
    }

    /// <summary>
    /// HUD 的技能按钮：打开技能收藏（SkillGroupView）
    /// </summary>
    public static object ShowSkillGroupView(object[] args)
    {
        ProtoExpression.CheckArgCount("ShowSkillGroupView", args);
        // The view is created here with no arguments, so nothing is selected beforehand.
        SkillGroupView.Create();
        return 0;
    }

    /// <summary>
    /// HUD 技能界面的使用按钮：使用选中的技能
    /// </summary>
    public static object UseHudSkill(object[] args)
    {
        ProtoExpression.CheckArgCount("UseHudSkill", args);
        ViewHUDSkillLogic.UseSkill();
        return 0;
    }
}
