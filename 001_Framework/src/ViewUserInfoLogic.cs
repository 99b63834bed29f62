/*
 * Fills the commander info dialog from ANetModulesDataAtlas: head picture, name, level, stamina
 * bar and text, and the skill point badge. Alongside the binds, it keeps two static flags for the
 * equipment slot chosen in ViewEquUnloadLogic.selectedEquType. CheckCurrentEquip recomputes those
 * flags when the view starts. RefreashThis lets other code recompute the flags and rerun the binds
 * on the live instance. The static instance is set in Awake and OnSpawn and cleared in OnDeSpawn.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The commander info dialog ("hero_info"): head picture, stamina, skill points and the equipment slots.
/// isCurrentEquipHave / isCurrentEquipReady tell the guide's expressions whether the selected slot
/// (ViewEquUnloadLogic.selectedEquType) has an equipment on, or one waiting in the bag.
/// </summary>
public class ViewUserInfoLogic : UIViewDataBind
{
    public static ViewUserInfoLogic instance;
    /// <summary>
    /// Static, so the flags keep their last values even after the view is gone.
    /// </summary>
    public static bool isCurrentEquipHave = false;
    public static bool isCurrentEquipReady = false;

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    /// <summary>
    /// Runs the equipment check, so the flags match whichever slot is selected at that moment.
    /// </summary>
    public override void StartBegin()
    {
        CheckCurrentEquip();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        UserInfo userInfo = ANetModulesDataAtlas.userInfo;
        switch (dataBind.key)
        {
            case "heroPic":
                ZaldeVexTools.GetHeadIcon(dataBind.MyImage, userInfo.iconId, userInfo.iconType, userInfo.iconName);
                break;
            case "name":
                dataBind.Text.text = userInfo.userName;
                break;
            case "level":
                dataBind.Text.text = userInfo.userLevel.ToString();
                break;
            case "progressBar_strength":
                Slider slider = dataBind.GetComponent<Slider>();
                slider.maxValue = ANetModulesDataAtlas.stamina.maxStamina;
                slider.value = ANetModulesDataAtlas.stamina.currentStamina;
                break;
            case "num_progressBar_strength":
                // For example, 80 out of 100 stamina shows "80/100".
                dataBind.Text.text = ANetModulesDataAtlas.stamina.currentStamina + "/" + ANetModulesDataAtlas.stamina.maxStamina;
                break;
            case "recoverExplain_strength":
                // The recovery note shows only while stamina is below its maximum.
                dataBind.gameObject.SetActive(ANetModulesDataAtlas.stamina.currentStamina < ANetModulesDataAtlas.stamina.maxStamina);
                break;
            case "num_tag_2":
                dataBind.Text.text = userInfo.leftSkillPoints.ToString();
                break;
            case "panel_tag_2":
                // The badge panel hides at zero skill points and shows for any positive count.
                dataBind.gameObject.SetActive(userInfo.leftSkillPoints > 0);
                break;
        }
        yield break;
    }

    /// <summary>
    /// Works out isCurrentEquipHave / isCurrentEquipReady for the selected equipment slot.
    /// </summary>
    private static void CheckCurrentEquip()
    {
        // Both flags are reset first, so with no user info, or no matching item, both stay false.
        isCurrentEquipHave = false;
        isCurrentEquipReady = false;
        if (ANetModulesDataAtlas.userInfo == null)
        {
            return;
        }
        // Walks every item in the bag, so both flags can end up true when the slot has one item
        // equipped and another unequipped.
        foreach (KeyValuePair<long, GameItem> item in ANetModulesDataAtlas.userInfo.itemDic)
        {
            if (item.Value.itemType != ZaldeVexConst.ItemType.equipment)
            {
                continue;
            }
            Equip equip = ADataAtlasManager.GetDataWithTypeById<Equip>(item.Value.id);
            // Items with no Equip data row are skipped, as are items of another slot type.
            if (equip == null || equip.equipType != (int)ViewEquUnloadLogic.selectedEquType)
            {
                continue;
            }
            // Equip states other than Equiped and Unequip set neither flag.
            if (item.Value.equipState == ZaldeVexConst.EquipState.Equiped)
            {
                isCurrentEquipHave = true;
            }
            else if (item.Value.equipState == ZaldeVexConst.EquipState.Unequip)
            {
                isCurrentEquipReady = true;
            }
        }
    }

    public static void RefreashThis()
    {
        if (instance != null)
        {
            // Recomputes the flags, then reruns every bind against the current user data.
            instance.StartBegin();
            instance.RefreshDataBind();
        }
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after the base despawn, so RefreashThis does nothing until the view spawns
        // again.
        instance = null;
    }
}
