/*
 * Keeps one multicast delegate per event name in a static table shared by the whole program. Every
 * listener added under a name must have exactly the same delegate type as those already there; a
 * listener of another type is logged and dropped. Each TriggerEvent overload casts the stored
 * delegate to its own Action shape and invokes it only if the cast succeeds. Removing the last
 * listener deletes the name from the table.
 */
using System;
using System.Collections.Generic;

namespace Framework
{
    /// <summary>
    /// 按事件名分发的事件：监听者的参数类型须与触发时一致
    /// </summary>
    public static class EventDispatcher
    {
        private static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

        /// <summary>
        /// Combining with a missing entry just stores the handler. Example: once "x" holds an
        /// Action&lt;int&gt;, adding an Action&lt;long&gt; is rejected with an error log, even
        /// though the values would convert.
        /// </summary>
        private static void Add(string eventType, Delegate handler)
        {
            Delegate current;
            eventTable.TryGetValue(eventType, out current);
            if (current != null && current.GetType() != handler.GetType())
            {
                ADebug.LogError("EventDispatcher: event {0} has listeners of {1}, cannot add {2}", eventType, current.GetType().Name, handler.GetType().Name);
                return;
            }
            eventTable[eventType] = Delegate.Combine(current, handler);
        }

        /// <summary>
        /// Delegate.Remove takes away only the last matching occurrence, so a handler added twice
        /// must be removed twice before it stops being called.
        /// </summary>
        private static void Remove(string eventType, Delegate handler)
        {
            Delegate current;
            if (!eventTable.TryGetValue(eventType, out current))
            {
                return;
            }
            current = Delegate.Remove(current, handler);
            if (current == null)
            {
                eventTable.Remove(eventType);
            }
            else
            {
                eventTable[eventType] = current;
            }
        }

        /// <summary>
        /// A missing name returns null without logging; a name whose delegate type does not match T
        /// logs an error and also returns null, so nothing is invoked.
        /// </summary>
        private static T Get<T>(string eventType) where T : class
        {
            Delegate current;
            if (!eventTable.TryGetValue(eventType, out current))
            {
                return null;
            }
            T handler = current as T;
            if (handler == null)
            {
                ADebug.LogError("EventDispatcher: event {0} has listeners of {1}, triggered as {2}", eventType, current.GetType().Name, typeof(T).Name);
            }
            return handler;
        }

        public static void AddEventListener(string eventType, Action handler)
        {
            Add(eventType, handler);
        }

        public static void AddEventListener<T>(string eventType, Action<T> handler)
        {
            Add(eventType, handler);
        }

        public static void AddEventListener<T, U>(string eventType, Action<T, U> handler)
        {
            Add(eventType, handler);
        }

        public static void AddEventListener<T, U, V>(string eventType, Action<T, U, V> handler)
        {
            Add(eventType, handler);
        }

        public static void RemoveEventListener(string eventType, Action handler)
        {
            Remove(eventType, handler);
        }

        public static void RemoveEventListener<T>(string eventType, Action<T> handler)
        {
            Remove(eventType, handler);
        }

        public static void RemoveEventListener<T, U>(string eventType, Action<T, U> handler)
        {
            Remove(eventType, handler);
        }

        public static void RemoveEventListener<T, U, V>(string eventType, Action<T, U, V> handler)
        {
            Remove(eventType, handler);
        }

        /// <summary>
        /// Listeners run synchronously in the order they were added. A listener removed during the
        /// call still runs in this pass, because the fetched delegate does not change; if one
        /// throws, the later ones do not run.
        /// </summary>
        public static void TriggerEvent(string eventType)
        {
            Action handler = Get<Action>(eventType);
            if (handler != null)
            {
                handler();
            }
        }

        public static void TriggerEvent<T>(string eventType, T arg1)
        {
            Action<T> handler = Get<Action<T>>(eventType);
            if (handler != null)
            {
                handler(arg1);
            }
        }

        public static void TriggerEvent<T, U>(string eventType, T arg1, U arg2)
        {
            Action<T, U> handler = Get<Action<T, U>>(eventType);
            if (handler != null)
            {
                handler(arg1, arg2);
            }
        }

        public static void TriggerEvent<T, U, V>(string eventType, T arg1, U arg2, V arg3)
        {
            Action<T, U, V> handler = Get<Action<T, U, V>>(eventType);
            if (handler != null)
            {
                handler(arg1, arg2, arg3);
            }
        }
    }
}
