// Plain stand-in for the Unity engine written for this project: calls the script methods by name, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Calls script messages by reflection on the script's own class and its project base classes,
    /// and logs their exceptions. Unlike Unity, a message on a live MonoBehaviour that returns an
    /// IEnumerator always starts as a coroutine, even Awake or Update. Unity runs only some
    /// messages, such as Start, that way and reports an error for Update.
    /// </summary>
    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<(Type, string, Type), MethodInfo> s_methods = new Dictionary<(Type, string, Type), MethodInfo>();

        // A method of that name and those parameters on the script's class or a project base class, any visibility.
        internal static MethodInfo Find(Type type, string name, params Type[] args)
        {
            var key = (type, name, args.Length == 0 ? null : args[0]);
            MethodInfo m;
            if (s_methods.TryGetValue(key, out m))
                return m;
            for (var t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                m = t.GetMethod(name, Flags, null, args, null);
                if (m != null)
                    break;
            }
            s_methods[key] = m;
            return m;
        }

        // Calls the method if the script has it; an exception is logged, as the engine does.
        internal static bool Call(Object mb, string name)
        {
            var m = Find(mb.GetType(), name);
            if (m == null)
                return false;
            Invoke(mb, m, null);
            return true;
        }

        internal static bool Call(Object mb, string name, Type argType, object arg)
        {
            var m = Find(mb.GetType(), name, argType);
            if (m == null)
                return false;
            Invoke(mb, m, new[] { arg });
            return true;
        }

        internal static void Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                var result = m.Invoke(target, args);
                var routine = result as IEnumerator;
                var mb = target as MonoBehaviour;
                if (routine != null && mb != null && mb.IsAlive)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
        }

        static bool ShouldBeEnabled(Component c)
        {
            var b = c as Behaviour;
            return b == null || b.enabled;
        }

        // Brings every component under the object in line with its active state: Awake, OnEnable, OnDisable.
        internal static void Sync(GameObject go)
        {
            if (go == null || go.m_destroyed)
                return;
            var comps = new List<Component>();
            foreach (var t in go.m_transform.AllInHierarchy())
                comps.AddRange(t.m_gameObject.m_components);
            foreach (var c in comps)
                SyncComponent(c);
        }

        internal static void SyncComponent(Component c)
        {
            if (c.m_destroyed || c.m_gameObject == null)
                return;
            var mb = c as MonoBehaviour;
            if (c.m_gameObject.activeInHierarchy)
            {
                if (!c.m_awoken)
                {
                    c.m_awoken = true;
                    if (mb != null)
                        Call(mb, "Awake");
                    if (c.m_destroyed || !c.m_gameObject.activeInHierarchy)
                        return;
                }
                if (ShouldBeEnabled(c) && !c.m_enableCalled)
                {
                    c.m_enableCalled = true;
                    if (mb != null)
                        Call(mb, "OnEnable");
                }
                else if (!ShouldBeEnabled(c))
                {
                    Disable(c, false);
                }
            }
            else
            {
                Disable(c, true);
            }
        }

        // OnDisable once after an OnEnable; an object going inactive or away also stops the script's coroutines.
        internal static void Disable(Component c, bool objectGone)
        {
            var mb = c as MonoBehaviour;
            if (c.m_enableCalled)
            {
                c.m_enableCalled = false;
                if (mb != null)
                    Call(mb, "OnDisable");
            }
            if (objectGone && mb != null)
                Scheduler.StopAll(mb);
        }

        internal static void CallDestroy(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || !c.m_awoken || c.m_destroyed)
                return;
            Call(mb, "OnDestroy");
            Scheduler.StopAll(mb);
            Scheduler.CancelInvoke(mb, null);
        }
    }
}
