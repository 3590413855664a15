using System.Collections.Generic;

namespace MMO.Client.Unity
{
    /// <summary>
    /// Counts the operations sent and answered, by name.
    /// </summary>
    public class OperationsProfiler
    {
        public static readonly OperationsProfiler Instance = new OperationsProfiler();

        public readonly Dictionary<string, int> m_outQueue = new Dictionary<string, int>();
        public readonly Dictionary<string, int> m_inQueue = new Dictionary<string, int>();

        public void PushToOutQueue(string name)
        {
            Push(m_outQueue, name);
        }

        public void PushToInQueue(string name)
        {
            Push(m_inQueue, name);
        }

        private static void Push(Dictionary<string, int> queue, string name)
        {
            lock (queue)
            {
                int count;
                queue.TryGetValue(name, out count);
                queue[name] = count + 1;
            }
        }
    }
}
