/*
 * A list cell holding an emoji id and icon; clicking its button stores the cell itself in the
 * shared static selectId.
 */
using Framework;
using UnityEngine.UI;

/// <summary>
/// 表情列表的一格：表情 id 与图标；点中时记为 selectId（随后由功能按钮把它加进聊天输入）
/// </summary>
public class ViewEmojiCellMapper : ListViewCell
{
    public static ViewEmojiCellMapper selectId;

    [UIBind("emoji_icon")]
    public MyImage icon;
    public string id;

    protected override bool IsBindOverrited
    {
        get { return false; }
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        button.onClick.AddListener(() =>
        {
            // The whole cell is stored, not its id string, and each click on any cell overwrites
            // it.
            selectId = this;
        });
    }
}
