/*
 * Reads a string from a LitJson object and falls back to the default when the data, the key, the
 * entry or its value is missing.
 */
using LitJson;

/// <summary>
/// JsonData 取值
/// </summary>
public class JsonDataUtils
{
    /// <summary>
    /// 取字符串值，没有这个键（或值为空）时返回默认值
    /// </summary>
    public static string GetStr(JsonData data, string key, string defaultValue)
    {
        if (data == null || key == null || !data.Keys.Contains(key))
        {
            return defaultValue;
        }
        JsonData value = data[key];
        if (value == null)
        {
            return defaultValue;
        }
        return value.ToString();
    }
}
