/*
 * Asks the native layer for runtime permissions and receives the outcome through the two public
 * string-taking methods. GetPermission first adds a PermissionHelper on a GameObject named
 * "permissionObject", then calls NativeHandle, so the receiver exists before any result comes
 * back. A denial stops any loading indicator and shows a dialog that opens permission settings and
 * quits. Success sets SDKMsg.instance.IsGetAllPermission.
 */
using UnityEngine;
using Framework;

/// <summary>
/// 权限工具类
/// </summary>
[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
public class PermissionHelper : MonoBehaviour
{
    //语言
    private const string NO_PERMISSION_ZH = "msg_can_not_get_permission";

    static System.Action action = null;

    /// <summary>
    /// 获取某个权限时，这个权限被拒绝，Backup层回调
    /// </summary>
    /// <param name="permission"></param>
    public void PermissionOnDenied(string permission)
    {
        Debug.Log("#######################PermissionOnDenied");
        // 如果出现提示框，取消 Loading
        if (AUIManager.instance.aloading != null)
        {
            AUIManager.instance.aloading.Stop();
        }

        // The dialog is given the message key from NO_PERMISSION_ZH and offers a single confirm
        // button.
        ACommonDialogUtils.Instance.ShowYesDialog(NO_PERMISSION_ZH, () =>
        {
            NativeHandle.Instance.ShowPermissionSetting();
            // The app quits right after opening settings rather than waiting for the user to come
            // back.
            Application.Quit();
        });
    }

    /// <summary>
    /// 所有权限都已经允许，Backup层回调
    /// </summary>
    /// <param name="msg"></param>
    public void PermissionOnAllOk(string msg)
    {
        Debug.Log("#######################PermissionOnAllOk");

        SDKMsg.instance.IsGetAllPermission = true;

    }

    /// <summary>
    /// 向Backup层请求权限
    /// </summary>
    public static void GetPermission()
    {
        // 挂载脚本(逻辑层)，用于监听权限请求结果
        new GameObject("permissionObject").AddComponent<PermissionHelper>();

        // 向Backup层发送权限请求
        NativeHandle.Instance.GetPermission();
    }
}
