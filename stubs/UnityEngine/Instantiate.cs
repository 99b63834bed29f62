// Stand-in for Unity's API: the copying behind Object.Instantiate (deep copy of a GameObject tree with its components'
// serialized fields, references inside the copied tree remapped to the copies) and type lookup by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Instantiator
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null)
            {
                srcGo = srcComp.gameObject;
            }
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Dictionary<object, object> none = new Dictionary<object, object>();
                CopySerializedFields(original, copy, none, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject root;
            bool was = PlayerLoopRunner.s_CreatingAsset;
            PlayerLoopRunner.s_CreatingAsset = true;
            try
            {
                root = CloneTree(srcGo, map);
            }
            finally
            {
                PlayerLoopRunner.s_CreatingAsset = was;
            }
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopySerializedFields(pair.Key, pair.Value, map, 0);
                }
            }
            root.name = srcGo.name + "(Clone)";

            if (parent != null)
            {
                root.transform.SetParent(parent, worldPositionStays, false);
            }
            else
            {
                PlayerLoopRunner.SetAssetFlag(root, false);
                PlayerLoopRunner.AddRoot(root);
            }
            if (position.HasValue)
            {
                root.transform.position = position.Value;
            }
            if (rotation.HasValue)
            {
                root.transform.rotation = rotation.Value;
            }
            if (root.liveInScene)
            {
                PlayerLoopRunner.HierarchyActivationChanged(root, true);
            }
            if (srcComp != null)
            {
                return (Object)map[srcComp];
            }
            return root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject dst = new GameObject(src.name);
            map[src] = dst;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            if (src.transform is RectTransform)
            {
                dst.ReplaceTransform(new RectTransform());
            }
            dst.transform.CopyFrom(src.transform);
            map[src.transform] = dst.transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = dst;
                dst.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                if (child.gameObject.m_Destroyed)
                {
                    continue;
                }
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(childCopy.transform);
            }
            return dst;
        }

        // Unity's serialization rule: public or [SerializeField] instance fields, not [NonSerialized], of a type Unity can keep.
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> result;
            if (s_FieldCache.TryGetValue(type, out result))
            {
                return result;
            }
            result = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0)
                    {
                        continue;
                    }
                    if (!IsSerializableType(f.FieldType, 0))
                    {
                        continue;
                    }
                    result.Add(f);
                }
            }
            s_FieldCache[type] = result;
            return result;
        }

        static readonly Dictionary<Type, List<FieldInfo>> s_FieldCache = new Dictionary<Type, List<FieldInfo>>();

        static bool IsSerializableType(Type t, int depth)
        {
            if (depth > 2)
            {
                return false;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            // Nesting is allowed down to depth two, so a field of type int[][] or List<List<int>>
            // counts as serializable here. Unity does not serialize jagged arrays or nested lists,
            // so it would drop such a field.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            }
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsValueType)
            {
                return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
            }
            if (t.IsInterface || t.IsAbstract || t.IsGenericType)
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        // As Unity gives a new component's serialized arrays and lists empty values, not null.
        internal static void InitSerializedCollections(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null)
                {
                    continue;
                }
                if (f.FieldType.IsArray)
                {
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                }
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
        }

        internal static void CopySerializedFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth));
            }
        }

        static object CloneValue(object v, Type type, Dictionary<object, object> map, int depth)
        {
            if (v == null)
            {
                return null;
            }
            Type t = v.GetType();
            // A struct is returned as it is, so a list inside a [Serializable] struct stays shared
            // with the original. An Object reference inside the struct is also not remapped to its
            // copy in the new tree. Unity's Instantiate copies those nested values and remaps
            // them.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType)
            {
                return v;
            }
            Object uo = v as Object;
            if (uo != null || v is Object)
            {
                object mapped;
                if (map.TryGetValue(v, out mapped))
                {
                    return mapped;
                }
                return v;
            }
            if (v is Events.UnityEventBase)
            {
                // runtime listeners are not copied; the persistent ones are, pointing at the copies
                Events.UnityEventBase copy = (Events.UnityEventBase)Activator.CreateInstance(t, true);
                foreach (Events.PersistentCall call in ((Events.UnityEventBase)v).m_PersistentCalls)
                {
                    Events.PersistentCall c = new Events.PersistentCall();
                    c.target = (Object)CloneValue(call.target, typeof(Object), map, depth + 1);
                    c.methodName = call.methodName;
                    copy.m_PersistentCalls.Add(c);
                }
                return copy;
            }
            if (depth > 7)
            {
                return null;
            }
            Array arr = v as Array;
            if (arr != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    copy.SetValue(CloneValue(arr.GetValue(i), t.GetElementType(), map, depth + 1), i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t);
                Type elem = t.GetGenericArguments()[0];
                foreach (object item in list)
                {
                    copy.Add(CloneValue(item, elem, map, depth + 1));
                }
                return copy;
            }
            object obj = Activator.CreateInstance(t, true);
            CopySerializedFields(v, obj, map, depth + 1);
            return obj;
        }
    }

    // Finds types by name over the loaded assemblies (the game's types live in assembly "Framework", global namespace).
    public static class TypeFinder
    {
        static readonly Dictionary<string, Type> s_Cache = new Dictionary<string, Type>();
        static bool s_LoadedGame;

        public static Type Find(string name)
        {
            Type found;
            if (s_Cache.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false);
                if (t != null)
                {
                    found = t;
                    break;
                }
            }
            if (found == null && !s_LoadedGame)
            {
                s_LoadedGame = true;
                foreach (string asm in new string[] { "Framework", "Plugins" })
                {
                    try
                    {
                        Assembly.Load(asm);
                    }
                    catch (Exception)
                    {
                    }
                }
                return Find(name);
            }
            if (found == null)
            {
                foreach (string ns in new string[] { "UnityEngine.", "UnityEngine.UI.", "UnityEngine.EventSystems." })
                {
                    found = typeof(Object).Assembly.GetType(ns + name, false);
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            if (found == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                    {
                        if (t != null && t.Name == name && typeof(Object).IsAssignableFrom(t))
                        {
                            found = t;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            if (found != null)
            {
                s_Cache[name] = found;
            }
            return found;
        }
    }
}
