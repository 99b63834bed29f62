/*
 * List cell that holds one block of notice or terms text, bound to the "content" Text.
 */
using Framework;
using UnityEngine.UI;

/// <summary>
/// 公告/隐私条款列表的一格：一段正文
/// </summary>
public class ViewGameNoticeTextMapper : ListViewCell
{
    [UIBindAttribute("content")]
    public Text content = null;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }
}
