// Stand-in for the UPersian asset's text helpers (UPersian.Utils.UPersianUtils): tells right-to-left text
// and puts it in display order for an engine that lays text out left to right. Letters are not reshaped
// into their joined forms (no glyphs are drawn here).
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace UPersian.Utils
{
    public static class UPersianUtils
    {
        static readonly Regex TagRegex = new Regex("^</?[a-zA-Z]+(=[^<>]*)?>");

        static bool IsRtlChar(char c)
        {
            return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }

        static bool IsLtrChar(char c)
        {
            return !IsRtlChar(c) && char.IsLetterOrDigit(c);
        }

        // Whether the text holds any Hebrew, Arabic or Persian letter.
        public static bool IsRtl(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            foreach (char c in text)
            {
                if (IsRtlChar(c))
                {
                    return true;
                }
            }
            return false;
        }

        // Each line in display order: right-to-left letters reversed, runs of left-to-right words and numbers
        // kept as they are, rich-text tags moved as a whole, brackets mirrored.
        public static string RtlFix(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = FixLine(lines[i]);
            }
            return string.Join("\n", lines);
        }

        static string FixLine(string line)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < line.Length)
            {
                char c = line[i];
                if (c == '<')
                {
                    Match m = TagRegex.Match(line.Substring(i));
                    if (m.Success)
                    {
                        tokens.Add(m.Value);
                        i += m.Length;
                        continue;
                    }
                }
                if (IsLtrChar(c))
                {
                    // Up to the last left-to-right letter before the next right-to-left letter, tag or the end.
                    int end = i + 1;
                    int j = i + 1;
                    while (j < line.Length && !IsRtlChar(line[j]) && line[j] != '<')
                    {
                        if (IsLtrChar(line[j]))
                        {
                            end = j + 1;
                        }
                        j++;
                    }
                    tokens.Add(line.Substring(i, end - i));
                    i = end;
                    continue;
                }
                tokens.Add(Mirror(c).ToString());
                i++;
            }
            StringBuilder sb = new StringBuilder(line.Length);
            for (int k = tokens.Count - 1; k >= 0; k--)
            {
                sb.Append(tokens[k]);
            }
            return sb.ToString();
        }

        static char Mirror(char c)
        {
            switch (c)
            {
                case '(':
                    return ')';
                case ')':
                    return '(';
                case '[':
                    return ']';
                case ']':
                    return '[';
                case '{':
                    return '}';
                case '}':
                    return '{';
                default:
                    return c;
            }
        }
    }
}
