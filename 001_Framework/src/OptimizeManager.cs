/*
 * Registers debug menu entries through DebugAttribute, whose first argument is a menu path built
 * from group prefixes; Debug_Window shows each entry as a button and invokes it through the
 * attribute when pressed or after a value is typed.
 */
using System;
using System.Reflection;
using System.Text;

public class OptimizeManager
{
    /// <summary>
    /// A bool field entry; Debug_Window labels bool entries with a check or a cross from the
    /// current value.
    /// </summary>
    [DebugAttribute("  优化  / 资源回收", true, false, 1)]
    public static bool useObjectRecycler = true;
} 

public class OptimizeTest
{
    /// <summary>
    /// 优化菜单
    /// </summary>
    public const string OptimizeMenu = "  优化  / ";

    /// <summary>
    /// 设置菜单
    /// </summary>
    public const string SettingMenu = "  设置  / ";

    /// <summary>
    /// 命令菜单
    /// </summary>
    public const string CommandMenu = "  命令  / ";

    /// <summary>
    /// 关闭界面
    /// </summary>
    [DebugAttribute("关闭测试窗口")]
    public static void CloseWindow()
    {
        // Only hides the window; the component stays enabled, so F5 or the tap sequence brings it
        // back.
        Debug_Window.Instance.EnableWindow(false);
    }

    /// <summary>
    /// 设置Log开关
    /// </summary>
    [DebugAttribute(SettingMenu + "打开Log", false, false, 1)]
    public static void LogEnabled(bool isopen)
    {
    }

    /// <summary>
    /// 设置reporter开关
    /// </summary>
    [DebugAttribute(SettingMenu + "打开Reporter", false, false, 1)]
    public static void ReporterEnable(bool actived)
    {
        // Does nothing when no reporter instance exists.
        if (DebugReportGUI.Self)
        {
            DebugReportGUI.Self.ShowWindow(actived);
        }
    }

    /// <summary>
    /// 设置语言
    /// </summary>
    [DebugAttribute(SettingMenu + "设置语言", "zh", false, 1)]
    public static void SetLanguage(string language)
    {
        // The typed text is passed on unchanged as the language nick.
        Framework.Singleton<ALocalizeManager>.Instance.SetLanguageNick(language);
    }

    [DebugAttribute(SettingMenu + "放大窗口")]
    public static void EnlargeWindow()
    {
        // Changes the static button sizes, which the menu window's size is recomputed from on the
        // next draw.
        Debug_Window.EnlargeWindow();
    }

    [DebugAttribute(SettingMenu + "缩小窗口")]
    public static void ShrinkWindow()
    {
        Debug_Window.ShrinkWindow();
    }

    /// <summary>
    /// String entries receive the text typed into the menu's edit field.
    /// </summary>
    [DebugAttribute(CommandMenu + "锁定渠道号", "七位数字", false, 1)]
    public static void LockChannel(string input)
    {
        // The input must parse as an int but is stored as typed, and only when the SDKMsg instance
        // exists: "0012345" passes and keeps its leading zeros.
        int result = 0;
        if (!int.TryParse(input, out result))
        {
            return;
        }
        if (SDKMsg.instance && !string.IsNullOrEmpty(input))
        {
            SDKMsg.instance.isLockChannel = true;
            SDKMsg.instance.FILE_LOCKCHANNEL = input;
        }
    }

    [DebugAttribute(CommandMenu + "锁定服务器", "五位数字", false, 1)]
    public static void LockServerID(string input)
    {
        int result = 0;
        if (!int.TryParse(input, out result))
        {
            return;
        }
    }

    /// <summary>
    /// A parameterless overload of LockChannel registered as its own entry, which returns to the
    /// login screen.
    /// </summary>
    [DebugAttribute(CommandMenu + "返回登录")]
    public static void LockChannel()
    {
        Global.instance.GoBackLogin();
    }

    [DebugAttribute(CommandMenu + "切换账号", "账号密码用:隔开", false, 1)]
    public static void SwitchAccount(string input)
    {
        // Needs exactly one colon: "name:pw" splits into two parts, while no colon or "a:b:c" is
        // ignored, and ":" gives two empty strings. The pair goes to the login view and into
        // PlayerPrefs before returning to login.
        if (!string.IsNullOrEmpty(input) && input.Split(':').Length == 2)
        {
            string[] accountAndPassword = input.Split(':');
            ViewLoginLogic.accountText = accountAndPassword[0];
            ViewLoginLogic.passwordText = accountAndPassword[1];
            UnityEngine.PlayerPrefs.SetString("name", ViewLoginLogic.accountText);
            UnityEngine.PlayerPrefs.SetString("password", ViewLoginLogic.passwordText);
            UnityEngine.PlayerPrefs.Save();
            Global.instance.GoBackLogin();
        }
    }

    [DebugAttribute(CommandMenu + "打印账号密码")]
    public static void LogAccount()
    {
        // Logs the in-memory pair beside the saved pair so the two can be compared.
        UnityEngine.Debug.LogErrorFormat("ViewLoginLogic : {0} -> {1}", ViewLoginLogic.accountText, ViewLoginLogic.passwordText);
        UnityEngine.Debug.LogErrorFormat("PlayerPrefs : {0} -> {1}", UnityEngine.PlayerPrefs.GetString("name"), UnityEngine.PlayerPrefs.GetString("password"));
    }


    [DebugAttribute(CommandMenu + "开启指引")]
    public static void StartGuide()
    {
        // Activates the guide object before starting the guide; StopGuide deactivates it first.
        BGuide.Instance.gameObject.SetActive(true);
        BGuide.Instance.StartGuide();
    }


    [DebugAttribute(CommandMenu + "停止指引")]
    public static void StopGuide()
    {
        BGuide.Instance.gameObject.SetActive(false);
        BGuide.Instance.StopGuide();
    }


    [DebugAttribute(CommandMenu + "通知变化")]
    public static void NotifyChanged()
    {
        // Fires the item, resource and gold change notifications in that order.
        ANotifications.OnItemChange();
        ANotifications.OnResouceOnceChange();
        ANotifications.OnGoldChange();
    }

    [DebugAttribute(CommandMenu + "打印NetLog")]
    public static void PrintNetLog()
    {
        // Looked up by name through reflection and invoked with no target and no arguments;
        // nothing happens when no public method of that name exists.
        if (typeof(Framework.ANetManager).GetMethod("WriteLog") != null)
            typeof(Framework.ANetManager).GetMethod("WriteLog").Invoke(null, null);
    }

    [DebugAttribute(CommandMenu + "停止NetLog")]
    public static void StopNetLog()
    {
        // Same reflection lookup as PrintNetLog, for the method that stops recording.
        if (typeof(Framework.ANetManager).GetMethod("StopRecord") != null)
            typeof(Framework.ANetManager).GetMethod("StopRecord").Invoke(null, null);
    }

    [DebugAttribute(CommandMenu + "开始NetLog")]
    public static void StartNetLog()
    {
        // Same reflection lookup, for the method that starts recording.
        if (typeof(Framework.ANetManager).GetMethod("StartRecord") != null)
            typeof(Framework.ANetManager).GetMethod("StartRecord").Invoke(null, null);
    }
}
