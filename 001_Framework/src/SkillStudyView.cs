/*
 * Skill study dialog showing a skill's name, icon, slot count and progress, with a list of
 * fragments that can be spent on it. A click on a fragment opens the fragment dialog. When a
 * skill-data change arrives for this skill, the dialog closes and refreshes the group view once
 * the skill is active; otherwise it redraws itself and plays an effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Framework;
using System;

public class SkillStudyView : UIViewDataBind
{
    [UIBind("frag_list")]
    [HideInInspector]
    public AListView _ListView;
    [UIBind("text_count")]
    [HideInInspector]
    public Text _SkillCountText;
    [UIBind("text_name")]
    [HideInInspector]
    public Text _SkillNameText;
    [UIBind("text_progress")]
    [HideInInspector]
    public Text _SkillProgressText;
    [UIBind("img_icon")]
    [HideInInspector]
    public MyImage _SkillIcon;
    [UIBind("eff_point")]
    [HideInInspector]
    public ParticleSystem _EffectPoint;

    private Action<string> _EventSkillDataChanged = null;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    public string SkillId { get; private set; }

    public static SkillStudyView Create(string skillId)
    {
        var dialog = AUIManager.OpenDialog(@"default/Game/Prefabs/UIView/SkillStudyView");
        var view = dialog.GetComponent<SkillStudyView>();
        view.UpdateUI(skillId);

        return view;
    }

    public override void Destroy()
    {
        base.Destroy();

        EventDispatcher.RemoveEventListener("SkillDataChanged", _EventSkillDataChanged);
    }

    public override void StartBegin()
    {
        base.StartBegin();

        _EventSkillDataChanged = (skillId) =>
        {
            // Changes to other skills are ignored.
            if (skillId != SkillId)
                return;

            var skillData = LTSkillManager.Instance.GetSkill(SkillId);

            if (skillData.IsActive)
            {
                // Closing happens before the group view refresh and the tip.
                AUIManager.CloseDialog("SkillStudyView");

                var dialog = AUIManager.openedDialogs["SkillGroupView"];
                if (dialog != null)
                {
                    var groupView = dialog.GetComponent<SkillGroupView>();
                    groupView.UpdateUI();
                }

                RedAlertTools.ShowEffectTips("skill_study_tips");
            }
            else
            {
                UpdateUI(SkillId);
                _EffectPoint.gameObject.SetActive(true);
                _EffectPoint.Play(true);
            }
        };

        EventDispatcher.AddEventListener("SkillDataChanged", _EventSkillDataChanged);
    }

    public void UpdateUI(string skillId)
    {
        SkillId = skillId;

        var skillData = LTSkillManager.Instance.GetSkill(skillId);
        // Free slots are the upper limit minus the armies already using the skill; for example a
        // limit of 3 with one army shows "2/3".
        var currCount = skillData.SkillData.assemblyUpperLimit - CardsManager.GetArmyIdWithSkillId(skillId).Count;
        _SkillCountText.text = L2RUtils.MergeStr(currCount, "/", skillData.SkillData.assemblyUpperLimit);
        _SkillNameText.text = skillData.SkillData.skillName.GetStringContentSafe();
        // An active skill shows a normal icon and no progress, and an inactive one shows a gray
        // icon and its percentage.
        if (skillData.IsActive)
        {
            _SkillIcon.SetGray(false);
            _SkillProgressText.SetActive(false);
        }
        else
        {
            _SkillIcon.SetGray(true);
            _SkillProgressText.SetActive(true);
            _SkillProgressText.text = L2RUtils.MergeStr(skillData.GetActiveProgress(), "%");
        }

        var adapter = _ListView.gameObject.AddComponentSafe<ViewFragmentPackageAdapter>();
        var fragList = getFragmentDataList(skillId);
        adapter.SetFragmentDataList(fragList);
        // The handler is set only once on the reused adapter, and because it reads SkillId at
        // click time it follows later UpdateUI calls.
        if (null == adapter.OnItemClick)
            adapter.OnItemClick = (fragmentData) => { SkillFragmentStudyView.Create(SkillId, fragmentData.id); };

        _ListView.Adapter = adapter;
    }

    private List<FragmentData> getFragmentDataList(string skillId)
    {
        var skillData = ADataAtlasManager.GetDataWithTypeById<ArmySkill>(skillId);
        // A skill with no ex entries shows every fragment.
        if (null == skillData.ex || 0 == skillData.ex.Count)
            return FragmentManager.Instance.fragmentList;

        // The part of ex[0] before the first ':' is parsed as an item level, so "3:..." selects
        // level-3 fragments; int.Parse throws if that part is not an integer.
        var strLevel = int.Parse(skillData.ex[0].Split(':')[0]);
        var result = new List<FragmentData>();
        foreach (var item in FragmentManager.Instance.fragmentList)
        {
            var tableData = ADataAtlasManager.GetDataWithTypeById<Item>(item.id);
            if (tableData.itemLevel == strLevel)
                result.Add(item);
        }

        return result;
    }
}
