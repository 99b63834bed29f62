/*
 * Shows text tips and confirm dialogs whose texts come from the Stringcontent table.
 * ShowInternationalTip resolves the text with GetContent, fills placeholders with Format, and
 * hands the result to the tip view both through ANetModulesDataAtlas.generalTip while ShowTip runs
 * and directly on its textContent. ShowYesOrNoDialog and ShowYesDialog both go through
 * ShowConfirm, which rewires the view's OK and close buttons so that each closes the dialog before
 * running its callback. The static tipsParam is shared: a tip call that passes param sets it, and
 * later tips and confirm dialogs format with it.
 */
using System;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通用提示框：文字提示（generalTips，ViewGeneralTipsLogic）与是/否确认框（generalTips_yesORno，ViewSecondConfirmLogic）。
/// 文字为文字表中的 stringId，{0}… 依次填入 tipsParam（为空时用 ANetModulesDataAtlas.generalTip）
/// </summary>
public class ACommonDialogUtils : Singleton<ACommonDialogUtils>
{
    public const string GeneralTipsPath = AUIManager.UIViewPath + "generalTips";
    public const string YesOrNoViewId = "generalTips_yesORno";

    /// <summary>
    /// 当前提示的参数，提示窗口销毁时清空
    /// </summary>
    public static string[] tipsParam = new string[0];

    /// <summary>
    /// 文字提示：内容为文字表中的stringId（表中没有时为defaultContent，再没有时为stringId本身），
    /// 按param（或ANetModulesDataAtlas.generalTip）填入参数；提示关闭后调用onClosed
    /// </summary>
    public Dialog ShowInternationalTip(string stringId, Action<Dialog> onClosed = null, string[] param = null, string defaultContent = "")
    {
        // A null param keeps whatever tipsParam already holds, so a call without param can reuse
        // an earlier call's arguments.
        if (param != null)
        {
            tipsParam = param;
        }
        // When tipsParam is null or empty, the arguments fall back to
        // ANetModulesDataAtlas.generalTip.
        string[] args = tipsParam != null && tipsParam.Length > 0 ? tipsParam : ANetModulesDataAtlas.generalTip;
        string content = Format(GetContent(stringId, defaultContent), args);

        // generalTips 绑定时以 generalTip 填它的 "{0}"
        ANetModulesDataAtlas.generalTip = new string[] { content };
        // generalTip holds the finished text only while ShowTip runs; afterwards it holds one
        // empty string instead of the earlier arguments.
        Dialog dialog = AUIManager.ShowTip(GeneralTipsPath);
        ANetModulesDataAtlas.generalTip = new string[] { string.Empty };
        // When no dialog is shown, null is returned and onClosed is never registered.
        if (dialog == null)
        {
            return null;
        }
        ViewGeneralTipsLogic logic = dialog.GetComponent<ViewGeneralTipsLogic>();
        if (logic != null && logic.textContent != null)
        {
            // The text is also set directly on the view's field after the view is created.
            logic.textContent.text = content;
        }
        dialog.AddClosed(onClosed);
        return dialog;
    }

    /// <summary>
    /// 是/否确认框（View表中的viewId）：内容为stringId，两个按钮的文字为yesStringId、noStringId；
    /// 点“是”或“否”都先关闭确认框，再调用onYes或onNo
    /// </summary>
    public Dialog ShowYesOrNoDialog(string stringId, string yesStringId, string noStringId, Action onYes, Action onNo, string viewId = YesOrNoViewId)
    {
        return ShowConfirm(viewId, stringId, yesStringId, noStringId, onYes, onNo, true);
    }

    /// <summary>
    /// 只有“确定”的确认框（showCancel为true时也有“取消”）：点确定后关闭并调用onYes
    /// </summary>
    public Dialog ShowYesDialog(string stringId, Action onYes, bool showCancel = false)
    {
        // The buttons use the "ok" and "cancel" texts, and no onNo is passed; with showCancel
        // false the close button is hidden.
        return ShowConfirm(YesOrNoViewId, stringId, "ok", "cancel", onYes, null, showCancel);
    }

    private Dialog ShowConfirm(string viewId, string stringId, string yesStringId, string noStringId, Action onYes, Action onNo, bool showNo)
    {
        Dialog dialog = ZaldeVexTools.ShowDialog(viewId);
        if (dialog == null)
        {
            return null;
        }
        ViewSecondConfirmLogic logic = dialog.GetComponent<ViewSecondConfirmLogic>();
        if (logic == null)
        {
            // The dialog is still returned without its text or buttons set, so the caller's
            // callbacks are never wired.
            ADebug.LogError("{0} has no ViewSecondConfirmLogic", viewId);
            return dialog;
        }
        if (logic.textContent != null)
        {
            // stringId is passed as its own default, so a missing table row shows the id itself.
            logic.textContent.text = Format(GetContent(stringId, stringId), tipsParam);
        }

        Button yes = logic.btnOK;
        if (yes != null)
        {
            SetButtonText(yes, yesStringId);
            // Old listeners are removed first; otherwise a reused button would also run the
            // callbacks of earlier dialogs.
            yes.onClick.RemoveAllListeners();
            yes.onClick.AddListener(delegate
            {
                // The dialog is closed before the callback runs.
                AUIManager.CloseDialog(dialog);
                if (onYes != null)
                {
                    onYes();
                }
            });
        }

        Button no = dialog.closeButton;
        // If the close button is the OK button itself, it is left alone so the OK wiring above
        // stays in place.
        if (no != null && no != yes)
        {
            no.gameObject.SetActive(showNo);
            SetButtonText(no, noStringId);
            no.onClick.RemoveAllListeners();
            no.onClick.AddListener(delegate
            {
                AUIManager.CloseDialog(dialog);
                if (onNo != null)
                {
                    onNo();
                }
            });
        }
        return dialog;
    }

    private static void SetButtonText(Button button, string stringId)
    {
        Text text = button.GetComponentInChildren<Text>(true);
        // An empty stringId leaves the text from the prefab unchanged.
        if (text != null && !string.IsNullOrEmpty(stringId))
        {
            text.text = ZaldeVexTools.GetStringContentFormat(stringId);
        }
    }

    private static string GetContent(string stringId, string defaultContent)
    {
        // The lookup falls back in two steps: the table row's content, then defaultContent, then
        // stringId. For example, GetContent("x", "") with no row for "x" returns "x".
        Stringcontent row = string.IsNullOrEmpty(stringId) ? null : ADataAtlasManager.GetDataWithTypeById<Stringcontent>(stringId);
        if (row != null && row.content != null)
        {
            return row.content;
        }
        return string.IsNullOrEmpty(defaultContent) ? stringId : defaultContent;
    }

    /// <summary>
    /// 有参数时填入；参数不够时原样返回
    /// </summary>
    private static string Format(string content, string[] args)
    {
        if (string.IsNullOrEmpty(content) || args == null || args.Length == 0)
        {
            return content;
        }
        // A template that needs more arguments than it is given, such as "{0} and {1}" with one
        // argument, throws FormatException and is returned unfilled.
        try
        {
            return string.Format(content, args);
        }
        catch (FormatException)
        {
            return content;
        }
    }
}
