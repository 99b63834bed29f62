/// <summary>
/// 面板（对话框）名，按名字关闭：AUIManager.CloseDialog(PlayerPanelType.x.ToString())
/// </summary>
public enum PlayerPanelType
{
    /// <summary>
    /// These names must match the dialog names given to CloseDialog.
    /// </summary>
    modulesDialogWorld,
    allianceStorehouse_upgrade,
    allianceScience_donate
}
