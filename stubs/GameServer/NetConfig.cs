// Part of the game's server stand-in: the client's settings file (netconfig.txt, "key=value" lines, '#' comments),
// read at start for the addresses the client uses.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    public static class NetConfig
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        public static void Load(string path)
        {
            values.Clear();
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
        }

        public static string Get(string key)
        {
            string value;
            if (values.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
