// Plain stand-in for the Unity engine written for this project: Instantiate copies a hierarchy and its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();

        sealed class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(object o)
            {
                return RuntimeHelpers.GetHashCode(o);
            }
        }

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var comp = original as Component;
            var go = original as GameObject ?? (comp != null ? comp.gameObject : null);
            if (go == null)
                return CloneAsset(original);

            var map = new Dictionary<object, object>(new RefComparer());
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copy = CloneObject(go, map, pairs);
            copy.m_name = go.name + "(Clone)";
            foreach (var p in pairs)
                CopyFields(p.Key, p.Value, map);

            // Built as an inactive template; it joins the scene, and its scripts wake, only now.
            if (parent != null)
                copy.m_transform.AttachTo(parent, worldStays);
            if (position.HasValue)
                copy.m_transform.position = position.Value;
            if (rotation.HasValue)
                copy.m_transform.rotation = rotation.Value;
            copy.m_template = false;
            Lifecycle.Sync(copy);
            return comp != null ? (Object)map[comp] : copy;
        }

        static GameObject CloneObject(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, src.m_transform is RectTransform, true);
            dst.m_activeSelf = src.m_activeSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            foreach (var c in src.m_components)
            {
                if (c.m_destroyed)
                    continue;
                var n = c is Transform ? dst.m_transform : Registry.Create(dst, c.GetType());
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
                var b = c as Behaviour;
                if (b != null)
                    ((Behaviour)n).SetEnabledSilently(b.enabled);
            }
            foreach (var child in src.m_transform.m_children)
            {
                var cc = CloneObject(child.m_gameObject, map, pairs);
                cc.m_template = false;
                cc.m_transform.m_parent = dst.m_transform;
                dst.m_transform.m_children.Add(cc.m_transform);
            }
            return dst;
        }

        static Object CloneAsset(Object original)
        {
            var copy = original.ShallowCopy();
            copy.m_name = original.name + "(Clone)";
            return copy;
        }

        static bool IsEngine(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        // A field the engine would save: public or [SerializeField], not static, readonly or [NonSerialized], of a savable type.
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                return false;
            return IsSerializableType(f.FieldType, 0);
        }

        internal static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t) || IsEngine(t))
                return true;
            if (depth > 0)
            {
                if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                    return false;
            }
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || t.Namespace != null && t.Namespace.StartsWith("System"))
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngine(t);
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral)
                        continue;
                    if (!engine && !IsSerialized(f))
                        continue;
                    var v = CloneValue(f.GetValue(src), map, 0);
                    if (!ReferenceEquals(v, Skip))
                        f.SetValue(dst, v);
                }
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null)
                return null;
            var o = v as Object;
            if (o != null)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal)
                return v;
            if (v is Delegate || depth > 8)
                return Skip;
            // Every UnityEvent field comes back as a fresh, empty event, so listeners wired in the
            // inspector are not carried over; Unity copies an event's persistent listeners into
            // the clone.
            if (v is UnityEventBase)
                return Activator.CreateInstance(t);
            if (t.IsArray)
            {
                var src = (Array)v;
                var arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++)
                    arr.SetValue(Value(CloneValue(src.GetValue(i), map, depth + 1)), i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v)
                    list.Add(Value(CloneValue(item, map, depth + 1)));
                return list;
            }
            // A struct is kept by value just as it stands, so an Object reference inside it still
            // points at the original rather than at its counterpart in the clone; Unity remaps
            // such references inside the copied hierarchy as well.
            if (t.IsValueType)
                return v;
            if (IsEngine(t) || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Namespace != "System.Collections.Generic")
            {
                var copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, copy, map);
                return copy;
            }
            return Skip;
        }

        static object Value(object v)
        {
            return ReferenceEquals(v, Skip) ? null : v;
        }
    }
}
