using System;
using Framework;
using UnityEngine;

/// <summary>
/// 按窗口的类型（界面逻辑类）查询、关闭、打开窗口；窗口就是 AUIManager 打开的 Dialog，类型是它上面的界面逻辑组件
/// </summary>
public class UIWindowSystem
{
    public const string PREFAB_FOLDER = "default/Game/Prefabs/UIView/";

    public static readonly UIWindowSystem instance = new UIWindowSystem();

    /// <summary>
    /// 有这种窗口开着
    /// </summary>
    public static bool IsPresent(Type windowType)
    {
        return FindDialog(windowType) != null;
    }

    static Dialog FindDialog(Type windowType)
    {
        foreach (Dialog dialog in AUIManager.openedDialogs.Values)
        {
            if (dialog != null && dialog.gameObject.activeSelf && dialog.GetComponent(windowType) != null)
            {
                return dialog;
            }
        }
        return null;
    }

    /// <summary>
    /// 最上面那个窗口的类型（没有窗口时为 null）
    /// </summary>
    public Type GetTopWindow()
    {
        Dialog top = AUIManager.GetCurrentDialog();
        if (top == null)
        {
            return null;
        }
        UIViewDataBind logic = top.GetComponent<UIViewDataBind>();
        return logic != null ? logic.GetType() : null;
    }

    public void Close(Type windowType)
    {
        Dialog dialog = FindDialog(windowType);
        if (dialog != null)
        {
            AUIManager.CloseDialog(dialog);
        }
    }

    /// <summary>
    /// 打开窗口：预制件与界面逻辑类同名；args 交给界面的 FillDataFromSouce
    /// </summary>
    public void OpenWindow(Type windowType, object[] args)
    {
        Dialog dialog = AUIManager.OpenDialog(PREFAB_FOLDER + windowType.Name);
        if (dialog == null || args == null)
        {
            return;
        }
        UIViewDataBind logic = dialog.GetComponent(windowType) as UIViewDataBind;
        if (logic != null)
        {
            string[] source = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                source[i] = args[i] == null ? null : args[i].ToString();
            }
            logic.FillDataFromSouce(source);
        }
    }
}
