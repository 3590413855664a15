// Plain stand-in for the Unity engine written for this project: a game object holds components and a transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal Transform m_transform;
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_template;
        [NonSerialized] internal bool m_dontDestroy;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false)
        {
            foreach (var t in components)
            {
                if (t != typeof(Transform) && t != typeof(RectTransform))
                    AddComponent(t);
            }
        }

        internal GameObject(string name, bool rect, bool template)
        {
            m_name = name ?? string.Empty;
            m_template = template;
            var tr = Transform.Create(rect);
            tr.m_gameObject = this;
            m_transform = tr;
            m_components.Add(tr);
            Registry.AddGameObject(this);
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_tag; }
            // Any string is kept here and null becomes Untagged, unlike Unity, where setting a tag
            // that is not defined in the tag manager throws.
            set { m_tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// Any int is stored here; Unity keeps layers in the range 0 to 31 and logs an error for a
        /// value outside it.
        /// </summary>
        public int layer { get; set; }

        public bool isStatic { get; set; }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_activeSelf)
                    return false;
                var p = m_transform.m_parent;
                if (p == null)
                    return !m_template;
                return p.m_gameObject.activeInHierarchy;
            }
        }

        internal bool IsTemplate
        {
            get { return m_transform.root.m_gameObject.m_template; }
        }

        internal void MarkDontDestroy()
        {
            m_dontDestroy = true;
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            m_activeSelf = value;
            Lifecycle.Sync(this);
        }

        public bool CompareTag(string tag)
        {
            return m_tag == tag;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Registry.AddComponent(this, componentType, true);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_components)
            {
                if (c.IsAlive && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            CollectComponents(type, list);
            return list.ToArray();
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in m_components)
            {
                if (c.IsAlive && c is T)
                    results.Add((T)(object)c);
            }
        }

        internal void CollectComponents(Type type, List<Component> list)
        {
            foreach (var c in m_components)
            {
                if (c.IsAlive && type.IsInstanceOfType(c))
                    list.Add(c);
            }
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var t in m_transform.AllInHierarchy())
            {
                var go = t.m_gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                var c = go.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            foreach (var t in m_transform.AllInHierarchy())
            {
                var go = t.m_gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                go.CollectComponents(type, list);
            }
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (var c in GetComponentsInChildren(typeof(T), includeInactive))
                results.Add((T)(object)c);
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public Component GetComponentInParent(Type type)
        {
            for (var t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.m_gameObject.activeInHierarchy)
                    continue;
                var c = t.m_gameObject.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            var path = name.TrimStart('/');
            var slash = path.IndexOf('/');
            var first = slash < 0 ? path : path.Substring(0, slash);
            foreach (var go in Registry.LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (slash < 0)
                {
                    if (go.name == first)
                        return go;
                }
                else if (go.transform.parent == null && go.name == first)
                {
                    var t = go.transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
            }
            return null;
        }
    }
}
