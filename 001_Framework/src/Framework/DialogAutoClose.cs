/*
 * Every time the object is enabled, waits delay seconds and then passes the Dialog on the same
 * object to AUIManager.CloseDialog; deactivating the object first stops the wait.
 */
using System.Collections;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 自动关闭：挂在窗口（Dialog）根节点上，窗口显示delay秒后由AUIManager关闭（如使用道具后的特效提示）
    /// </summary>
    public class DialogAutoClose : MonoBehaviour
    {
        public float delay = 2f;

        void OnEnable()
        {
            StartCoroutine(CloseLater());
        }

        IEnumerator CloseLater()
        {
            yield return new WaitForSeconds(delay);
            AUIManager.CloseDialog(GetComponent<Dialog>());
        }
    }
}
