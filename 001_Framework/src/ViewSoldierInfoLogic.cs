/*
 * Shows soldier details for the army held in the static selectedArmy, which must be set before the
 * view starts. StartBegin stores the view as the static instance and takes the army's count in the
 * defend state for the current city. BindModule then uses that count and the static isShowFireBtn
 * flag to show, hide, grey or restore the fire button. It fills up to three skill buttons with
 * icons found through the skill and icon tables. Each skill case also adds a handler to the
 * instance's actionInModuleBegin that puts the matching skill into
 * ViewSoldierSkillTipsLogic.selectedSkill.
 */
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewSoldierInfoLogic : UIViewDataBind
{
    /// <summary>
    /// Set in StartBegin; the skill cases attach their handlers through it, so binding depends on
    /// StartBegin having run.
    /// </summary>
    public static ViewSoldierInfoLogic instance;
    public static Army selectedArmy = null;
    public static bool isShowFireBtn = true;
    public static int skillIndex = 0;
    /// <summary>
    /// Filled only by StartBegin; the fire button case reads it to choose between the grey and
    /// normal look.
    /// </summary>
    public int soldierCount = 0;
    public override void BindModule(DataBind dataBind, UnityEngine.UI.Button button)
    {
        switch (dataBind.key)
        {
            case "btn_fired":
                // When the flag is false the button is hidden outright, and the soldier count is
                // not consulted.
                if (!(isShowFireBtn))
                {
                    button.gameObject.SetActive(false);
                }
                else
                {
                    button.gameObject.SetActive(true);

                    // With no defending soldiers the button stays visible but is disabled and
                    // greyed.
                    if (soldierCount <= 0)
                    {
                        button.enabled = false;
                        ZaldeVexTools.MakeButtonGrey(button);
                    }
                    else ZaldeVexTools.MakeButtonNormal(button);
                }
                break;
            case "btn_skill1":
                // The count check keeps the index in range when drawing; an army with fewer skills
                // hides this button.
                if (selectedArmy.skill.Count >= 1)
                {
                    dataBind.gameObject.SetActive(true);
                    // Two lookups: the skill id gives a Skill record, its skillicon id gives an
                    // Iconlist record, and that record's foldername and uID locate the sprite.
                    var _iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Skill>(selectedArmy.skill[0]).skillicon);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(_iconlist.foldername, _iconlist.uID);
                }
                else
                    dataBind.gameObject.SetActive(false);
                // The delegate reads selectedArmy when actionInModuleBegin fires, not when it is
                // added, so it uses whatever army is selected at that moment.
                instance.actionInModuleBegin += delegate
                {
                    ViewSoldierSkillTipsLogic.selectedSkill = ADataAtlasManager.GetDataWithTypeById<Skill>(selectedArmy.skill[0]);
                };
                break;
            case "btn_skill2":

                if (selectedArmy.skill.Count >= 2)
                {
                    dataBind.gameObject.SetActive(true);
                    var _iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Skill>(selectedArmy.skill[1]).skillicon);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(_iconlist.foldername, _iconlist.uID);
                }
                else
                    dataBind.gameObject.SetActive(false);
                instance.actionInModuleBegin += delegate
                {
                    ViewSoldierSkillTipsLogic.selectedSkill = ADataAtlasManager.GetDataWithTypeById<Skill>(selectedArmy.skill[1]);
                };
                break;
            case "btn_skill3":
                if (selectedArmy.skill.Count >= 3)
                {
                    dataBind.gameObject.SetActive(true);
                    var _iconlist = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Skill>(selectedArmy.skill[2]).skillicon);
                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(_iconlist.foldername, _iconlist.uID);
                }
                else
                    dataBind.gameObject.SetActive(false);
                instance.actionInModuleBegin += delegate
                {
                    ViewSoldierSkillTipsLogic.selectedSkill = ADataAtlasManager.GetDataWithTypeById<Skill>(selectedArmy.skill[2]);
                };
                break;
        }
    }

    /// <summary>
    /// Yields nothing, so all of this view's work happens in BindModule and StartBegin.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        yield break;
    }

    public override void StartBegin()
    {
        instance = this;

        // Reset first, so an army with no entry in the current city ends with zero.
        soldierCount = 0;

        // Looks up the current city, then this army's per-state entries; a missing army id leaves
        // the count at zero.
        if (ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].roloArmyDic.ContainsKey(selectedArmy.id))
        {
            foreach (var item in ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].roloArmyDic[selectedArmy.id])
            {
                // Only the defend state counts here, and the value is assigned rather than added.
                if (item.Key == ZaldeVexConst.ArmyState.defend)
                {
                    soldierCount = item.Value.count;
                }
            }
        }
    }
}
