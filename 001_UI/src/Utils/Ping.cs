/*
 * Measures a round trip to a host without blocking the frame. The constructor starts an async ping
 * with a 5000 ms timeout, and the owner runs a coroutine that polls the task once per frame. Only
 * a successful reply sets Time and IsDone.
 */
using System;
using System.Collections;
using System.Threading.Tasks;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Times one echo to a host in the background; until it is answered IsDone stays false.
    /// </summary>
    public class Ping : IDisposable
    {
        private Task<System.Net.NetworkInformation.PingReply> m_reply;
        private System.Net.NetworkInformation.Ping m_ping = new System.Net.NetworkInformation.Ping();

        public Ping(string host, MonoBehaviour owner)
        {
            Host = host;
            // MaxValue until a reply arrives, so unanswered hosts compare as slower than any
            // answered one.
            Time = float.MaxValue;
            m_reply = m_ping.SendPingAsync(host, 5000);
            owner.StartCoroutine(Wait());
        }

        public string Host { get; private set; }
        public bool IsDone { get; private set; }
        public float Time { get; private set; }

        public int MsTimes
        {
            // Whole milliseconds from RoundtripTime, or -1 while unanswered.
            get { return IsDone ? (int)Time : -1; }
        }

        private IEnumerator Wait()
        {
            while (!m_reply.IsCompleted)
                yield return null;

            // A faulted task or a non-success reply leaves IsDone false for good.
            if (m_reply.Status == TaskStatus.RanToCompletion && m_reply.Result.Status == System.Net.NetworkInformation.IPStatus.Success)
            {
                Time = m_reply.Result.RoundtripTime;
                IsDone = true;
            }
        }

        public void Dispose()
        {
            m_ping.Dispose();
        }
    }
}
