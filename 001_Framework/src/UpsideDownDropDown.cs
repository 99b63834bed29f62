using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A drop-down whose list (template) opens above it. Show(index) picks the option at index (its onValueChanged runs) and shows it as the caption.
/// </summary>
public class UpsideDownDropDown : Dropdown
{
    public void Show(int index)
    {
        if (options.Count == 0)
        {
            return;
        }
        int picked = Mathf.Clamp(index, 0, options.Count - 1);
        if (picked == value)
        {
            onValueChanged.Invoke(picked);
        }
        value = picked;
        RefreshShownValue();
    }
}
