/*
 * Skill collection dialog that filters the owned skills by army type with a dropdown. Create
 * builds the dropdown once and then fills the list. StartBegin registers listeners for skill cell
 * clicks and experience changes, and Destroy removes them using the same delegate instances.
 * Changing the dropdown swaps the adapter's data and reassigns it to the list.
 */
using System.Collections.Generic;
using Framework;
using System;
using UnityEngine;
using UnityEngine.UI;
using RedAlert;

public class SkillGroupView : UIViewDataBind
{
    [UIBind("dropdown")]
    [HideInInspector]
    public UpsideDownDropDown _DropDown;
    [UIBind("list_grid")]
    [HideInInspector]
    public ListViewPro _ListViewProp;
    [UIBind("text_exp")]
    [HideInInspector]
    public Text _SkillExpText;
    [UIBind("add_exp")]
    [HideInInspector]
    public Button _SkillExpAddBtn;

    /// <summary>
    /// Stored so that Destroy can remove this exact delegate instance.
    /// </summary>
    private Action<string> _EventHandlerSkillCellClick = null;
    private int _CurrentSelectIndex = 0;

    public static SkillGroupView Create()
    {
        var dialog = AUIManager.OpenDialog(@"default/Game/Prefabs/UIView/SkillGroupView");
        var skillview = dialog.GetComponent<SkillGroupView>();
        // The dropdown must be built before UpdateUI, which selects by the stored index.
        skillview.InitalizeEvent();
        skillview.UpdateUI();

        return skillview;
    }

    public override void StartBegin()
    {
        base.StartBegin();

        // The current building in the shared data is cleared whenever this view starts.
        ANetModulesDataAtlas.currentBuilding = null;

        _EventHandlerSkillCellClick = (skillId) =>
        {
            var skillData = LTSkillManager.Instance.GetSkill(skillId);
            // Opens the detail view in the hold state for an active skill and in the study state
            // otherwise.
            SkillDetailView.Create(null, int.MaxValue, skillId, skillData.IsActive ? SkillDetailView.STATE_HOLD : SkillDetailView.STATE_STUDY);
        };
        EventDispatcher.AddEventListener("SkillCellClick", _EventHandlerSkillCellClick);
        EventDispatcher.AddEventListener("SkillExpChanged", UpdateSkillExp);

        _SkillExpAddBtn.AddSingleListener(() =>
        {
            ViewArmyBackPackLogic.ShowViewArmyBackPackDialog(true);
        });
    }

    public override void Destroy()
    {
        base.Destroy();

        EventDispatcher.RemoveEventListener("SkillCellClick", _EventHandlerSkillCellClick);
        EventDispatcher.RemoveEventListener("SkillExpChanged", UpdateSkillExp);
    }

    public void UpdateUI()
    {
        DropDownValueChanged(_CurrentSelectIndex);
        UpdateSkillExp();
    }

    private void UpdateSkillExp()
    {
        _SkillExpText.text = ANetModulesDataAtlas.userInfo.ArmySkillExp.ToString(); ;
    }

    private void InitalizeEvent()
    {
        // A list that already has an adapter means setup has run, since DropDownValueChanged
        // assigns one.
        if (_ListViewProp.Adapter != null)
            return;

        _DropDown.options.Clear();
        List<Dropdown.OptionData> nameList = new List<Dropdown.OptionData>();
        for (int i = 0; i < 5; ++i)
        {
            // Five options: index 0 maps to army type 5, which the existing comment calls all, and
            // indices 1 to 4 map to the types with the same number.
            ArmyType type = (ArmyType)(i == 0 ? 5 : i);// 第0项为全部
            Dropdown.OptionData option = new Dropdown.OptionData();
            option.text = LTSkillManager.Instance.GetArmyTypeDesc(type);
            nameList.Add(option);
        }
        _DropDown.AddOptions(nameList);
        _DropDown.onValueChanged.RemoveAllListeners();
        _DropDown.onValueChanged.AddListener((x) => DropDownValueChanged(x));

        _DropDown.Show(0);
    }

    private void DropDownValueChanged(int index)
    {
        _CurrentSelectIndex = index;
        // Uses the same index-to-type mapping as the dropdown options.
        var armyType = (ArmyType)(index == 0 ? 5 : index);
        // The adapter component is reused if present, so a change only replaces its data source.
        var adapter = _ListViewProp.gameObject.AddComponentSafe<SkillGroupAdapter>();
        adapter.SetDataSource(LTSkillManager.Instance.GetHoldSkillCollection(armyType));
        _ListViewProp.Adapter = adapter;
    }
}
