/*
 * Runs a chosen module by its id, first closing the given dialog when closeDialog is true and a
 * dialog was passed.
 */
using Framework;

/// <summary>
/// 功能列表（如聊天里点中一条消息后弹出的操作）：执行所选功能，需要时关掉弹出它的界面
/// </summary>
public class ViewModulesLogic : UIViewDataBind
{
    public static void Domodule(Module module, Dialog dialog, bool closeDialog)
    {
        if (closeDialog && dialog != null)
        {
            AUIManager.CloseDialog(dialog);
        }
        DoModule(module.id);
    }
}
