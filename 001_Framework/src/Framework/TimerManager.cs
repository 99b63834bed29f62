/*
 * The static constructor registers OnTimerFrame, OnTimerSecond and OnTimerEnd with
 * GameTimerManager under TimerType the first time the class is used. These forward each tick to
 * the timer's own callbacks after Alive drops handlers whose Unity owner has been destroyed.
 * timerMapper is the shared table from key to running Timer: SetNoBuildingTimer adds entries, and
 * OnTimerEnd removes them.
 */
using System;
using System.Collections.Generic;

namespace Framework
{
    /// <summary>
    /// 按名字管理 Timer：建筑的倒计时以 "建筑dataBaseId + 类型" 为名，其它倒计时以给出的名字（为空时用类型）为名。
    /// 计时由 GameTimerManager 驱动（Timer 是 GameTimer），结束的 Timer 从 timerMapper 中移除。
    /// </summary>
    public class TimerManager
    {
        public const string TimerType = "TimerManager";

        /// <summary>
        /// Holds one Timer per key.
        /// </summary>
        public static Dictionary<string, Timer> timerMapper = new Dictionary<string, Timer>();

        static TimerManager()
        {
            GameTimerManager.AddFrameDelegateFunc(TimerType, OnTimerFrame);
            GameTimerManager.AddSecondDelegateFunc(TimerType, OnTimerSecond);
            GameTimerManager.AddEndDelegateFunc(TimerType, OnTimerEnd);
        }

        /// <summary>
        /// 为建筑的所有倒计时设置 Timer
        /// </summary>
        public static void SetBuildingTimer(BuildingInfo info)
        {
            if (info == null || info.TimerArray == null)
            {
                return;
            }
            for (int i = 0; i < info.TimerArray.Length; i++)
            {
                BuildingTimer buildingTimer = info.TimerArray[i];
                // The key is info.dataBaseId joined with the timer's type, so each of a building's
                // timers gets its own entry.
                SetNoBuildingTimer(buildingTimer, info.dataBaseId + buildingTimer.type);
            }
        }

        /// <summary>
        /// 为一份倒计时数据设置 Timer；同名的 Timer 还在计时则刷新它（回调保留），否则新建
        /// </summary>
        public static Timer SetNoBuildingTimer(BuildingTimer buildingTimer, string key = "")
        {
            if (string.IsNullOrEmpty(key))
            {
                key = buildingTimer.type;
            }
            Timer timer;
            // An existing timer is refreshed in place, so callbacks that were already attached
            // stay.
            if (timerMapper.TryGetValue(key, out timer))
            {
                timer.RefreshTimer(buildingTimer);
                return timer;
            }
            timer = new Timer(key, buildingTimer);
            timerMapper[key] = timer;
            // New timers are handed to GameTimerManager through AddList instead of being started
            // here.
            GameTimerManager.AddList.Add(timer);
            return timer;
        }

        public static Timer GetTimerWithType(string key)
        {
            Timer timer;
            if (timerMapper.TryGetValue(key, out timer))
            {
                return timer;
            }
            return null;
        }

        static bool OnTimerFrame(GameTimer gameTimer)
        {
            Timer timer = gameTimer as Timer;
            if (timer != null)
            {
                timer.doEveryFrame = Alive(timer.doEveryFrame);
            }
            if (timer != null && timer.doEveryFrame != null)
            {
                timer.doEveryFrame(timer.elapsedSeconds, timer.last);
            }
            return false;
        }

        static bool OnTimerSecond(GameTimer gameTimer)
        {
            Timer timer = gameTimer as Timer;
            if (timer != null)
            {
                timer.doEverySecond = Alive(timer.doEverySecond);
            }
            if (timer != null && timer.doEverySecond != null)
            {
                // The remaining seconds are truncated to an int.
                timer.doEverySecond((int)timer.leftSeconds);
            }
            return false;
        }

        static void OnTimerEnd(GameTimer gameTimer)
        {
            Timer timer = gameTimer as Timer;
            if (timer == null)
            {
                return;
            }
            Timer mapped;
            // The entry is removed only when the map still points to this very timer, so a
            // different timer stored under the same key stays.
            if (timerMapper.TryGetValue(timer.databaseId, out mapped) && mapped == timer)
            {
                timerMapper.Remove(timer.databaseId);
            }
            timer.doTimerDone = Alive(timer.doTimerDone);
            if (timer.doTimerDone != null)
            {
                timer.doTimerDone();
            }
        }

        /// <summary>
        /// 去掉已销毁的界面挂上的回调（界面关闭后不再刷新它）
        /// </summary>
        static T Alive<T>(T handler) where T : class
        {
            Delegate all = handler as Delegate;
            if (all == null)
            {
                return handler;
            }
            // GetInvocationList returns a separate array, so removing from all inside the loop is
            // allowed.
            foreach (Delegate one in all.GetInvocationList())
            {
                UnityEngine.Object owner = one.Target as UnityEngine.Object;
                // Unity's == reports a destroyed object as null while the reference is not null;
                // handlers on static methods or on non-Unity objects have no Unity owner and are
                // kept.
                if (!ReferenceEquals(owner, null) && owner == null)
                {
                    all = Delegate.Remove(all, one);
                }
            }
            return all as T;
        }
    }
}
