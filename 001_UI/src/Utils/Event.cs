/*
 * Wraps a delegate as a listener list whose Invoke is never null, because it starts with an empty
 * handler.
 */
using System;

namespace Utils
{
    public class Event<TProc>
    {
        public Action<TProc> Invoke
        {
            get { return m_action; }
        }

        private Action<TProc> m_action = a => { };

        public void AddListener(Action<TProc> proc)
        {
            m_action += proc;
        }

        public void RemoveListener(Action<TProc> proc)
        {
            m_action -= proc;
        }
    }
}
