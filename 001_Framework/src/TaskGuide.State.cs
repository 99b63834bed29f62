/*
 * Lets callers ask whether a guide is active, and report UI actions. TestComplete completes the
 * active guide when any reported action appears inside its skipCondition.
 */
using UnityEngine;

/// <summary>
/// 引导是否在进行、界面操作是否完成了当前引导（BGuide/AGuide 的调用者用）
/// </summary>
public partial class TaskGuide : MonoBehaviour
{
    public bool IsGuideRunning()
    {
        return activeGuide != null;
    }

    /// <summary>
    /// 界面上的一个操作（如 "clickbutton_BuildFunction"）：当前引导以它为完成条件时，完成当前引导
    /// </summary>
    public void TestComplete(string[] tests)
    {
        if (activeGuide == null || string.IsNullOrEmpty(activeGuide.skipCondition))
        {
            return;
        }
        for (int i = 0; i < tests.Length; i++)
        {
            // This is a substring test. With skipCondition "clickbutton_BuildFunction", the test
            // "clickbutton_Build" also matches.
            if (activeGuide.skipCondition.Contains(tests[i]))
            {
                ActiveGuideComplete();
                return;
            }
        }
    }
}
