/*
 * Finds emoji codes in a piece of text. The first call builds one regular expression from every id
 * in the Emojilist table and caches it; later calls reuse it.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Framework;

/// <summary>
/// 找出文字中的表情代码：匹配表情表（Emojilist）里的任一 id，长的优先
/// </summary>
public static class ParternRegex
{
    /// <summary>
    /// Built once and then kept, so ids added to Emojilist after the first call are never matched.
    /// </summary>
    private static Regex regex;

    public static MatchCollection Matches(string text)
    {
        if (regex == null)
        {
            List<string> ids = new List<string>(ADataAtlasManager.GetDataWithType<Emojilist>().Keys);
            // Longest ids come first, so the alternation tries them first. With ids "ab" and "a",
            // the text "ab" matches "ab" as a whole rather than just "a".
            ids.Sort((a, b) => b.Length - a.Length);
            List<string> escaped = new List<string>();
            foreach (string id in ids)
            {
                // Escaping makes each id match as literal text, even if it holds characters that
                // have meaning in a regex.
                escaped.Add(Regex.Escape(id));
            }
            //  没有表情时匹配不到任何东西
            regex = new Regex(escaped.Count > 0 ? string.Join("|", escaped.ToArray()) : "(?!)");
        }
        return regex.Matches(text);
    }
}
