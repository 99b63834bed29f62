/*
 * Builds a reusable confirm dialog. Create opens it in two-button style with no action set. The
 * chained setters fill the title, info and tips lines and choose the style and the confirm action.
 * The buttons, wired in StartBegin, close the dialog, and confirm then runs the stored action.
 */
using System;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通用的二次确认框（default/Game/Prefabs/UIView/SecondConfirmView，窗口名 "SecondConfirmView"）：
/// 标题、内容、提示三行文字与确认/取消按钮，链式设置：
/// SecondConfirmView.Create().SetInfoUseStringContent("id", args).SetStyle(ConfirmStyle.Ok).SetSureAction(() => ...)
/// </summary>
public class SecondConfirmView : UIViewDataBind
{
    /// <summary>
    /// Only decides whether the cancel button is shown.
    /// </summary>
    public enum ConfirmStyle
    {
        // 确认与取消
        OkCancel,
        // 只有确认
        Ok
    }

    [UIBind("text_title")]
    [HideInInspector]
    public Text _TitleText;

    [UIBind("text_info")]
    [HideInInspector]
    public Text _InfoText;

    [UIBind("text_tips")]
    [HideInInspector]
    public Text _TipsText;

    [UIBind("btn_sure")]
    [HideInInspector]
    public Button _BtnSure;

    [UIBind("btn_cancel")]
    [HideInInspector]
    public Button _BtnCancel;

    /// <summary>
    /// Runs at most once per confirm click, because each button clears it.
    /// </summary>
    private Action _SureAction;

    protected override bool IsBindOverrited
    {
        get { return false; }
    }

    public static SecondConfirmView Create()
    {
        Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/SecondConfirmView");
        SecondConfirmView view = dialog.GetComponent<SecondConfirmView>();
        // Resets the style and action, so every chain starts from two buttons and nothing to run.
        view.SetStyle(ConfirmStyle.OkCancel);
        view._SureAction = null;
        return view;
    }

    public override void StartBegin()
    {
        base.StartBegin();
        _BtnSure.AddSingleListener(() =>
        {
            // The action is taken and cleared before the dialog closes, then run. It therefore
            // runs after the dialog is gone and cannot fire twice.
            Action action = _SureAction;
            _SureAction = null;
            AUIManager.CloseDialog(dialog);
            if (action != null)
            {
                action();
            }
        });
        _BtnCancel.AddSingleListener(() =>
        {
            // Cancel drops the action without running it.
            _SureAction = null;
            AUIManager.CloseDialog(dialog);
        });
    }

    public SecondConfirmView SetTitleUseStringContent(string stringId, params object[] args)
    {
        return SetText(_TitleText, stringId, args);
    }

    public SecondConfirmView SetInfoUseStringContent(string stringId, params object[] args)
    {
        return SetText(_InfoText, stringId, args);
    }

    public SecondConfirmView SetTipsUseStringContent(string stringId, params object[] args)
    {
        return SetText(_TipsText, stringId, args);
    }

    /// <summary>
    /// 提示行直接用给定的文字（空时隐藏）
    /// </summary>
    public SecondConfirmView SetTips(string tips)
    {
        // A null or empty tip clears the line and hides it.
        _TipsText.text = tips;
        _TipsText.gameObject.SetActive(!string.IsNullOrEmpty(tips));
        return this;
    }

    public SecondConfirmView SetStyle(ConfirmStyle style)
    {
        // Ok hides cancel, and OkCancel shows it.
        _BtnCancel.gameObject.SetActive(style == ConfirmStyle.OkCancel);
        return this;
    }

    /// <summary>
    /// 点确认时执行（确认框先关闭）
    /// </summary>
    public SecondConfirmView SetSureAction(Action action)
    {
        _SureAction = action;
        return this;
    }

    /// <summary>
    /// 文字为 stringId 的本地化内容（stringId 为空时隐藏这一行）
    /// </summary>
    SecondConfirmView SetText(Text text, string stringId, object[] args)
    {
        // An empty stringId hides the line and clears its text, so no stale text stays from an
        // earlier use.
        bool isShow = !string.IsNullOrEmpty(stringId);
        text.gameObject.SetActive(isShow);
        text.text = isShow ? ZaldeVexTools.GetStringContentFormat(stringId, args) : string.Empty;
        return this;
    }
}
