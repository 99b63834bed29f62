/*
 * Dialog listing the skills that an army can equip, grouped by army type through
 * SkillGroupAdapter. A click on a skill cell opens the skill detail view in equip state for the
 * stored army and hole. The click listener is added in StartBegin and removed in Destroy.
 */
using Framework;
using System;
using UnityEngine;

public class SkillSelectView : UIViewDataBind
{
    [UIBind("list_grid")]
    [HideInInspector]
    public ListViewPro _ListViewProp;

    private Action<string> _EventHandlerSkillCellClick = null;

    public string ArmyId { get; private set; }
    /// <summary>
    /// Holds the holdId passed to Create and UpdateUI.
    /// </summary>
    public int HoleId { get; private set; }

    public static SkillSelectView Create(string armyId, int holdId)
    {
        var dialog = AUIManager.OpenDialog(@"default/Game/Prefabs/UIView/SkillSelectView");
        var skillview = dialog.GetComponent<SkillSelectView>();
        skillview.UpdateUI(armyId, holdId);

        return skillview;
    }

    public override void StartBegin()
    {
        base.StartBegin();

        _EventHandlerSkillCellClick = (skillId) =>
        {
            // ArmyId and HoleId are read when the click happens, so the latest UpdateUI values are
            // used.
            SkillDetailView.Create(ArmyId, HoleId, skillId, SkillDetailView.STATE_EQUIP);
        };

        EventDispatcher.AddEventListener("SkillCellClick", _EventHandlerSkillCellClick);
    }

    public override void Destroy()
    {
        base.Destroy();

        EventDispatcher.RemoveEventListener("SkillCellClick", _EventHandlerSkillCellClick);
    }

    public void UpdateUI(string armyId, int holdId)
    {
        ArmyId = armyId;
        HoleId = holdId;

        // Reuses the list's adapter component and replaces its data with the equipable skills for
        // this army.
        var adapter = _ListViewProp.gameObject.AddComponentSafe<SkillGroupAdapter>();
        adapter.SetDataSource(LTSkillManager.Instance.GetCanEquipSkillCollection(armyId));
        _ListViewProp.Adapter = adapter;
    }
}
