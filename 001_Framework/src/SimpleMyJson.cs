/*
 * Parses JSON text into a tree of nodes by recursive descent, advancing one shared index through
 * the text. Objects give a key-to-node map, and strings, numbers, booleans and null all become
 * value nodes holding text. Any syntax error inside is thrown as FormatException and turned into a
 * null result by Parse.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// 简单的 JSON 解析：Parse 得到节点树，对象节点按键取子节点，值节点取字符串
/// </summary>
public class SimpleMyJson
{
    /// <summary>
    /// The base node answers null to both accessors, so a caller can probe a node without checking
    /// its type.
    /// </summary>
    public class JsonNode
    {
        /// <summary>
        /// 值的文本（字符串、数字、true/false；null 为 null）
        /// </summary>
        public virtual string AsString()
        {
            return null;
        }

        /// <summary>
        /// 对象节点的键值表；不是对象时为 null
        /// </summary>
        public virtual Dictionary<string, JsonNode> asDict()
        {
            return null;
        }
    }

    public class JsonNodeValue : JsonNode
    {
        /// <summary>
        /// Numbers and booleans keep their source text, for example "1.5e3" or "true". JSON null is
        /// stored as a null value.
        /// </summary>
        public string value;

        public JsonNodeValue(string value)
        {
            this.value = value;
        }

        public override string AsString()
        {
            return value;
        }
    }

    public class JsonNodeArray : JsonNode
    {
        /// <summary>
        /// Arrays offer no accessor of their own here, so their items are only reachable through
        /// this list.
        /// </summary>
        public List<JsonNode> items = new List<JsonNode>();
    }

    public class JsonNodeObject : JsonNode
    {
        /// <summary>
        /// A repeated key keeps the value parsed last.
        /// </summary>
        public Dictionary<string, JsonNode> dict = new Dictionary<string, JsonNode>();

        public JsonNode this[string key]
        {
            get
            {
                JsonNode node;
                // A missing key gives null instead of throwing.
                dict.TryGetValue(key, out node);
                return node;
            }
        }

        public override Dictionary<string, JsonNode> asDict()
        {
            return dict;
        }
    }

    /// <summary>
    /// 解析 JSON 文本；格式错误返回 null
    /// </summary>
    public static JsonNode Parse(string text)
    {
        if (text == null)
        {
            return null;
        }
        int index = 0;
        try
        {
            JsonNode node = ParseValue(text, ref index);
            SkipSpace(text, ref index);
            // Text left after the first value makes the whole parse fail. So "{} x" returns null,
            // while "{} " succeeds.
            return index == text.Length ? node : null;
        }
        catch (System.FormatException)
        {
            return null;
        }
    }

    private static void SkipSpace(string text, ref int index)
    {
        while (index < text.Length && char.IsWhiteSpace(text[index]))
        {
            index++;
        }
    }

    /// <summary>
    /// Skips whitespace, then consumes exactly the character c or throws.
    /// </summary>
    private static void Expect(string text, ref int index, char c)
    {
        SkipSpace(text, ref index);
        if (index >= text.Length || text[index] != c)
        {
            throw new System.FormatException("'" + c + "' expected at " + index);
        }
        index++;
    }

    private static JsonNode ParseValue(string text, ref int index)
    {
        SkipSpace(text, ref index);
        if (index >= text.Length)
        {
            // Empty or all-whitespace input ends here and comes back from Parse as null.
            throw new System.FormatException("value expected at " + index);
        }
        char c = text[index];
        if (c == '{')
        {
            JsonNodeObject obj = new JsonNodeObject();
            index++;
            SkipSpace(text, ref index);
            // Handles "{}" before the loop, because the loop always expects a key first.
            if (index < text.Length && text[index] == '}')
            {
                index++;
                return obj;
            }
            while (true)
            {
                SkipSpace(text, ref index);
                // Keys must be quoted strings. A trailing comma, as in {"a":1,}, reaches here with
                // '}' and throws.
                string key = ParseString(text, ref index);
                Expect(text, ref index, ':');
                // Trace for {"a":[1,2]}: key "a", then ':' is expected, then the array is parsed
                // recursively into two value nodes "1" and "2". Finally '}' closes the object.
                obj.dict[key] = ParseValue(text, ref index);
                SkipSpace(text, ref index);
                if (index < text.Length && text[index] == ',')
                {
                    index++;
                    continue;
                }
                // After a value, only ',' or the closing brace is accepted. Anything else throws.
                Expect(text, ref index, '}');
                return obj;
            }
        }
        if (c == '[')
        {
            JsonNodeArray array = new JsonNodeArray();
            index++;
            SkipSpace(text, ref index);
            if (index < text.Length && text[index] == ']')
            {
                index++;
                return array;
            }
            while (true)
            {
                // In [1,] the value after the comma is an empty word, which fails the checks below
                // and throws.
                array.items.Add(ParseValue(text, ref index));
                SkipSpace(text, ref index);
                if (index < text.Length && text[index] == ',')
                {
                    index++;
                    continue;
                }
                Expect(text, ref index, ']');
                return array;
            }
        }
        if (c == '"')
        {
            return new JsonNodeValue(ParseString(text, ref index));
        }
        int start = index;
        // A bare word runs up to a comma, a closing bracket or brace, or whitespace.
        while (index < text.Length && ",}] \t\r\n".IndexOf(text[index]) < 0)
        {
            index++;
        }
        string word = text.Substring(start, index - start);
        if (word == "null")
        {
            return new JsonNodeValue(null);
        }
        double number;
        // Only true, false and text that parses as an invariant-culture floating-point number are
        // accepted as bare words.
        if (word == "true" || word == "false" || double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            return new JsonNodeValue(word);
        }
        throw new System.FormatException("bad value '" + word + "' at " + start);
    }

    private static string ParseString(string text, ref int index)
    {
        if (index >= text.Length || text[index] != '"')
        {
            throw new System.FormatException("string expected at " + index);
        }
        index++;
        StringBuilder sb = new StringBuilder();
        while (index < text.Length)
        {
            // The index always moves past the character being read, so after the closing quote it
            // points just beyond the string.
            char c = text[index++];
            if (c == '"')
            {
                return sb.ToString();
            }
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }
            if (index >= text.Length)
            {
                // A backslash at the very end falls through to the unterminated-string error.
                break;
            }
            char e = text[index++];
            switch (e)
            {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u':
                    if (index + 4 > text.Length)
                    {
                        throw new System.FormatException("bad escape at " + index);
                    }
                    // Reads exactly four hex digits. Non-hex text makes int.Parse throw
                    // FormatException, which Parse turns into null.
                    sb.Append((char)int.Parse(text.Substring(index, 4), NumberStyles.HexNumber));
                    index += 4;
                    break;
                // Any other escaped character, such as a quote, a backslash or a slash, is
                // appended as itself.
                default: sb.Append(e); break;
            }
        }
        throw new System.FormatException("unterminated string");
    }
}
