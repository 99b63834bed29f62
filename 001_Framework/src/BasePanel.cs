/*
 * A panel that finds the first VisibleList on itself or on an active child, since
 * GetComponentInChildren skips inactive ones. VisibleList records which child is selected and
 * ignores any index outside its child range.
 */
using UnityEngine;

/// <summary>
/// 界面上的一个面板（如 HUD）：取它里面正显示着的列表（如建造队列）
/// </summary>
public class BasePanel : MonoBehaviour
{
    public VisibleList GetVisibleList()
    {
        return GetComponentInChildren<VisibleList>();
    }

    /// <summary>
    /// 正显示着的列表：选中第几项，m_VisualChild 为选中的那一项
    /// </summary>
    public class VisibleList : MonoBehaviour
    {
        public GameObject m_VisualChild;

        public void SelectChild(int index)
        {
            if (index >= 0 && index < transform.childCount)
            {
                m_VisualChild = transform.GetChild(index).gameObject;
            }
        }
    }
}
