/*
 * Expression functions that open screens from the View table: each looks up the View row by id and
 * opens its prefab at view.path + view.uID through AUIManager. ShowView hands back the opened
 * dialog and may switch its tab. ShowNormalSecondConfirmView fills the confirm box's texts, makes
 * OK close it, and returns 0.
 */
using Framework;
using UnityEngine.UI;

public static partial class ACustomExpression
{
    #region View
    /// <summary>
    /// 打开View表中的界面：ShowView(viewId, default)
    /// </summary>
    public static object ShowView(params object[] args)
    {
        ProtoExpression.CheckArgCount("ShowView", args, new string[] { "viewId", "layer" });
        // args[0] goes through ToString, so the View id may be passed as a number or as a string.
        View view = ADataAtlasManager.GetDataWithTypeById<View>(args[0].ToString());
        // the second argument is the tab the view opens on ("default": the prefab's own)
        string tabName = args[1].ToString();
        // the dialog opened (WorldFoundtionGestureEvent takes it)
        return AUIManager.OpenDialog(view.path + view.uID, null, (d) =>
        {
            // The tab is applied in the open callback, after the dialog exists, and only when a
            // tab other than "default" is named.
            if (tabName != "default")
            {
                d.tabName = tabName;
            }
        });
    }

    /// <summary>
    /// 打开普通确认框：args[0] 界面 id，args[1] 确认按钮的文字 id，args[2] 内容的文字 id；确认后关闭
    /// </summary>
    public static object ShowNormalSecondConfirmView(params object[] args)
    {
        ProtoExpression.CheckArgCount("ShowNormalSecondConfirmView", args, new string[] { "viewId", "okTextId", "contentId" });
        View view = ADataAtlasManager.GetDataWithTypeById<View>(args[0].ToString());
        Dialog dialog = AUIManager.OpenDialog(view.path + view.uID, null, null);
        // Read right after OpenDialog; when it is null, neither text is filled in and OK gets no
        // close listener.
        ViewSecondConfirmLogic logic = ViewSecondConfirmLogic.Instance;
        if (logic != null)
        {
            // args[2] and args[1] are string ids resolved through GetStringContentFormat, not
            // literal text.
            logic.textContent.text = ZaldeVexTools.GetStringContentFormat(args[2].ToString());
            Text okText = logic.btnOK.GetComponentInChildren<Text>();
            if (okText != null)
            {
                okText.text = ZaldeVexTools.GetStringContentFormat(args[1].ToString());
            }
            logic.btnOK.onClick.AddListener(() => AUIManager.CloseDialog(dialog));
        }
        return 0;
    }
    #endregion
}
