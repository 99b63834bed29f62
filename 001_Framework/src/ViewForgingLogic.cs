/*
 * Runs the forge's upgrade dialog from shared statics: the picked equipment, one material slot per
 * entry of its upgradeMaterialList, and a parallel Item array. StartBegin fills
 * ViewForgingIntensifyAdapter's static name and value lists, and Bind then draws the name,
 * material slots, counts and buttons. The button clicks set ViewSelectEquipmentAdapter's filters
 * and open the selection dialog, or call EquRefit. After the equipment changes,
 * InitializeSelectedMaterialList must run so the slots match it. Despawning clears all picks.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The forge's intensify dialog ("forgingView"): the equipment picked to upgrade ("btn_level" page) or refine ("btn_refine" page),
/// its buffs now and after (ViewForgingIntensifyAdapter), and the materials picked for each of its upgrade material slots
/// (GameItem.upgradeMaterialList, at most three); both are picked in the select_equipment dialog.
/// </summary>
public class ViewForgingLogic : UIViewDataBind
{
    public static ViewForgingLogic instance;
    public static GameItem selectedEquipment = null;
    //the materials picked, one per slot of the equipment's upgradeMaterialList
    public static GameItem[] selectedGameItem = new GameItem[0];
    /// <summary>
    /// Sized like selectedGameItem; this class reads only its length.
    /// </summary>
    public static Item[] selectedMaterialForUpgradeList = new Item[0];

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    /// <summary>
    /// The intensify list: each buff of the picked equipment, now and after the upgrade.
    /// </summary>
    public override void StartBegin()
    {
        // The adapter's lists are static and cleared each time, so with no equipment the list
        // shows nothing.
        ViewForgingIntensifyAdapter.nameList.Clear();
        ViewForgingIntensifyAdapter.valueList.Clear();
        if (selectedEquipment == null)
        {
            return;
        }
        for (int i = 0; i < selectedEquipment.currentBuffList.Count; i++)
        {
            EquipmentBuff current = selectedEquipment.currentBuffList[i];
            Buff buff = ADataAtlasManager.GetDataWithTypeById<Buff>(current.id);
            ViewForgingIntensifyAdapter.nameList.Add(ZaldeVexTools.GetStringContentFormat(buff.buffName));
            string value = BuffValue(buff, current.effect);
            // Next values pair with current ones by position. For example, three current buffs and
            // two next ones give two "now > next" lines and a last line with only the current
            // value.
            if (i < selectedEquipment.nextBuffList.Count)
            {
                value += " > " + BuffValue(buff, selectedEquipment.nextBuffList[i].effect);
            }
            ViewForgingIntensifyAdapter.valueList.Add(value);
        }
    }

    private static string BuffValue(Buff buff, string effect)
    {
        // For buffdatatype 0, the effect string is parsed as a float and shown as a percent; other
        // types show the raw string. A non-numeric effect makes float.Parse throw.
        return buff.buffdatatype == 0 ? ZaldeVexTools.FloatToPercentString(float.Parse(effect), 2) : effect;
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "equip_name":
                if (selectedEquipment != null)
                {
                    Equip equip = ADataAtlasManager.GetDataWithTypeById<Equip>(selectedEquipment.id);
                    // Falls back to the raw id when no Equip row matches.
                    dataBind.Text.text = equip == null ? selectedEquipment.id : ZaldeVexTools.GetStringContentFormat(equip.equipName);
                }
                else
                {
                    dataBind.Text.text = "";
                }
                break;
            case "btn_equip":
                {
                    Button button = dataBind.GetComponent<Button>();
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() =>
                    {
                        ViewSelectEquipmentAdapter.itemType = ZaldeVexConst.ItemType.equipment;
                        ViewSelectEquipmentAdapter.equipType = ZaldeVexConst.EquipmentType.all;
                        ZaldeVexTools.ShowDialog("select_equipment");
                    });
                }
                break;
            case "material_0":
            case "material_1":
            case "material_2":
                {
                    // one slot of the upgrade's materials: what is picked in it, or what it takes
                    int index = int.Parse(dataBind.key.Substring("material_".Length));
                    // Slots past the array are hidden: with two materials, material_2 is hidden
                    // and skipped. A non-empty array means selectedEquipment was set when it was
                    // sized.
                    dataBind.gameObject.SetActive(index < selectedGameItem.Length);
                    if (index >= selectedGameItem.Length)
                    {
                        break;
                    }
                    Item material = ADataAtlasManager.GetDataWithTypeById<Item>(selectedEquipment.upgradeMaterialList[index]);
                    string name = ZaldeVexTools.GetStringContentFormat(material.itemName);
                    // An empty slot shows "+ " before the name of the material it needs.
                    dataBind.GetComponentInChildren<Text>().text = selectedGameItem[index] == null ? "+ " + name : name;
                    Button button = dataBind.GetComponent<Button>();
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() =>
                    {
                        ViewSelectEquipmentAdapter.itemType = ZaldeVexConst.ItemType.material;
                        ViewSelectEquipmentAdapter.materialType = material.materialType;
                        ViewSelectEquipmentAdapter.materialIndex = index;
                        ZaldeVexTools.ShowDialog("select_equipment");
                    });
                }
                break;
            case "intensify_list":
                {
                    ListView listView = dataBind.GetComponentInChildren<ListView>();
                    listView.Adapter = listView.gameObject.AddComponentSafe<ViewForgingIntensifyAdapter>();
                }
                break;
            case "num_SteelIngot_need":
                dataBind.Text.text = SelectedMaterialCount().ToString();
                break;
            case "num_SteelIngot_need2":
                // This is the slot count, because the array is sized to the equipment's upgrade
                // list.
                dataBind.Text.text = selectedMaterialForUpgradeList.Length.ToString();
                break;
            case "btn_upgrade":
                {
                    Button button = dataBind.GetComponent<Button>();
                    button.onClick.RemoveAllListeners();
                    // EquRefit itself returns early when no equipment is picked.
                    button.onClick.AddListener(ViewEquRefitLogic.EquRefit);
                }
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
        // With no equipment the arrays have length zero, which hides every material slot.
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
        // Must precede InitializeSelectedMaterialList, which sizes the arrays from
        // selectedEquipment, so that the next opening starts with no slots.
        selectedEquipment = null;
        InitializeSelectedMaterialList();
        instance = null;
    }
}
