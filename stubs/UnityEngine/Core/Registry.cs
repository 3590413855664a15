// Plain stand-in for the Unity engine written for this project: the live objects, component creation and destruction.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Registry
    {
        struct PendingDestroy
        {
            public Object m_obj;
            public float m_time;
        }

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_scripts = new List<MonoBehaviour>();
        static readonly List<PendingDestroy> s_pending = new List<PendingDestroy>();

        internal static void Clear()
        {
            s_objects.Clear();
            s_scripts.Clear();
            s_pending.Clear();
        }

        internal static void AddGameObject(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static List<GameObject> LiveGameObjects()
        {
            s_objects.RemoveAll(o => o.m_destroyed);
            return new List<GameObject>(s_objects);
        }

        internal static List<MonoBehaviour> LiveScripts()
        {
            s_scripts.RemoveAll(s => s.m_destroyed);
            return new List<MonoBehaviour>(s_scripts);
        }

        // Active objects of the loaded scene and the DontDestroyOnLoad ones, in creation order.
        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (var go in LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (var c in go.m_components.ToArray())
                {
                    if (c.IsAlive && type.IsInstanceOfType(c))
                        yield return c;
                }
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(go.m_transform is RectTransform))
                    ReplaceTransform(go);
                return go.m_transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && go.GetComponent(t) == null)
                        AddComponent(go, t, lifecycle);
                }
            }
            var c = Create(go, type);
            if (lifecycle)
                Lifecycle.SyncComponent(c);
            return c;
        }

        // Makes the component without running any script method.
        internal static Component Create(GameObject go, Type type)
        {
            var prev = Component.s_owner;
            Component.s_owner = go;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            finally
            {
                Component.s_owner = prev;
            }
            c.m_gameObject = go;
            go.m_components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null)
                s_scripts.Add(mb);
            return c;
        }

        static void ReplaceTransform(GameObject go)
        {
            var old = go.m_transform;
            var rt = (RectTransform)Transform.Create(true);
            rt.m_gameObject = go;
            rt.m_localPosition = old.m_localPosition;
            rt.m_localRotation = old.m_localRotation;
            rt.m_localScale = old.m_localScale;
            rt.m_parent = old.m_parent;
            if (old.m_parent != null)
                old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            foreach (var child in old.m_children)
            {
                child.m_parent = rt;
                rt.m_children.Add(child);
            }
            go.m_components[go.m_components.IndexOf(old)] = rt;
            go.m_transform = rt;
            old.m_destroyed = true;
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.m_destroyPending)
                return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component is not allowed: " + obj.name);
                return;
            }
            obj.m_destroyPending = true;
            s_pending.Add(new PendingDestroy { m_obj = obj, m_time = Time.time + delay });
        }

        // Runs at the end of a frame: the destroys that are due.
        internal static void FlushDestroys()
        {
            var due = new List<Object>();
            for (int i = 0; i < s_pending.Count; i++)
            {
                if (s_pending[i].m_time <= Time.time)
                {
                    due.Add(s_pending[i].m_obj);
                    s_pending.RemoveAt(i);
                    i--;
                }
            }
            foreach (var o in due)
                DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
                return;
            var go = obj as GameObject;
            var c = obj as Component;
            if (go != null)
                DestroyGameObject(go);
            else if (c is Transform)
                Debug.LogError("Destroying the Transform component is not allowed: " + obj.name);
            else if (c != null)
                DestroyComponent(c);
            else
                obj.OnDestroyNow();
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = go.m_transform.AllInHierarchy();
            var comps = new List<Component>();
            foreach (var t in all)
                comps.AddRange(t.m_gameObject.m_components);
            foreach (var c in comps)
                Lifecycle.Disable(c, true);
            foreach (var c in comps)
                Lifecycle.CallDestroy(c);
            var parent = go.m_transform.m_parent;
            if (parent != null)
                parent.m_children.Remove(go.m_transform);
            foreach (var c in comps)
                c.OnDestroyNow();
            foreach (var t in all)
                t.m_gameObject.OnDestroyNow();
        }

        /// <summary>
        /// The component is removed even when another component on the object requires it through
        /// RequireComponent; Unity logs an error and keeps the component in that case.
        /// </summary>
        static void DestroyComponent(Component c)
        {
            Lifecycle.Disable(c, true);
            Lifecycle.CallDestroy(c);
            c.m_gameObject.m_components.Remove(c);
            c.OnDestroyNow();
        }

        // Scene change: every root object not kept by DontDestroyOnLoad and not a template goes.
        internal static void DestroySceneObjects()
        {
            foreach (var go in LiveGameObjects())
            {
                if (go.m_destroyed || go.m_transform.m_parent != null || go.m_template || go.m_dontDestroy)
                    continue;
                DestroyNow(go);
            }
        }
    }
}
