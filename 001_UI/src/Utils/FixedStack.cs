/*
 * Acts as a bounded stack that drops its oldest item when a push goes past the size; enumeration
 * runs from oldest to newest.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Utils
{
    public class FixedStack<T> : IEnumerable, IEnumerable<T>
    {
        private readonly int m_size;
        private readonly List<T> m_items = new List<T>();

        public FixedStack(int size)
        {
            // A size of zero or less gives 0, and every push is then removed at once.
            m_size = size > 0 ? size : 0;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public void Push(T item)
        {
            m_items.Add(item);
            // With a size of 3, pushing 1, 2, 3 and 4 leaves 2, 3 and 4.
            if (m_items.Count > m_size)
                m_items.RemoveAt(0);
        }

        public T Peek()
        {
            return m_items.LastOrDefault();
        }

        public T Pop()
        {
            if (m_items.Count > 0)
            {
                T item = m_items[m_items.Count - 1];
                m_items.RemoveAt(m_items.Count - 1);
                return item;
            }
            // An empty stack gives default(T), as Peek does, so a stored default cannot be told
            // apart from an empty stack.
            return default(T);
        }

        public void Clear()
        {
            m_items.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }
    }
}
