/*
 * Drives one cell of a skill tree view: it shows the skill's icon, its level text and a set of
 * state panels. Start reads the skill ID from the parent TechTreeVertex. It then loads the Tech
 * definition and reads the player's level from roleSkillDic, using 0 when there is no entry. Each
 * Bind case is a coroutine that yields once per pass until the data it needs is loaded. It then
 * greys the icon, colours the text or toggles a panel, mostly by whether any prerequisite skill is
 * at its maximum. StartBegin, Destroy and RefreashDialog reset skillLevel to -1 so the panels wait
 * for fresh data again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Framework;
using System.Collections.Generic;
using Talritec.UI;

/// <summary>
/// 角色技能界面 技能格逻辑脚本类
/// </summary>
public class ViewHeroSkillCellLogic : UIViewDataBind
{

    /// <summary>
    /// Points at whichever cell last ran StartBegin or OnSpawn, and is cleared on despawn, so with
    /// many cells on screen it names only one of them.
    /// </summary>
    public static ViewHeroSkillCellLogic instance;
    /// <summary>
    /// 不用于按钮点击事件绑定
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        // All five keys add the same action to the static instance's actionInModuleBegin, which
        // may belong to another cell. The lambda reads this cell's skill field when the action
        // runs, not when it is added, so it picks up whatever Start has loaded by then.
        switch (dataBind.key)
        { 
            case "btn_skllInfo1":
                instance.actionInModuleBegin += () => { ViewTechOrSkillTreeLogic.currentSelectedSkill = skill; };
                break;
            case "btn_skllInfo2":
                instance.actionInModuleBegin += () => { ViewTechOrSkillTreeLogic.currentSelectedSkill = skill; };
                break;
            case "btn_skllInfo3":
                instance.actionInModuleBegin += () => { ViewTechOrSkillTreeLogic.currentSelectedSkill = skill; };
                break;
            case "btn_skllInfo4":
                instance.actionInModuleBegin += () => { ViewTechOrSkillTreeLogic.currentSelectedSkill = skill; };
                break;
            case "btn_skllInfo5":
                instance.actionInModuleBegin += () => { ViewTechOrSkillTreeLogic.currentSelectedSkill = skill; };
                break;
        }
    }

    /// <summary>
    /// Cases with nothing to set fall through to the final yield break. The others poll once per
    /// pass on their sentinel: skill null, skillID empty, or skillLevel -1.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        { 
            case "icon_arrow":
                break;
            case "icon_skill":
                Framework.MyImage skillIcon = dataBind.GetComponent<Framework.MyImage>();
                while (skill == null)
                {
                    yield return 0f;
                }
                // The icon row is looked up by the skill's iconId, and its folder and uID are
                // passed to the sprite loader.
                Iconlist iconInfo = ADataAtlasManager.GetDataWithTypeById<Iconlist>(skill.iconId);
                skillIcon.sprite = AResource.LoadSpriteFromPrefab(iconInfo.foldername, iconInfo.uID);
                // The icon is shown in colour only when at least one prerequisite is satisfied,
                // and greyed otherwise.
                if (IsReadyToLearn(skill))
                {
                    skillIcon.SetGray(false);
                }
                else
                {
                    skillIcon.SetGray(true);
                }
                break;
            case "soldier_levelBg":
                break;
            case "soldier_level1":
                break;
            case "soldier_level2":
                break;
            case "soldier_level3":
                break;
            case "num_skillLevel":
                while (skillID == "")
                {
                    yield return 0f;
                }
                Text skillLevelText = dataBind.GetComponent<Text>();
                if (ANetModulesDataAtlas.roleSkillInfo.roleSkillDic.ContainsKey(skillID))
                {
                    // The text reads max first, then the current level; for example, maxPoints 5
                    // with a stored level of 2 gives "5/2". An unlearned skill shows "5/0".
                    skillLevelText.text = skill.maxPoints.ToString() + "/" + ANetModulesDataAtlas.roleSkillInfo.roleSkillDic[skillID].skillLevel.ToString();
                }
                else
                {
                    skillLevelText.text = skill.maxPoints.ToString() + "/" + "0";
                }
                // Green marks a learnable skill; every other case uses the fixed RGB colour below.
                if (IsReadyToLearn(skill))
                {
                    skillLevelText.color = Color.green;
                }
                else
                {
                    skillLevelText.color = new Color(1f, 0.9372549f, 0.7764706f);
                }
                break;
            case "panel_locked":
                // Waiting on skillLevel rather than skill means these panels also re-wait after
                // RefreashDialog or Destroy set the level back to -1.
                while (skillLevel == -1)
                {
                    yield return 0f;
                }
                if (IsReadyToLearn(skill)==false)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "Panelopen":
                while (skillLevel == -1)
                {
                    yield return 0f;
                }
                // Shown whenever roleSkillDic has any entry for this skill, whatever its level.
                if (IsLearned())
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel_normal":
                while (skillLevel == -1)
                {
                    yield return 0f;
                }
                // panel_normal and panel_maxlevel split learnable skills by IsMaxLevel. Exactly
                // one of them is shown when the skill is learnable and IsActiveSkill is false.
                if ( IsReadyToLearn(skill)==true&&IsMaxLevel()==false&&IsActiveSkill()==false)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel_maxlevel":
                while (skillLevel == -1)
                {
                    yield return 0f;
                }
                if (IsReadyToLearn(skill) == true && IsMaxLevel() == true && IsActiveSkill() == false)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel_special":
                while (skillLevel == -1)
                {
                    yield return 0f;
                }
                if (IsReadyToLearn(skill) == true && IsMaxLevel() == false && IsActiveSkill() == true)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel_maxlevel_sp":
                while (skillLevel == -1)
                {
                    yield return 0f;
                }
                if (IsReadyToLearn(skill) == true && IsMaxLevel() == true && IsActiveSkill() == true)
                {
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "panel_effect":
                while (skillLevel == -1)
                {
                    yield return 0f;
                }
                if (IsActiveSkill()==true)
                {
                     dataBind.gameObject.SetActive(true);
                }
                else
                {
                    dataBind.gameObject.SetActive(false);
                }
                break;
        }
        yield break;
    }
    #region private data
    /// <summary>
    /// An empty string means Start has not run yet; num_skillLevel waits on it.
    /// </summary>
    string skillID = ""; //当前需要显示的技能ID
    /// <summary>
    /// -1 is the "not loaded" sentinel that the panel cases wait on; 0 means loaded but not
    /// learned.
    /// </summary>
    int skillLevel = -1; //当前需要显示的技能等级
    /// <summary>
    /// Stays null until Start; the icon case waits on it.
    /// </summary>
    Tech skill = null; //当前需要显示的技能
    #endregion

    #region override
    /// <summary>
    /// Registers this cell as the static instance and marks the level as not loaded.
    /// </summary>
    public override void StartBegin()
    {
        ViewHeroSkillCellLogic.instance = this;
        this.skillLevel = -1;
    }

    public void Start()
    {
        // Needs a TechTreeVertex on the parent transform. Its techID selects both the Tech
        // definition and the roleSkillDic entry.
        this.skillID = transform.parent.GetComponent<TechTreeVertex>().techID; //每个技能控件上都会自带技能ID的
        this.skill = ADataAtlasManager.GetDataWithTypeById<Tech>(skillID);
        if (ANetModulesDataAtlas.roleSkillInfo.roleSkillDic.ContainsKey(this.skill.id))
        {
            this.skillLevel = ANetModulesDataAtlas.roleSkillInfo.roleSkillDic[this.skill.id].skillLevel;
        }
        else
        {
            this.skillLevel = 0;
        }
    }

    public override void Destroy()
    {
        this.skillLevel = -1;
    }

    /// <summary>
    /// Start runs before RefreshDataBind, so the rebound coroutines find the skill and level
    /// already reloaded and do not wait.
    /// </summary>
    public void RefreashDialog()
    {
        this.skillLevel = -1;
        this.Start();
        this.RefreshDataBind();
    }
    #endregion
    /// <summary>
    /// Returns true as soon as any one prerequisite qualifies, not all of them. A prerequisite
    /// qualifies when it is stored at or above its own maxPoints, or when the entry is the literal
    /// string "ture". Because &amp;&amp; binds tighter than ||, the "ture" test stands on its own.
    /// With no prerequisites, the result is false.
    /// </summary>
    private bool IsReadyToLearn(Tech skill)
    {
        bool result = false;
        for (int index = 0; index < skill.precedingTechList.Count; index++)
        {
            RoleSkill roleSkill;
            if (ANetModulesDataAtlas.roleSkillInfo.roleSkillDic.TryGetValue(skill.precedingTechList[index], out roleSkill)
                && roleSkill.skillLevel >= ADataAtlasManager.GetDataWithTypeById<Tech>(skill.precedingTechList[index]).maxPoints
                || skill.precedingTechList[index] == "ture")
            {
                result = true;
                break;
            }
        }
        return result;
    }

    private bool IsMaxLevel()
    { 
        // For example, a level of 5 with maxPoints 5 counts as maxed, and so does any higher
        // stored level.
        return skillLevel >= skill.maxPoints;
    }

    private bool IsLearned()
    {
        // Checks only whether an entry exists; an entry at level 0 still counts.
        return ANetModulesDataAtlas.roleSkillInfo.roleSkillDic.ContainsKey(skill.id);
    }

    private bool IsActiveSkill()
    {
        return false;
    }

    #region unity message
    public override void OnSpawn()
    {
        // Spawning from a pool re-registers this cell as the static instance before the base spawn
        // logic runs.
        ViewHeroSkillCellLogic.instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after the base despawn, so code reached from base.OnDeSpawn still sees this cell
        // as the instance.
        ViewHeroSkillCellLogic.instance = null;
    }
    #endregion
}
