using Framework;

/// <summary>
/// 装备制造界面里的一件装备格（有“制造”按钮 btn_make）
/// </summary>
public class EquMakeCellMapper : ListViewCell
{
}
