/*
 * Loads the settings on the first GetStrValue call and keeps them for the rest of the run. If the
 * asset is missing, it logs an error and caches an empty map, so every lookup returns its default.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// The network settings: the text asset "default/config/netconfig" (Resources), one "key=value" a line;
    /// lines starting with # are comments.
    /// </summary>
    public static class ANetConfig
    {
        public const string CONFIG_PATH = "default/config/netconfig";

        static Dictionary<string, string> values;

        public static string GetStrValue(string key, string defaultValue)
        {
            if (values == null)
            {
                values = Load();
            }
            string value;
            if (values.TryGetValue(key, out value))
            {
                return value;
            }
            return defaultValue;
        }

        static Dictionary<string, string> Load()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            TextAsset asset = Resources.Load<TextAsset>(CONFIG_PATH);
            if (asset == null)
            {
                ADebug.LogError("ANetConfig: no settings at " + CONFIG_PATH);
                return result;
            }
            // Splits on '\n' only. The Trim on each line removes a trailing '\r'.
            foreach (string rawLine in asset.text.Split('\n'))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                int equals = line.IndexOf('=');
                // Skips lines with no '=' or with '=' first, which would give an empty key. For
                // example, "a=b=c" gives key "a" and value "b=c".
                if (equals <= 0)
                {
                    continue;
                }
                // Keys and values are trimmed, and a later line with the same key overwrites the
                // earlier one.
                result[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
            return result;
        }
    }
}
