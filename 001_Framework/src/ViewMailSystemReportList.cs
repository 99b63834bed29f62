/*
 * Builds the rows of a system-mail detail list from the report chosen by
 * AChatManager.currentReportId and fills each row as the list view asks for it. Initialize turns
 * the report into a title string, a content string and an ordered list of row types, one entry per
 * row. GetCount and GetCellPrefabIndex read that row list. FillItemData writes the stored strings
 * into text rows, and writes gift data into prop rows. Gift rows share the static gifts list and a
 * running giftsIndex, so the gift a row shows depends on the order in which rows are filled after
 * Initialize.
 */
using Framework;
using System.Collections.Generic;

public class ViewSystemReportListAdapter : ListViewAdapter
{
    //  12.30-计算列表大小时用
    private const int TITLE = 0;
    private const int CONTENT = 1;
    private const int PROPS = 2;

    /// <summary>
    /// 记录每个cell的类型
    /// </summary>
    List<int> cellIndex = new List<int>();
    /// <summary>
    /// Cursor into gifts. Each PROPS fill reads gifts[giftsIndex] and then advances it, and
    /// Initialize resets it to 0.
    /// </summary>
    int giftsIndex = 0;

    string title;
    string content;
    /// <summary>
    /// Static, so every adapter instance shares it. Initialize clears it, and type 7 reports
    /// replace it with the deserialized attachment list.
    /// </summary>
    public static List<GiftItem> gifts = new List<GiftItem>();

    /// <summary>
    /// Resets all row state before rebuilding, because the method only appends. Report types other
    /// than 2 and 7 add no rows, so the list is empty for them.
    /// </summary>
    public override void Initialize()
    {

        giftsIndex = 0;
        cellIndex.Clear();
        if (gifts != null)
        {
            gifts.Clear();
        }
        ChatInfo.Chat temp = ViewSystemListAdapter.reportsDict[AChatManager.currentReportId];

        //  联盟邮件
        if (temp.reportType == 2)
        {
            // For type 2 the message text is JSON for a UnionNotice. Its type field decides below
            // how the title and content are read.
            UnionNotice tempNotice = LitJson.JsonMapper.ToObject<UnionNotice>(temp.msgText);

            //  0-玩家邮件， 1-系统生成邮件
            bool isPlayerMail = tempNotice.type == 0;

            //////////////////////////
            //  title
            title = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("title_writemail").content + " : " +
                (isPlayerMail ? ADataAtlasManager.GetDataWithTypeById<Stringcontent>(tempNotice.title).content : tempNotice.title);
            cellIndex.Add(TITLE);

            //////////////////////////
            //  content
            if (isPlayerMail)
            {

                // For player mail the notice content is itself JSON. systemChatContent is the id
                // of a localized template, and systemChatPara holds its arguments separated by
                // '|'.
                SeverMessage tempMsg = LitJson.JsonMapper.ToObject<SeverMessage>(tempNotice.content);
                string[] para = tempMsg.systemChatPara.Split('|');

                //  很特殊，专门为这种格式写的转换函数
                if (tempMsg.systemChatContent == "alliance_raise_rank")
                {
                    // For this template the third argument is a numeric rank turned into its name.
                    // With "a|b|3", para[2] becomes GetRankName(3). int.Parse throws a
                    // FormatException if the argument is not a number.
                    para[2] = UnionInfo.UserUnion.GetRankName(int.Parse(para[2]));
                }

                // The split parts fill {0}, {1} and so on in order. string.Format throws a
                // FormatException if the template refers to more arguments than there are parts.
                content = string.Format(ADataAtlasManager.GetDataWithTypeById<Stringcontent>(tempMsg.systemChatContent).content, para);
            }
            else
            {
                content = tempNotice.content;
            }
            cellIndex.Add(CONTENT);
        }
        //  新联盟邮件
        else if (temp.reportType == 7)
        {
            cellIndex.Add(CONTENT);

            content = ZaldeVexTools.GetStringContentFormat(temp.msgText);

            string giftsString = temp.msgAccessory;
            // The attachments are a JSON list of GiftItem. Each gift adds one PROPS row after the
            // CONTENT row, and a null or empty list adds none.
            gifts = LitJson.JsonMapper.ToObject<List<GiftItem>>(giftsString);
            if (gifts != null && gifts.Count > 0)
            {
                for (int i = 0; i < gifts.Count; i++)
                {
                    cellIndex.Add(PROPS);
                }
            }

        }
        //  研究邮件
        else if (temp.reportType == 10)
        {
        }
    }
    public override int GetCellPrefabIndex(int index)
    {
        //  12.30-没有prefab，直接获取cellIndex中的数字
        return cellIndex[index];
    }
    public override int GetCount()
    {
        return cellIndex.Count;
    }
    /// <summary>
    /// Row content comes from the type stored in cellIndex, not from the item, so title and content
    /// rows both use the ViewSystemReportTextMapper component.
    /// </summary>
    public override void FillItemData(UnityEngine.GameObject item, int cellindex)
    {
        ViewSystemReportTextMapper cell;
        switch (cellIndex[cellindex])
        {
            case TITLE:
            
                cell = item.GetComponent<ViewSystemReportTextMapper>();

                cell.content.text = title;
                break;

            case CONTENT:
            
                cell = item.GetComponent<ViewSystemReportTextMapper>();

                TextHyperlink link = cell.content.GetComponent<TextHyperlink>();
                cell.content.text = content;
                //  12.25- 调整系统邮件中文字的大小使得富文本换行生效
                UnityEngine.RectTransform rectT = item.GetComponent<UnityEngine.RectTransform>();
                // Expects a direct child named "Text" under the row.
                item.transform.Find("Text").GetComponent<UnityEngine.RectTransform>().sizeDelta
                    = new UnityEngine.Vector2( rectT.sizeDelta.x ,cell.content.preferredHeight + 55f);
                rectT.sizeDelta
                    = new UnityEngine.Vector2(rectT.sizeDelta.x, cell.content.preferredHeight + 55f);

                break;

            case PROPS:

                ViewMailSystemPropMapper propCell = item.GetComponent<ViewMailSystemPropMapper>();
                
                // Lowercased, so the match ignores case. Any type other than "equip" or
                // "resources" is drawn from the Item table, the same way as "item".
                string type = gifts[giftsIndex].itemType.ToLower();
                switch (type)
                {
                    case "item":
                        {

                            Item temp = ADataAtlasManager.GetDataWithTypeById<Item>(gifts[giftsIndex].itemId);
                            // When the lookup returns null, the row shows "wrong" with a count of
                            // 0 instead of icons.
                            if (temp == null)
                            {
                                propCell.name_prop.text = "wrong";
                                propCell.num.text = "0";
                            }
                            else
                            {
                                ZaldeVexTools.SetImageSprite(propCell.icon, temp.iconId);
                                // The background sprite is the bottom field of the Itemquality
                                // record keyed by the item's level as a string.
                                ZaldeVexTools.SetImageSprite(propCell.iconBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(temp.itemLevel.ToString()).bottom);
                                ZaldeVexTools.SetFaceValue(temp, propCell.faceValue, null);
                                propCell.name_prop.text = ZaldeVexTools.GetStringContentFormat(temp.itemName);
                                propCell.num.text = gifts[giftsIndex].num.ToString();
                            }

                            break;
                        }
                    case "equip":
                        {
                            Equip temp = ADataAtlasManager.GetDataWithTypeById<Equip>(gifts[giftsIndex].itemId);
                            if (temp == null)
                            {
                                propCell.name_prop.text = "wrong";
                                propCell.num.text = "0";
                            }
                            else
                            {
                                ZaldeVexTools.SetImageSprite(propCell.icon, temp.iconId);
                                ZaldeVexTools.SetImageSprite(propCell.iconBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(temp.equipQuality.ToString()).bottom);
                                // Equipment rows hide the face-value widget and take their quality
                                // from equipQuality.
                                propCell.faceValue.gameObject.SetActive(false);
                                propCell.name_prop.text = ZaldeVexTools.GetStringContentFormat(temp.equipName);
                                propCell.num.text = gifts[giftsIndex].num.ToString();
                            }
                            break;
                        }
                    case "resources":
                        {
                            Resourcestype temp = ADataAtlasManager.GetDataWithTypeById<Resourcestype>(gifts[giftsIndex].itemId);
                            if (temp == null)
                            {
                                propCell.name_prop.text = "wrong";
                                propCell.num.text = "0";
                            }
                            else
                            {
                                ZaldeVexTools.SetImageSprite(propCell.icon, temp.iconId);
                                // Resource rows have no quality background, so the background
                                // image is disabled along with the face value.
                                propCell.iconBg.enabled = false;
                                propCell.faceValue.gameObject.SetActive(false);
                                propCell.name_prop.text = ZaldeVexTools.GetStringContentFormat(temp.name);
                                propCell.num.text = gifts[giftsIndex].num.ToString();
                            }

                            break;
                        }
                    default:
                        {

                            Item temp = ADataAtlasManager.GetDataWithTypeById<Item>(gifts[giftsIndex].itemId);
                            if (temp == null)
                            {
                                propCell.name_prop.text = "wrong";
                                propCell.num.text = "0";
                            }
                            else
                            {
                                ZaldeVexTools.SetImageSprite(propCell.icon, temp.iconId);
                                ZaldeVexTools.SetImageSprite(propCell.iconBg, ADataAtlasManager.GetDataWithTypeById<Itemquality>(temp.itemLevel.ToString()).bottom);
                                ZaldeVexTools.SetFaceValue(temp, propCell.faceValue, null);
                                propCell.name_prop.text = ZaldeVexTools.GetStringContentFormat(temp.itemName);
                                propCell.num.text = gifts[giftsIndex].num.ToString();
                            }
                            break;
                        }
                }

                // Advances on every PROPS fill, whichever branch ran. The Nth PROPS fill since
                // Initialize shows gifts[N-1], whatever cellindex it was called with.
                giftsIndex++;

                break;
        }
    }
}


/// <summary>
/// Text row cell whose content Text is bound from the "text_content" element. Both title and
/// content rows use it.
/// </summary>
public class ViewSystemReportTextMapper : ListViewCell
{
    //  TextHyperlink
    [UIBind("text_content")]
    public UnityEngine.UI.Text content;

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

}
