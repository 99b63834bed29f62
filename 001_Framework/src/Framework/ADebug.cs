/*
 * Logging helpers that format the message only when arguments are given, so a message with braces
 * and no arguments is logged unchanged.
 */
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// 日志：有参数时按 string.Format 格式化
    /// </summary>
    public static class ADebug
    {
        public static void Log(string format, params object[] args)
        {
            Debug.Log(Format(format, args));
        }

        public static void LogError(string format, params object[] args)
        {
            Debug.LogError(Format(format, args));
        }

        /// <summary>
        /// 条件不成立时记一条错误日志
        /// </summary>
        public static void Assert(bool condition, string format = "", params object[] args)
        {
            if (!condition)
            {
                // Assert only logs an error and does not stop execution.
                Debug.LogError("Assert failed: " + Format(format, args));
            }
        }

        private static string Format(string format, object[] args)
        {
            if (format == null)
            {
                return "null";
            }
            // Without arguments the text skips string.Format, which would throw on stray braces.
            // With arguments, a bad placeholder still throws a FormatException.
            if (args == null || args.Length == 0)
            {
                return format;
            }
            return string.Format(format, args);
        }
    }
}
