using Framework;
using UnityEngine;

/// <summary>
/// 新手引导的静态入口（第三个名字）：状态和操作都落在 TaskGuide 的那个对象上
/// </summary>
public static class AGuide
{
    /// <summary>
    /// 暂停引导（如任务界面跳转时）
    /// </summary>
    public static bool isPause = false;

    /// <summary>
    /// 引导时镜头不许拖动
    /// </summary>
    public static bool isCameraPause = false;

    /// <summary>
    /// 正在等界面操作来完成引导
    /// </summary>
    public static bool isTestTrigger = false;

    /// <summary>
    /// 引导选中的世界地块，(-1,-1) 表示没有
    /// </summary>
    public static Vector2 selectedTile = -Vector2.one;

    /// <summary>
    /// 告诉服务器一段引导完成了（服务器记下，下次登录时随登录回包发回）
    /// </summary>
    public const int CS_GUIDE_COMPLETED = 751;

    public static void SendGuideCompletedMessage(string guideId)
    {
        ANetManager.SocketGameSend((NetStream writer) =>
        {
            writer.WriteInt32(CS_GUIDE_COMPLETED);
            writer.WriteString16(guideId);
        });
    }

    public static bool isRunning
    {
        get { return TaskGuide.Instance.IsGuideRunning(); }
    }

    public static void GuideTestComplete(params string[] tests)
    {
        TaskGuide.Instance.TestComplete(tests);
    }

    /// <summary>
    /// 引导对话：content 是文字 id，args 填进文字里
    /// </summary>
    public static void Dialogue2(string prefabName, string name, string content, params object[] args)
    {
        TaskGuide.Instance.Dialogue(prefabName, name, ZaldeVexTools.GetStringContentFormat(content, args));
    }
}
