/*
 * Rebuilds a table row's text cells on each InitCellBox call. Clones left from the last call are
 * destroyed. Then boxNum cells are laid out side by side across the row's width: the first reuses
 * boxTemplate and the rest are cloned under its parent. The background shows only for title rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 表格的一行：按列数由boxTemplate复制出等宽的文本格（boxTextList）；bg为高亮背景，标题行显示
/// </summary>
public class InfoListCell : MonoBehaviour
{
    public Text boxTemplate;
    public GameObject bg;

    [HideInInspector]
    public List<Text> boxTextList = new List<Text>();

    public void InitCellBox(int boxNum, bool isTitle)
    {
        for (int i = 0; i < boxTextList.Count; i++)
        {
            // The template is kept because it is reused as the first cell; only clones are
            // destroyed.
            if (boxTextList[i] != null && boxTextList[i] != boxTemplate)
            {
                Destroy(boxTextList[i].gameObject);
            }
        }
        boxTextList.Clear();

        RectTransform rowTransform = GetComponent<RectTransform>();
        float rowWidth = rowTransform != null ? rowTransform.sizeDelta.x : 0f;
        float boxWidth = boxNum > 0 ? rowWidth / boxNum : 0f;
        for (int i = 0; i < boxNum; i++)
        {
            Text box = i == 0 ? boxTemplate : Instantiate(boxTemplate.gameObject).GetComponent<Text>();
            if (i > 0)
            {
                box.transform.SetParent(boxTemplate.transform.parent, false);
            }
            box.gameObject.SetActive(true);
            box.gameObject.name = "box" + i;
            // Each cell is centred in its slot. For example, a 600-wide row with 3 cells gives
            // slots 200 wide, so the x positions are -300 + 200 * (i + 0.5), which is -200, 0 and
            // 200.
            box.transform.localPosition = new Vector3(-rowWidth / 2f + boxWidth * (i + 0.5f), boxTemplate.transform.localPosition.y, 0f);
            box.text = string.Empty;
            boxTextList.Add(box);
        }
        if (bg != null)
        {
            bg.SetActive(isTitle);
        }
    }
}
