// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project; it is
// not the maker's code. One TCP connection speaking WireFormat, for the client peer and the server
// stand-in alike.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// A background thread reads the messages into a queue; a Ping is answered at once with a Pong
    /// carrying ClockMilliseconds and is not queued.
    /// </summary>
    public class WireConnection
    {
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();

        private readonly TcpClient m_client;
        private readonly NetworkStream m_stream;
        private readonly object m_sendLock = new object();
        private readonly object m_queueLock = new object();
        private readonly Queue<WireMessage> m_incoming = new Queue<WireMessage>();
        private bool m_bReaderDone;
        private volatile bool m_bClosed;

        /// <summary>
        /// Milliseconds since this process started; the server time sent in a Pong.
        /// </summary>
        public static int ClockMilliseconds { get { return (int)s_clock.ElapsedMilliseconds; } }

        /// <summary>
        /// The client must be connected. The reader starts at once.
        /// </summary>
        public WireConnection(TcpClient client)
        {
            m_client = client;
            m_client.NoDelay = true;
            m_stream = client.GetStream();

            var reader = new Thread(ReadLoop);
            reader.IsBackground = true;
            reader.Name = "WireConnection reader";
            reader.Start();
        }

        /// <summary>
        /// True once the connection has ended (closed by either side or broken) and every message
        /// it received has been taken.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                lock (m_queueLock)
                {
                    return m_bReaderDone && m_incoming.Count == 0;
                }
            }
        }

        /// <summary>
        /// Gives false when the connection is closed or the write fails. Safe from any thread.
        /// </summary>
        public bool Send(WireMessage message)
        {
            if (m_bClosed)
                return false;
            lock (m_sendLock)
            {
                try
                {
                    WireFormat.WriteMessage(m_stream, message);
                    return true;
                }
                catch (Exception e) when (e is System.IO.IOException || e is SocketException || e is ObjectDisposedException)
                {
                    return false;
                }
            }
        }

        public bool TryReceive(out WireMessage message)
        {
            lock (m_queueLock)
            {
                if (m_incoming.Count > 0)
                {
                    message = m_incoming.Dequeue();
                    return true;
                }
            }
            message = null;
            return false;
        }

        public void Close()
        {
            m_bClosed = true;
            m_client.Close();
        }

        private void ReadLoop()
        {
            try
            {
                while (true)
                {
                    WireMessage message = WireFormat.ReadMessage(m_stream);
                    if (message == null)
                        break;

                    if (message.Kind == WireMessageKind.Ping)
                    {
                        Send(new WireMessage { Kind = WireMessageKind.Pong, ClientTime = message.ClientTime, ServerTime = ClockMilliseconds });
                        continue;
                    }

                    lock (m_queueLock)
                    {
                        m_incoming.Enqueue(message);
                    }
                }
            }
            catch (Exception)
            {
                // A broken socket, a local Close or a bad frame all end the connection.
            }

            m_bClosed = true;
            m_client.Close();
            lock (m_queueLock)
            {
                m_bReaderDone = true;
            }
        }
    }
}
