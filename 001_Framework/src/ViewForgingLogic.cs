using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The forge's intensify dialog: the equipment picked to upgrade ("btn_level" page) or refine ("btn_refine" page),
/// and the materials picked for each of its upgrade material slots (GameItem.upgradeMaterialList).
/// </summary>
public class ViewForgingLogic : UIViewDataBind
{
    public static ViewForgingLogic instance;
    public static GameItem selectedEquipment = null;
    //the materials picked, one per slot of the equipment's upgradeMaterialList
    public static GameItem[] selectedGameItem = new GameItem[0];
    public static Item[] selectedMaterialForUpgradeList = new Item[0];

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "equip_name":
                if (selectedEquipment != null)
                {
                    Equip equip = ADataAtlasManager.GetDataWithTypeById<Equip>(selectedEquipment.id);
                    dataBind.Text.text = equip == null ? selectedEquipment.id : ZaldeVexTools.GetStringContentFormat(equip.equipName);
                }
                else
                {
                    dataBind.Text.text = "";
                }
                break;
            case "num_SteelIngot_need":
                dataBind.Text.text = SelectedMaterialCount().ToString();
                break;
            case "num_SteelIngot_need2":
                dataBind.Text.text = selectedMaterialForUpgradeList.Length.ToString();
                break;
            case "btn_upgrade":
                Button button = dataBind.GetComponent<Button>();
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(ViewEquRefitLogic.EquRefit);
                break;
        }
        yield break;
    }

    private static int SelectedMaterialCount()
    {
        int count = 0;
        for (int i = 0; i < selectedGameItem.Length; i++)
        {
            if (selectedGameItem[i] != null)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Empties the material slots for the equipment just picked.
    /// </summary>
    public void InitializeSelectedMaterialList()
    {
        int slots = selectedEquipment == null ? 0 : selectedEquipment.upgradeMaterialList.Count;
        selectedGameItem = new GameItem[slots];
        selectedMaterialForUpgradeList = new Item[slots];
    }

    public void RefreashDialog()
    {
        StartBegin();
        RefreshDataBind();
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        selectedEquipment = null;
        InitializeSelectedMaterialList();
        instance = null;
    }
}
