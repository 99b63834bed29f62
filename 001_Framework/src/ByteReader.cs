/*
 * Decodes bytes as UTF-8 and splits them on newlines. It then builds a dictionary from the "key =
 * value" lines. Null input yields one empty line and so an empty dictionary.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 读取文本格式的字典（如 iOS 的购买凭证）：每行 "键 = 值"，键与值去掉首尾空白后原样保留（含引号与分号）
/// </summary>
public class ByteReader
{
    private string[] lines;

    public ByteReader(byte[] bytes)
    {
        string text = bytes == null ? "" : Encoding.UTF8.GetString(bytes);
        lines = text.Split('\n');
    }

    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        foreach (string rawLine in lines)
        {
            // Trim also removes a trailing \r left by CRLF text.
            string line = rawLine.Trim();
            int equals = line.IndexOf('=');
            // Lines with no '=' are skipped, and so are lines starting with '=' (an empty key) or
            // with //.
            if (equals <= 0 || line.StartsWith("//"))
            {
                continue;
            }
            // A repeated key overwrites the earlier one: "a = 1" followed by "a = 2" leaves "2".
            dict[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
        }
        return dict;
    }
}
