// Plain stand-in for the Unity engine written for this project: events that hold runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Events that hold only runtime listeners. Unlike Unity, whose Invoke lets a listener's
    /// exception propagate, this one logs it and goes on to the rest. RemoveListener drops only the
    /// last match, where Unity drops every match.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners are called in the order added; one that throws is logged and the rest still run.
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] readonly List<Delegate> m_listeners = new List<Delegate>();

        protected void Add(Delegate d)
        {
            if (d != null)
                m_listeners.Add(d);
        }

        protected void Remove(Delegate d)
        {
            var i = m_listeners.LastIndexOf(d);
            if (i >= 0)
                m_listeners.RemoveAt(i);
        }

        public void RemoveAllListeners()
        {
            m_listeners.Clear();
        }

        protected void Raise(Action<Delegate> call)
        {
            foreach (var d in m_listeners.ToArray())
            {
                try
                {
                    call(d);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Raise(d => ((UnityAction)d)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Raise(d => ((UnityAction<T0>)d)(arg0)); }
    }
}
