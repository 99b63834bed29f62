/*
 * Static helpers that build HTTP query strings, compute lowercase hex MD5 digests of bytes or a
 * file, and get or add a component on a GameObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 游戏工具
    /// </summary>
    public static class GameUtils
    {
        /// <summary>
        /// 在地址后拼上参数：args 为 键, 值, 键, 值 ...
        /// </summary>
        public static string MergeHttpParam(string url, params object[] args)
        {
            StringBuilder sb = new StringBuilder(url);
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (i == 0)
                {
                    sb.Append(url.Contains("?") ? "&" : "?");
                }
                else
                {
                    sb.Append("&");
                }
                sb.Append(args[i]).Append("=").Append(args[i + 1]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 参数拼为 键=值&amp;键=值
        /// </summary>
        public static string MergeHttpParam(Dictionary<string, string> param)
        {
            // Produces only the pair list, with no leading "?"; pairs come out in the dictionary's
            // enumeration order, and an empty dictionary gives "".
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in param)
            {
                if (sb.Length > 0)
                {
                    sb.Append("&");
                }
                sb.Append(pair.Key).Append("=").Append(pair.Value);
            }
            return sb.ToString();
        }

        public static string CalcFileMD5(byte[] data)
        {
            using (MD5 md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(data));
            }
        }

        /// <summary>
        /// Hashes the file as a stream instead of loading it whole; the file is closed when the
        /// method returns or throws.
        /// </summary>
        public static string CalcFileMD5(string filePath)
        {
            using (FileStream stream = File.OpenRead(filePath))
            using (MD5 md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(stream));
            }
        }

        /// <summary>
        /// Uses two lowercase hex digits per byte, so an MD5 hash of 16 bytes becomes 32
        /// characters.
        /// </summary>
        private static string ToHex(byte[] hash)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 取组件，没有就加上
        /// </summary>
        public static T GetComponentSafe<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            if (component == null)
            {
                component = go.AddComponent<T>();
            }
            return component;
        }
    }
}
