/*
 * Plain data holder with no behaviour of its own.
 */
using UnityEngine;

/// <summary>
/// 加速界面里的一种道具格：它的按钮键名和两种加速道具的 id
/// </summary>
public class UseItemComponent : MonoBehaviour
{
    public string m_key;
    public string m_SkillPropId;
    public string m_merlinPropId;
}
