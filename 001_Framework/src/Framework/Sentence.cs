/*
 * Walks the input once, alternating between plain stretches and stretches in brackets found by
 * bracketRegex. Plain stretches go through AppendPlain; bracketed ones are looked up in
 * keywordDict. Keyword replacements are appended unescaped, so they must already be valid XML,
 * while everything else is escaped.
 */
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace Framework
{
    /// <summary>
    /// 把人写的文字变成富文本 XML（RichTextInstance.ParseXML 读的格式）：
    /// [关键字] 换成 TextGenConfig 里给的 XML；其余方括号里的内容按当前语言本地化后作为普通文字；
    /// 表情代码变成 &lt;emoji id="…"/&gt;；其余文字转义后原样保留。
    /// </summary>
    public class Sentence
    {
        /// <summary>
        /// Brackets may not nest: in "x[a[b]]" only "[b]" matches, and the outer "[a" and "]" stay
        /// plain text.
        /// </summary>
        private static readonly Regex bracketRegex = new Regex(@"\[([^\[\]]*)\]");

        public static string CreateXMLText(string humanReadableString, TextGenConfig textGenConfig)
        {
            StringBuilder xml = new StringBuilder();
            int last = 0;
            foreach (Match match in bracketRegex.Matches(humanReadableString))
            {
                AppendPlain(xml, humanReadableString.Substring(last, match.Index - last));
                string keyword = match.Groups[1].Value;
                string replacement;
                if (textGenConfig != null && textGenConfig.keywordDict.TryGetValue(keyword, out replacement))
                {
                    xml.Append(replacement);
                }
                else
                {
                    // Used when there is no config or the word is not a keyword; the result of
                    // ZaldeVexTools.GetStringContentFormat is then escaped.
                    AppendPlain(xml, ZaldeVexTools.GetStringContentFormat(keyword));
                }
                last = match.Index + match.Length;
            }
            AppendPlain(xml, humanReadableString.Substring(last));
            return xml.ToString();
        }

        /// <summary>
        /// 普通文字：转义，表情代码换成表情元素
        /// </summary>
        private static void AppendPlain(StringBuilder xml, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            int last = 0;
            // Each ParternRegex match becomes an emoji element whose id is the matched text; the
            // text between matches is escaped.
            foreach (Match match in ParternRegex.Matches(text))
            {
                xml.Append(SecurityElement.Escape(text.Substring(last, match.Index - last)));
                xml.Append("<emoji id=\"").Append(SecurityElement.Escape(match.Value)).Append("\"/>");
                last = match.Index + match.Length;
            }
            xml.Append(SecurityElement.Escape(text.Substring(last)));
        }
    }
}
