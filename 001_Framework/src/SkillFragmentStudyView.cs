/*
 * Dialog for choosing how many fragments to spend on a skill. The count is shared by the buttons,
 * slider and input field, and every change goes through UpdateByCount, which clamps it and
 * refreshes each control. The use button closes the dialog and sends one request with the chosen
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using UnityEngine.Events;

public class SkillFragmentStudyView : UIViewDataBind
{
    [UIBind("btn_reduce_num")]
    [HideInInspector]
    public Button _BtnReduce;
    [UIBind("btn_add_num")]
    [HideInInspector]
    public Button _BtnAdd;
    [UIBind("btn_add_max")]
    [HideInInspector]
    public Button _BtnAddMax;
    [UIBind("InputField")]
    [HideInInspector]
    public InputField _InputField;
    [UIBind("select_slider")]
    [HideInInspector]
    public Slider _Slider;
    [UIBind("item_nmb_3")]
    [HideInInspector]
    public Text _ItemInfoText;
    [UIBind("btn_use")]
    [HideInInspector]
    public Button _BtnUse;

    /// <summary>
    /// The chosen count, always kept between 0 and the current maximum by UpdateByCount.
    /// </summary>
    private int _CurrentCount = 0;

    /// <summary>
    /// 技能ID
    /// </summary>
    public string SkillId { get; private set; }
    /// <summary>
    /// 技能残片ID
    /// </summary>
    public string FragmentId { get; private set; }

    /// <summary>
    /// Opens the prefab, then fills the view; UpdateUI must run before the dialog is used, because
    /// it sets the ids that the handlers read.
    /// </summary>
    public static Dialog Create(string skillId, string fragmentId)
    {
        var dialog = AUIManager.OpenDialog(@"default/Game/Prefabs/UIView/SkillFragmentStudyView");
        var view = dialog.GetComponent<SkillFragmentStudyView>();
        view.UpdateUI(skillId, fragmentId);

        return dialog;
    }

    public void UpdateUI(string skillId, string fragmentId)
    {
        SkillId = skillId;
        FragmentId = fragmentId;

        InitalizeEvent();
        // Starting at int.MaxValue clamps to the maximum, so the dialog opens with the largest
        // allowed count.
        UpdateByCount(int.MaxValue);
    }

    private void InitalizeEvent()
    {
        if (_BtnAdd.onClick.GetPersistentEventCount() > 0)
            return;

        var skillData = LTSkillManager.Instance.GetSkill(SkillId);

        var maxCount = (int)FragmentManager.Instance.GetCount(FragmentId);
        // The maximum is the smaller of fragments owned and fragments still needed; for example
        // owning 10 with 8 required and 3 done gives min(10, 5) = 5.
        maxCount = Mathf.Min(maxCount, skillData.ActiveRequireCount - skillData.CurrentActiveCount);

        _Slider.minValue = 0;
        _Slider.maxValue = maxCount;

        _BtnReduce.AddSingleListener(() =>
        {
            UpdateByCount(_CurrentCount - 1);
        });

        _BtnAdd.AddSingleListener(() =>
        {
            UpdateByCount(_CurrentCount + 1);
        });

        _BtnAddMax.AddSingleListener(() =>
        {
            // maxCount was captured when the handlers were built, so this uses that value;
            // UpdateByCount clamps it against the current limit again.
            UpdateByCount(maxCount);
        });

        _BtnUse.AddSingleListener(() =>
        {
            AUIManager.CloseDialog(gameObject.GetComponent<Dialog>());

            // Nothing is sent for a count of 0; the dialog still closes.
            if (_CurrentCount > 0)
            {
                ANetManager.SocketGameSend((writer) =>
                {
                    int selectedPkgIndex = 1;
                    // Writes the message id 240, the skill id, a package count of 1, then the
                    // fragment id and chosen count for each package.
                    writer.WriteInt32(240);
                    writer.WriteString16(SkillId);
                    writer.WriteInt32(selectedPkgIndex);
                    for (int i = 0; i < selectedPkgIndex; ++i)
                    {
                        writer.WriteString16(FragmentId);
                        writer.WriteInt32(_CurrentCount);
                    }
                }
                , null);
            }
        });

        // Clearing first keeps repeated initialisation from adding the same handler twice.
        _Slider.onValueChanged.RemoveAllListeners();
        _Slider.onValueChanged.AddListener((float value) =>
        {
            UpdateByCount((int)value);
        });

        _InputField.onEndEdit.RemoveAllListeners();
        _InputField.onEndEdit.AddListener((string value) =>
        {
            // Text that does not parse as an integer leaves the count unchanged.
            int inputTime = _CurrentCount;
            if (int.TryParse(value, out inputTime))
                UpdateByCount(inputTime);
        });
    }

    private void UpdateByCount(int count)
    {
        var skillData = LTSkillManager.Instance.GetSkill(SkillId);

        var maxCount = (int)FragmentManager.Instance.GetCount(FragmentId);
        maxCount = Mathf.Min(maxCount, skillData.ActiveRequireCount - skillData.CurrentActiveCount);

        // Every input path goes through this clamp, so the slider, input field and stored count
        // always agree.
        _CurrentCount = count = Mathf.Clamp(count, 0, maxCount);
        _InputField.text = count.ToString();
        _Slider.value = count;
        // The percentage uses integer division, so 3 of 8 required gives 300 / 8 = 37%.
        _ItemInfoText.text = L2RUtils.MergeStr(100 * count / skillData.ActiveRequireCount, "%");
    }

}
