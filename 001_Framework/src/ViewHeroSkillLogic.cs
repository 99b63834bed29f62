/*
 * Data binding for the hero skill dialog. It fills skill point counts and the reset price, and
 * shows either the gold reset button or the item reset button depending on whether the player owns
 * the "userSkill_resetting" item. It also holds the static skillTreeMapper that ViewHeroSkillList
 * fills with tree logic by name; Destroy clears it. instance is set in StartBegin and OnSpawn and
 * cleared in OnDeSpawn.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;
using Talritec.UI;

public class ViewHeroSkillLogic : UIViewDataBind
{
    public static ViewHeroSkillLogic instance;
    public static Dictionary<string, ViewTechOrSkillTreeLogic> skillTreeMapper = new Dictionary<string, ViewTechOrSkillTreeLogic>();

    public override void StartBegin()
    {
        instance = this;
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "num_skillPoint":
                dataBind.Text.text = ANetModulesDataAtlas.userInfo.leftSkillPoints.ToString();
                break;

            case "Panel_btn_gold":
                {
                    // 服务器没有返回物品id为”userSkill_resetting“的信息，物品没有生成，顾不显示一键重置
                    if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId("userSkill_resetting", out GameItem unused))
                    {
                        // Owning the reset item hides the gold button; "Panel_btn_prop" uses the
                        // opposite test, so exactly one of the two is shown.
                        dataBind.gameObject.SetActive(false);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(true);
                    }

                    break;
                }


            case "icon_gold":
                break;

            case "num_gold":
                // Price chain: the reset item's goldPrice is a Shop id, and that Shop row's
                // normalPrice is displayed.
                dataBind.Text.text = ADataAtlasManager.GetDataWithTypeById<Shop>(ADataAtlasManager.GetDataWithTypeById<Item>("userSkill_resetting").goldPrice).normalPrice.ToString();
                break;


            case "Panel_btn_prop":
                {
                    // 服务器没有返回物品id为”userSkill_resetting“的信息，物品没有生成，顾不显示一键重置
                    if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId("userSkill_resetting", out GameItem unused))
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }

                    break;
                }

            case "icon_prop":
                break;

            case "num_prop":
                break;

            case "num_skillType_fight":
                // skillPointDic must hold an army entry here and a city entry below, or the
                // indexer throws KeyNotFoundException.
                dataBind.Text.text = ANetModulesDataAtlas.roleSkillInfo.skillPointDic[SkillType.army].ToString();
                break;

            case "num_skillType_develop":
                dataBind.Text.text = ANetModulesDataAtlas.roleSkillInfo.skillPointDic[SkillType.city].ToString();
                break;

            case "main_title":
                // Yields one step at a time until "heroInfo_skillView" appears in openedDialogs,
                // and only then finishes this binding.
                while (!(AUIManager.openedDialogs.ContainsKey("heroInfo_skillView")))
                {
                    yield return 0;
                }

                break;

            case "toggle_group":
                while (!(AUIManager.openedDialogs.ContainsKey("heroInfo_skillView")))
                {
                    yield return 0;
                }

                break;
        }
    }

    public override void Destroy()
    {
        skillTreeMapper.Clear();
    }

    public void RefreashDialog()
    {
        // Refreshes through the static instance rather than this.
        instance.RefreshDataBind();
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }
}
