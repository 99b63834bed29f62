/*
 * Finds the gold button and the gold count label among its DataBind children by key and caches
 * them; Initialize returns the component so the call can be chained.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 界面标题右侧的金币按钮组（titleRightBtnGroup 预制体）：金币数量和充值按钮
/// </summary>
public class TitleRightBtnGroup : MonoBehaviour
{
    public DataBind btn_gold;
    public Button btn_gold_button;
    public Text gold_num_text;

    public TitleRightBtnGroup Initialize()
    {
        // Inactive children are searched too. Keys other than btn_gold and gold_num are ignored,
        // and a repeated key keeps the last match.
        DataBind[] binds = GetComponentsInChildren<DataBind>(true);
        for (int i = 0; i < binds.Length; i++)
        {
            switch (binds[i].key)
            {
                case "btn_gold":
                    btn_gold = binds[i];
                    btn_gold_button = binds[i].GetComponent<Button>();
                    break;
                case "gold_num":
                    gold_num_text = binds[i].GetComponent<Text>();
                    break;
            }
        }
        return this;
    }
}
