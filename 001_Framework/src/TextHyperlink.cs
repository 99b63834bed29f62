/*
 * Turns map coordinates and bracketed links inside a text into coloured, clickable spans. When the
 * mesh is built, GetOutputText scans the raw text with one combined regex, wraps each accepted
 * match in a colour tag and records in an HrefInfo the range of text vertices that match will
 * occupy. OnPopulateMesh then draws that decorated text, puts the raw text back and turns each
 * vertex range into one rectangle per line. OnPointerClick hit-tests the click against those
 * rectangles and raises onHrefClick, whose default handler either jumps the map to the coordinate
 * or opens an http or https address.
 */
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;

public class HrefInfo
{
    /// <summary>
    /// Index of the link's first vertex in the generated text mesh, not a character index; endIndex
    /// is the link's last vertex.
    /// </summary>
    public int startIndex;
    public int endIndex;
    public string name;
    public HylinkEventType eventType;
    /// <summary>
    /// One rectangle per line the link spans, in the text's local space; rebuilt on every
    /// OnPopulateMesh.
    /// </summary>
    public readonly List<Rect> boxes = new List<Rect>();
}

/// <summary>
/// 超链接文本
/// </summary>
public class TextHyperlink : RtlText, IPointerClickHandler
{

    /// <summary>
    /// Filled by GetOutputText and given boxes by OnPopulateMesh; OnPointerClick reads it.
    /// </summary>
    private readonly List<HrefInfo> m_HrefInfos = new List<HrefInfo>();
    /// <summary>
    /// Static, so all instances share one builder; GetOutputText empties it at the start of each
    /// call.
    /// </summary>
    private static readonly StringBuilder s_TextBuilder = new StringBuilder();

    /// <summary>
    /// Hyperlink regex pattern match string
    /// </summary>
    private class HyLinkStyle
    {
        public string regexString = string.Empty;
        public string colorString = string.Empty;

        public HyLinkStyle(string regexString, string colorString)
        {
            this.regexString = regexString;
            this.colorString = colorString;
        }
    }
    /// <summary>
    /// Pairs each link kind with its match pattern and the hex colour used in its colour tag; the
    /// position pattern takes one to four digits, an ASCII or full-width comma, then one to four
    /// digits.
    /// </summary>
    private static Dictionary<HylinkEventType, HyLinkStyle> regexMapper = new Dictionary<HylinkEventType, HyLinkStyle>()
    {
        //坐标正则格式  "\\d{1,4}(,|，)\\d{1,4}"
        {HylinkEventType.position, new HyLinkStyle("\\d{1,4}(,|，)\\d{1,4}","FF0000")},
        //链接正则式 [\\S+] 
        {HylinkEventType.URL, new HyLinkStyle("\\[\\S+\\]","1D00FF")}
    };

    protected static Regex s_HrefRegex = null;
    protected static Regex HrefRegex
    {
        get
        {
            // Built once on first use and shared by all instances, so later changes to regexMapper
            // have no effect.
            if (s_HrefRegex == null)
            {
                var s = string.Empty;
                foreach (var item in regexMapper.Values)
                {
                    // Each pattern becomes one alternative; with two entries the result is (a)|(b)
                    // once the trailing bar is cut below.
                    s += "(" + item.regexString + ")|";
                }
                if (s.Length > 0)
                {
                    s = s.Substring(0, s.Length - 1);
                }
                s_HrefRegex = new Regex(s);
            }
            return s_HrefRegex;
        }
    }
    /// <summary>
    /// Hyperlink click event.
    /// </summary>
    public class HrefClickEvent : UnityEvent<HrefInfo> { }
    private HrefClickEvent m_OnHrefClick = new HrefClickEvent();

    public HrefClickEvent onHrefClick
    {
        get { return m_OnHrefClick; }
        set { m_OnHrefClick = value; }
    }

    /// <summary>
    /// Default handler added to every instance in Awake; it only sees links that IsMatchConditions
    /// accepted.
    /// </summary>
    static UnityAction<HrefInfo> hrefClickHandler = delegate (HrefInfo info)
    {
        if (info.eventType == HylinkEventType.position)
        {
            //对跳转坐标进行解析 得到坐标
            string[] posArray = info.name.Split(',');
            //尝试使用逗号切割
            if (posArray.Length > 1)
            {
                //得到坐标
                AChatManager.gotoCoordinate = new Vector2(int.Parse(posArray[0]), int.Parse(posArray[1]));
            }
            else//失败了 使用中文切割
            {
                // With no ASCII comma the name holds the full-width comma the position pattern
                // also allows, so this split yields both numbers; the pattern's four-digit limit
                // keeps int.Parse in range.
                posArray = info.name.Split('，');
                AChatManager.gotoCoordinate = new Vector2(int.Parse(posArray[0]), int.Parse(posArray[1]));
            }
            //调用跳转
            ACustomExpression.Jump2CoordianteFromChat(null);
        }
        else if (info.eventType == HylinkEventType.URL)
        {
            // Drops the first and last character, the square brackets the URL pattern requires, so
            // "[abc]" gives "abc".
            string url = info.name.Substring(1, info.name.Length-2);
            // Only absolute http or https addresses are opened; anything else is ignored with no
            // feedback.
            if (IsWebUrl(url))
            {
                Application.OpenURL(url);
            }
        }
    };

    private static bool IsWebUrl(string url)
    {
        System.Uri uri;
        return System.Uri.TryCreate(url, System.UriKind.Absolute, out uri)
            && (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps);
    }

    protected override void Awake()
    {
        base.Awake();
        // Replacing onHrefClick through its setter afterwards drops this default handler.
        onHrefClick.AddListener(hrefClickHandler);
    }

    /// <summary>
    /// 获取超链接解析后的最后输出文本
    /// </summary>
    protected string GetOutputText()
    {
        s_TextBuilder.Length = 0;
        m_HrefInfos.Clear();
        // Position in BaseText up to which text has already been copied to the builder.
        int indexText = 0;
        //使用内部所有正则format进行修饰
        foreach (Match match in HrefRegex.Matches(BaseText))
        {
            //寻找特定匹配内容
            HylinkEventType eventType = IsMatchConditions(match.Value);
            //如果不匹配任何定位特殊正则 则跳过当前过程
            if (HylinkEventType.other == eventType)
            {
                // A skipped match is not copied here, but the next Substring from indexText still
                // carries it over as plain text.
                continue;
            }
            else
            {
                s_TextBuilder.Append(BaseText.Substring(indexText, match.Index - indexText));
                // The space inside the tag counts toward the builder length, so startIndex below
                // points at the match's first character.
                s_TextBuilder.Append("<color=#" + regexMapper[eventType].colorString + "> ");

                // Counts four vertices per character of the output built so far, tags included;
                // with 10 characters before the five-character match 12,34, startIndex is 40 and
                // endIndex is (10 + 4) * 4 + 3 = 59, the last vertex of the last character.
                var hrefInfo = new HrefInfo
                {
                    startIndex = s_TextBuilder.Length * 4,
                    endIndex = (s_TextBuilder.Length + match.Value.Length - 1) * 4 + 3,
                    name = match.Value,
                    eventType = eventType
                };
                m_HrefInfos.Add(hrefInfo);
                // Swaps one comma character for another, so the vertex range above still fits;
                // name keeps the original so the click handler can split on either comma.
                s_TextBuilder.Append(match.Value.Replace('，', ','));
                //色块标记
                s_TextBuilder.Append(" </color>");
                indexText = match.Index + match.Length;
            }
        }
        // Copies whatever follows the last accepted match, or the whole text if none was accepted.
        s_TextBuilder.Append(BaseText.Substring(indexText, BaseText.Length - indexText));
        return s_TextBuilder.ToString();
    }
    /// <summary>
    /// 判断哪一种类型的匹配内容发生
    /// </summary>
    protected virtual HylinkEventType IsMatchConditions(string matchValue)
    {
        //如果匹配到的是坐标正则
        if (Regex.IsMatch(matchValue, regexMapper[HylinkEventType.position].regexString))
        {
            //不是越界坐标
            //对跳转坐标进行解析 得到坐标
            string[] posArray = matchValue.Split(',');
            if (posArray.Length > 1)
            {
                // Coordinates outside the map fall through to other and stay plain text.
                if (!MapTool.IsTileOutOfBound(new Vector2(int.Parse(posArray[0]), int.Parse(posArray[1]))))
                {
                    return HylinkEventType.position;
                }
            }
            else
            {
                posArray = matchValue.Split('，');
                if (!MapTool.IsTileOutOfBound(new Vector2(int.Parse(posArray[0]), int.Parse(posArray[1]))))
                {
                    return HylinkEventType.position;
                }
            }
        }
        else if (Regex.IsMatch(matchValue, regexMapper[HylinkEventType.URL].regexString))
        {
            return HylinkEventType.URL;
        }
        return HylinkEventType.other;
    }

    /// <summary>
    /// 处理超链接点击信息
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {

        Vector2 lp;
        // Converts the screen point into the same local space as the boxes, using the camera that
        // received the press.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out lp);

        foreach (var hrefInfo in m_HrefInfos)
        {
            var boxes = hrefInfo.boxes;
            for (var i = 0; i < boxes.Count; ++i)
            {
                if (boxes[i].Contains(lp))
                {
                    // Only the first link whose box holds the point fires, then the search stops.
                    m_OnHrefClick.Invoke(hrefInfo);
                    print("点了一下");
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 构造所有点击部分的Rect信息
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        //生成当前的BaseText
        var orignText = m_Text;
        // The decorated text is swapped in only while the base class builds the mesh and is
        // swapped back right after, so m_Text keeps the undecorated string.
        m_Text = GetOutputText();
        //生成修饰后文本
        base.OnPopulateMesh(toFill);
        m_Text = orignText;
        //构造可点击Rect
        var verts = new List<Vector3>();
        // Copies the vertex positions the generator just laid out for the decorated text, in the
        // order startIndex and endIndex assume.
        for (int i = 0; i < cachedTextGenerator.verts.Count; i++)
        {
            verts.Add(cachedTextGenerator.verts[i].position);
        }
        var vertArray = verts.ToArray();
        // Build hyperlink boxes.
        foreach (var hrefInfo in m_HrefInfos)
        {
            hrefInfo.boxes.Clear();

            // A link whose first vertex was not generated, such as text cut off by the rect, gets
            // no boxes and cannot be clicked.
            if (hrefInfo.startIndex >= vertArray.Length)
            {
                continue;
            }

            // Calculate hyperlink bounding box bounds
            var pos = vertArray[hrefInfo.startIndex];
            var bounds = new Bounds(pos, Vector3.zero);
            for (int i = hrefInfo.startIndex, m = hrefInfo.endIndex; i < m; i++)
            {
                // Stops at the last generated vertex when the link is only partly laid out.
                if (i >= vertArray.Length)
                    break;
                pos = vertArray[i];
                if (pos.x < bounds.min.x)
                {
                    // X缩小代表换行
                    hrefInfo.boxes.Add(new Rect(bounds.min, bounds.size));
                    bounds = new Bounds(pos, Vector3.zero);
                }
                else
                {
                    bounds.Encapsulate(pos);
                }
            }
            // Closes the box of the last line the link reaches.
            hrefInfo.boxes.Add(new Rect(bounds.min, bounds.size));
        }
    }
}
