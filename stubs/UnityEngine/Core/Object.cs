// Plain stand-in for the Unity engine written for this project: the base of every engine object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId = 1;

        [NonSerialized] internal int m_instanceId;
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] internal bool m_destroyPending;
        [NonSerialized] internal string m_name = string.Empty;

        public Object()
        {
            m_instanceId = s_nextId++;
        }

        public virtual string name
        {
            // In this stub the name can still be read and set after the object is destroyed; Unity
            // throws a MissingReferenceException for that.
            get { return m_name; }
            set { m_name = value ?? string.Empty; }
        }

        internal bool IsAlive
        {
            get { return !m_destroyed; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (o == null && other != null)
                return false;
            return Compare(this, o);
        }

        public override int GetHashCode()
        {
            return m_instanceId;
        }

        static bool Compare(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            if (aNull && bNull)
                return true;
            if (aNull || bNull)
                return false;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b)
        {
            return Compare(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !Compare(a, b);
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.m_destroyed;
        }

        // ---- destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0.0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!obj)
                return;
            Registry.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!obj)
                return;
            // allowDestroyingAssets is ignored here and anything alive is destroyed; Unity refuses
            // to destroy an asset unless it is true.
            Registry.DestroyNow(obj);
        }

        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_instanceId = s_nextId++;
            copy.m_destroyed = false;
            copy.m_destroyPending = false;
            return copy;
        }

        internal virtual void OnDestroyNow()
        {
            m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject;
            var c = target as Component;
            if (c != null)
                go = c.gameObject;
            if (go == null)
                return;
            // Here a child object, or a component on one, marks the root of its hierarchy to be
            // kept; Unity applies DontDestroyOnLoad only to root objects and logs a warning for
            // others.
            go.transform.root.gameObject.MarkDontDestroy();
        }

        // ---- instantiate ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, true, position, rotation);
        }

        // ---- find ----

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Registry.FindLive(type))
                return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return new List<Object>(Registry.FindLive(type)).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Registry.FindLive(typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }
    }
}
