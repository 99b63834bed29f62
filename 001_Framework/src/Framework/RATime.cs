/*
 * Formats counts of seconds as clock-style text, and turns a past server timestamp into a
 * single-unit elapsed time by subtracting it from Global.serverTimeJava.
 */
using System;

namespace Framework
{
    /// <summary>
    /// 时间显示
    /// </summary>
    public class RATime
    {
        /// <summary>
        /// 秒数显示为 "HH:mm:ss"，超过一天为 "Nd HH:mm:ss"；负数按 0
        /// </summary>
        public static string SecondsAsFormattedString(long seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            // Example: 90061 seconds gives 1 day, 3661 % ... giving 1 hour, 61 / 60 = 1 minute and
            // 1 second, so "1d 01:01:01".
            long days = seconds / 86400;
            long hours = (seconds % 86400) / 3600;
            long minutes = (seconds % 3600) / 60;
            long secs = seconds % 60;
            string time = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, secs);
            if (days > 0)
            {
                return days + "d " + time;
            }
            return time;
        }

        public static string SecondsAsFormattedString(float seconds)
        {
            // The cast truncates toward zero: 59.9 becomes 59 and -0.5 becomes 0.
            return SecondsAsFormattedString((long)seconds);
        }

        public static string DateTimeAsFormattedString(DateTime dateTime)
        {
            return dateTime.ToString("HH:mm:ss");
        }

        /// <summary>
        /// 离线时长：服务器时间（秒）到现在过了多久，按天/小时/分钟显示
        /// </summary>
        public static string ServerTime2OfflineTime(long serverTime)
        {
            // Only the largest unit is shown, rounded down: a difference of 7300 gives "2h", and
            // anything under 60 gives "0m".
            long seconds = Global.serverTimeJava - serverTime;
            if (seconds < 0)
            {
                seconds = 0;
            }
            if (seconds >= 86400)
            {
                return (seconds / 86400) + "d";
            }
            if (seconds >= 3600)
            {
                return (seconds / 3600) + "h";
            }
            return (seconds / 60) + "m";
        }
    }
}
