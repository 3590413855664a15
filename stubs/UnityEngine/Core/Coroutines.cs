// Plain stand-in for the Unity engine written for this project: coroutines, what they wait for, and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Waits while keepWaiting is true, checked once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone
        {
            // isDone is always true and progress always 1 in this stub, so a coroutine that yields
            // one resumes on the next frame; in Unity they follow the real load and isDone stays
            // false until it finishes.
            get { return true; }
        }

        public float progress
        {
            get { return 1.0f; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_stopped;
        internal bool m_done;
        internal object m_wait;
        internal float m_waitUntil;
        internal int m_readyFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
            m_stack.Push(routine);
        }
    }

    internal static class Scheduler
    {
        sealed class InvokeEntry
        {
            public MonoBehaviour m_owner;
            public string m_name;
            public float m_time;
            public float m_repeat;
            public bool m_cancelled;
        }

        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();

        internal static void Clear()
        {
            s_coroutines.Clear();
            s_invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in s_coroutines)
            {
                if (co.m_owner == owner && co.m_routine == routine)
                    co.m_stopped = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var co in s_coroutines)
            {
                if (ReferenceEquals(co.m_owner, owner))
                    co.m_stopped = true;
            }
        }

        static bool Alive(Coroutine co)
        {
            var o = co.m_owner;
            return !co.m_stopped && !co.m_done && !o.m_destroyed && o.m_gameObject != null && o.m_gameObject.activeInHierarchy;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        static void Step(Coroutine co)
        {
            co.m_wait = null;
            while (true)
            {
                if (!Alive(co) || co.m_stack.Count == 0)
                {
                    co.m_done = true;
                    return;
                }
                var top = co.m_stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_owner);
                    co.m_done = true;
                    return;
                }
                if (!more)
                {
                    co.m_stack.Pop();
                    continue;
                }
                var cur = top.Current;
                var nested = cur as IEnumerator;
                if (nested != null && !(cur is CustomYieldInstruction))
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_wait = cur;
                co.m_readyFrame = Time.frameCount + 1;
                var seconds = cur as WaitForSeconds;
                if (seconds != null)
                    co.m_waitUntil = Time.time + seconds.m_seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var w = co.m_wait;
            if (w is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame || Time.frameCount < co.m_readyFrame)
                return false;
            if (w is WaitForSeconds)
                return Time.time >= co.m_waitUntil;
            var other = w as Coroutine;
            if (other != null)
                return other.m_done || other.m_stopped;
            var custom = w as CustomYieldInstruction;
            if (custom != null)
                return !custom.keepWaiting;
            return true;
        }

        // Resumes the coroutines whose wait is over: after Update, or at the end of the frame.
        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (!Alive(co))
                {
                    co.m_done = true;
                    continue;
                }
                if (Ready(co, endOfFrame))
                    Step(co);
            }
            s_coroutines.RemoveAll(c => c.m_done || c.m_stopped);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat)
        {
            s_invokes.Add(new InvokeEntry { m_owner = owner, m_name = name, m_time = Time.time + time, m_repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (var e in s_invokes)
            {
                if (ReferenceEquals(e.m_owner, owner) && (name == null || e.m_name == name))
                    e.m_cancelled = true;
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (var e in s_invokes)
            {
                if (!e.m_cancelled && ReferenceEquals(e.m_owner, owner) && (name == null || e.m_name == name))
                    return true;
            }
            return false;
        }

        internal static void RunInvokes()
        {
            foreach (var e in s_invokes.ToArray())
            {
                if (e.m_cancelled || e.m_owner.m_destroyed)
                {
                    e.m_cancelled = true;
                    continue;
                }
                if (Time.time < e.m_time)
                    continue;
                if (e.m_repeat > 0.0f)
                    e.m_time += e.m_repeat;
                else
                    e.m_cancelled = true;
                var m = Lifecycle.Find(e.m_owner.GetType(), e.m_name);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + e.m_owner.GetType().Name + "." + e.m_name + " couldn't be called.");
                else
                    Lifecycle.Invoke(e.m_owner, m, null);
            }
            s_invokes.RemoveAll(e => e.m_cancelled);
        }
    }
}
