/*
 * Keyed and started through TimerManager, whose GameTimerManager handlers invoke the three
 * callback fields below.
 */
using System;

namespace Framework
{
    /// <summary>
    /// TimerManager 按名字保存的倒计时。
    /// 它就是一个 GameTimer（由 GameTimerManager 每帧驱动），另外带有每个计时器自己的回调：
    /// doEveryFrame 每帧、doEverySecond 每秒（剩余秒数）、doTimerDone 结束时。
    /// </summary>
    public class Timer : GameTimer
    {
        public DoEveryFrameHandler doEveryFrame;
        public DoTimerDone doTimerDone;
        public Action<int> doEverySecond;

        /// <summary>
        /// Default timer: empty key and a fresh BuildingTimer.
        /// </summary>
        public Timer() : this(string.Empty, new BuildingTimer())
        {
        }

        public Timer(string timerKey, BuildingTimer buildingTimer)
            : base(TimerManager.TimerType, timerKey, buildingTimer, null)
        {
        }

        /// <summary>
        /// 添加每秒回调，同一个回调只保留一份
        /// </summary>
        public void AddSingleDoEverySecondEvent(Action<int> handler)
        {
            // Removing first means repeated calls with the same handler leave a single copy;
            // removing a handler that is not present does nothing.
            doEverySecond -= handler;
            doEverySecond += handler;
        }
    }
}
