using Framework;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 另一版本的引导（TaskGuide.3）里等待的界面；本版本没有打开它的地方，打开时记下实例
/// </summary>
public class ViewCardInBag : UIViewDataBind
{
    public static ViewCardInBag instance;

    [UIBind("tips_name")]
    public Text tipsName;
    [UIBind("tips_content")]
    public Text tipsContent;
    [UIBind("tips_head")]
    public MyImage tipsHead;

    /// <summary>
    /// 显示一条提示：说话人、内容（字体）、头像
    /// </summary>
    public void ShowTips(string prefabName, string name, string content, Font font, string headIcon)
    {
        if (tipsName != null)
        {
            tipsName.text = name;
        }
        if (tipsContent != null)
        {
            tipsContent.text = content;
            if (font != null)
            {
                tipsContent.font = font;
            }
        }
        if (tipsHead != null && !string.IsNullOrEmpty(headIcon))
        {
            ZaldeVexTools.SetImageSprite(tipsHead, headIcon);
        }
    }

    public void OnClickCloseButton()
    {
        if (dialog != null)
        {
            AUIManager.CloseDialog(dialog);
        }
    }

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void Destroy()
    {
        instance = null;
    }
}
