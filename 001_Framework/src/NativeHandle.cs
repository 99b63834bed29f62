/*
 * A lazily created singleton that gives desktop fallbacks for native calls: the engine's
 * persistent path, an immediate all-granted permission reply, a logged notice instead of
 * permission settings, quitting, and restarting by loading the VersionUpdate scene.
 */
using UnityEngine;

/// <summary>
/// 调用原生层的入口。桌面平台没有原生层：用引擎自己的实现。
/// </summary>
public class NativeHandle
{
    static NativeHandle _instance;

    public static NativeHandle Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NativeHandle();
            }
            return _instance;
        }
    }

    public string PersistentDataPath
    {
        get { return Application.persistentDataPath; }
    }

    /// <summary>
    /// 请求权限：桌面平台无需申请，直接回调全部允许
    /// </summary>
    public void GetPermission()
    {
        GameObject go = GameObject.Find("permissionObject");
        // With no permissionObject in the scene, the request gets no reply at all.
        if (go != null)
        {
            go.SendMessage("PermissionOnAllOk", string.Empty);
        }
    }

    public void ShowPermissionSetting()
    {
        Debug.Log("NativeHandle: no permission settings on this platform");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void RestartApp()
    {
        Application.LoadLevel("VersionUpdate");
    }
}
