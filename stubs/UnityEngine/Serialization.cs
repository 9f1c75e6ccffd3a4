// Stand-in for Unity's serialization rules (not a Unity type): which fields are serialized, and Instantiate's copy with reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        // Public instance fields and [SerializeField] ones, not [NonSerialized], readonly or of a type Unity can't serialize.
        internal static FieldInfo[] Fields(Type type)
        {
            if (!fields.TryGetValue(type, out FieldInfo[] found))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType)));
                }
                fields[type] = found = list.ToArray();
            }
            return found;
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // Nested containers such as int[][] or List<int[]> pass this check, though Unity does
            // not serialize jagged arrays or nested lists.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.Namespace != null && t.Namespace.StartsWith("System"))
            {
                return false;
            }
            // Any value type outside System passes, even a struct lacking [Serializable], which
            // Unity leaves unserialized.
            return t.IsValueType || !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(t, true)
            : RuntimeHelpers.GetUninitializedObject(t);

        // Deep copy of a serialized value; references to objects of the copied hierarchy go to their copies.
        // Like Unity, nesting of [Serializable] classes stops at depth 10.
        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null class field stays null in the copy; Unity's serializer gives a null field
                // of a [Serializable] class a new default instance instead.
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case string:
                    return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(Copy(array.GetValue(i), map, depth), i);
                    }
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(Copy(item, map, depth));
                    }
                    return newList;
            }
            // Structs are returned as they are, so Object references held inside one keep pointing
            // at the original hierarchy; Unity's Instantiate remaps those too.
            if (value.GetType().IsValueType)
            {
                return value;
            }
            if (depth >= 10)
            {
                return null;
            }
            object instance = New(value.GetType());
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
            }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 position, Quaternion rotation)? placement)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)New(original.GetType());
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (worldPositionStays)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            Engine.suspended++;
            try
            {
                if (parent != null)
                {
                    t.SetParent(parent, worldPositionStays);
                }
                else
                {
                    clone.SetScene(SceneManager.active);
                }
                if (placement is (Vector3 position, Quaternion rotation))
                {
                    t.position = position;
                    t.rotation = rotation;
                }
            }
            finally
            {
                Engine.suspended--;
            }
            Engine.Refresh(clone);
            return map[original];
        }

        // The hierarchy's objects and components, made outside any scene, with new component instances.
        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, (SceneData)null, source.transform.GetType());
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1).Where(c => !c.destroyed))
            {
                map[c] = copy.AttachNew(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }
}
