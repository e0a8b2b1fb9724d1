// Stand-in for the Unity engine (UnityEngine): Object.Instantiate, a deep copy of a hierarchy and its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Copies as the engine serialises: engine components keep all their data; a script keeps its public and
    // [SerializeField] fields of serialisable kinds (not [NonSerialized]). References to objects inside the
    // copied hierarchy point to their copies.
    internal static class Cloner
    {
        public static Object Clone(Object original)
        {
            if (original is GameObject go) return CloneHierarchy(go);
            if (original is Component c)
            {
                GameObject copy = (GameObject)CloneHierarchy(c.gameObject);
                int index = c.gameObject.components.IndexOf(c);
                return copy.components[index];
            }
            // Assets: a shallow copy.
            Object asset = (Object)MemberwiseCopy.Invoke(original, null);
            asset.destroyed = false;
            asset.name = original.name + "(Clone)";
            return asset;
        }

        static readonly MethodInfo MemberwiseCopy =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static Object CloneHierarchy(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CreateCopies(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            }
            // The copy keeps the original's world place, without its parent.
            copy.transform.localPosition = original.transform.position;
            copy.transform.localRotation = original.transform.rotation;
            Awake(copy);
            return copy;
        }

        static GameObject CreateCopies(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, true);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.activeFlag = original.activeFlag;
            copy.hideFlags = original.hideFlags;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Skip(1))
            {
                if (c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AddComponentInternal(cc);
                map[c] = cc;
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Transform child in original.transform.children) CreateCopies(child.gameObject, copy.transform, map);
            return copy;
        }

        static void Awake(GameObject go)
        {
            if (go.activeFlag) foreach (Component c in go.components.ToArray()) Engine.AwakeComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) Awake(child.gameObject);
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (!engineType && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (!engineType && !Serialisable(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, engineType));
                }
            }
        }

        static bool Serialisable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialisable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialisable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool engineType)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, engineType), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, engineType));
                return copy;
            }
            if (engineType || t.IsValueType) return value;
            // A serialisable class of the game: copied member by member.
            object clone = Activator.CreateInstance(t, true);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
            {
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serialisable(f.FieldType)) continue;
                    f.SetValue(clone, CopyValue(f.GetValue(value), map, false));
                }
            }
            return clone;
        }
    }
}
