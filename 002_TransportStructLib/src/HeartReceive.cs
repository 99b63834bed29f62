/*
 * Decides whether a heartbeat is overdue by comparing the last receive time, held in ticks, with
 * the local clock. A timer set to fire every millisecond runs that check.
 */
using System;
using System.Timers;

namespace TransportStructLib
{
    public class HeartReceive
    {
        /// <summary>
        /// 超时时间
        /// </summary>
        public const int TIMEOUT = 30000;

        public Timer timer = new Timer();

        public long lastReceive = 0;

        public HeartReceive()
        {
            timer.Interval = 1;
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (IsTimeOut())
            {

            }
        }

        /// <summary>
        /// 是否超时
        /// </summary>
        /// <returns></returns>
        public bool IsTimeOut()
        {
            // TIMEOUT of 30000 ms becomes 300,000,000 ticks here. While lastReceive is still 0,
            // the sum is far below the current tick count, so this returns true.
            return lastReceive + TIMEOUT * TimeSpan.TicksPerMillisecond < DateTime.Now.Ticks;
        }
    }
}
